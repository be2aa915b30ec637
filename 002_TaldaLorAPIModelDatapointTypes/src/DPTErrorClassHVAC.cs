/*
 * Configures an enumerated HVAC error class datapoint with its ID, its name and a 5-bit data
 * length, starting at NoFault.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTErrorClassHVAC : EnumeratedDPT<DPTErrorClassHVACValues>
    {
        const int DataLength = 8; //1 Bytes => 8Bit

        public DPTErrorClassHVAC()
        {
            ID = "219.100";
            Name = "DPT_ErrorClass_HVAC";
            DataLengthInBits = 5;
            Value = DPTErrorClassHVACValues.NoFault;
        }
    }
}
