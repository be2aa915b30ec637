/*
 * Declares a two-bit enumerated on/off action datapoint that starts at Off and inherits its
 * telegram handling from EnumeratedDPT.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTOnOffAction : EnumeratedDPT<DPTOnOffActionValues>
    {
        private const int DataLength = 2;

        public DPTOnOffAction()
        {
            ID = "DPST-1-11";
            Name = "DPT_OnOffAction";
            DataLengthInBits = DataLength;

            Value = DPTOnOffActionValues.Off;
        }
    }
}
