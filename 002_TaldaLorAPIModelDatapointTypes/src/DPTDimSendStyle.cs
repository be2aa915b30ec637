/*
 * Declares DPT 2.003, DPT_DimSendStyle, as a one-bit enumerated datapoint over
 * DPTDimSendStyleValues, starting at the enum's zero member.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDimSendStyle : EnumeratedDPT<DPTDimSendStyleValues>
    {
        private const int DATA_LENGTH = 1;

        public DPTDimSendStyle()
        {
            ID = "2.003";
            Name = "DPT_DimSendStyle";
            DataLengthInBits = 1;
            Value = (DPTDimSendStyleValues)0x00;
        }
    }
}
