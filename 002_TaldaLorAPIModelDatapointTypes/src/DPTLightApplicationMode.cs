/*
 * Declares enumerated datapoint 216.17000 with an 8-bit data length; a new instance starts at
 * Normal until a telegram or setter changes it.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    ///216.17000
    /// </summary>
    public class DPTLightApplicationMode : EnumeratedDPT<DPTLightApplicationModeValues>
    {
        private const int DataLength = 8;

        public DPTLightApplicationMode()
        {
            ID = "216.17000";
            Name = "DPTLightApplicationMode";
            DataLengthInBits = DataLength;
            Value = DPTLightApplicationModeValues.Normal;
        }
    }
}
