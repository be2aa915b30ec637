/*
 * Defines datapoint type 5.001 as an eight-bit multi-state value that starts at 0 and has its step
 * limit set to 100.
 */
using TaldaLor.API.Model.Templates;


namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTScaling : MultiStateDPT
    {
        private const int MAX_SIZE = 8;
        private const int HIGHEST_BIT_MASK = 100;

        public DPTScaling()
        {
            this.ID = "5.001";
            this.Name = "DPT_Scaling";
            this.DataLengthInBits = 8;
            Value = 0;
            MaxNumberOfSteps = 100;
        }
    }
}
