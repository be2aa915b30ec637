/*
 * Declares a one-bit enumerated open/close datapoint whose initial value is Open, with encoding
 * and decoding inherited from EnumeratedDPT.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTOpenClose : EnumeratedDPT<DPTOpenCloseValues>
    {
        private const int DataLength = 1;

        public DPTOpenClose()
        {
            ID = "DPST-1-9";
            Name = "DPT_OpenClose";
            DataLengthInBits = DataLength;

            Value = DPTOpenCloseValues.Open;
        }
    }
}
