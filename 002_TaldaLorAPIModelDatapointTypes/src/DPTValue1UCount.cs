/*
 * Multi-state datapoint eight bits wide with MaxNumberOfSteps set to 255, starting at the boxed
 * integer 0; it overrides nothing from MultiStateDPT.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValue1UCount : MultiStateDPT
    {
        private const int DataLengthOfValue1UCount8Bit = 8;

        private const int DPTMultipleStateMaxStep = 255;

        public DPTValue1UCount()
        {
            ID = "14-014";
            Name = "8ビットカウント値(1バイト)";
            MaxNumberOfSteps = 255;
            DataLengthInBits = 8;
            Value = (object)0;
        }
    }
}
