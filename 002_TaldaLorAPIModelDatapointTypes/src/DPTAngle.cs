/*
 * Defines the multi-state datapoint type 5.003, named DPT_Angle, eight bits wide, with
 * MaxNumberOfSteps set to 360 and a starting value of 0.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 5.003
    /// </summary>
    public class DPTAngle : MultiStateDPT
    {
        private const int DATALENGTH = 8;
        private const int MAXSTEPS = 360;

        public DPTAngle()
        {
            ID = "5.003";
            Name = "DPT_Angle";
            DataLengthInBits = 8;
            MaxNumberOfSteps = 360; //0..360 °
            Value = 0;
        }
    }
}
