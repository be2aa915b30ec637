/*
 * Declares an eight-bit multi-state percentage datapoint whose value starts at 0.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPercentU8 : MultiStateDPT
    {
        private const int DataLength = 8;
        private const int MaxValue = 255;

        public DPTPercentU8()
        {
            ID = "DPST-5-4";
            Name = "DPT_Percent_U8";
            // One step is counted for each value from 0 through 255, giving 256 steps.
            MaxNumberOfSteps = MaxValue + 1;
            Value = 0;
            DataLengthInBits = DataLength;
        }
    }
}
