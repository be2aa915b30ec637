/*
 * Configures an enumerated system error class datapoint with its ID, its name and a 5-bit data
 * length, starting at NoFault.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTErrorClassSystem : EnumeratedDPT<DPTErrorClassSystemValues>
    {
        const int DataLength = 8; //1 Bytes => 8Bit

        public DPTErrorClassSystem()
        {
            ID = "219.001";
            Name = "DPT_ErrorClass_System";
            DataLengthInBits = 5;
            Value = DPTErrorClassSystemValues.NoFault;
        }

    }
}
