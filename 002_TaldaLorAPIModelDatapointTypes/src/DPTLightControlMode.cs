/*
 * Declares enumerated datapoint 221.17002 with an 8-bit data length; a new instance starts at
 * AutomaticLightControl until a telegram or setter changes it.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    ///221.17002
    /// </summary>
    public class DPTLightControlMode : EnumeratedDPT<DPTLightControlModeValues>
    {
        private const int DataLength = 8;

        public DPTLightControlMode()
        {
            ID = "221.17002";
            Name = "DPTLightControlMode";
            DataLengthInBits = DataLength;
            Value = DPTLightControlModeValues.AutomaticLightControl;
        }
    }
}
