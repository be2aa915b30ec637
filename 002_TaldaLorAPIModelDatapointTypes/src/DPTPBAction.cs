/*
 * Declares an eight-bit enumerated push-button action datapoint that starts as Inactive and relies
 * on EnumeratedDPT for telegram conversion.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPBAction : EnumeratedDPT<DPTPBActionValues>
    {
        private const int DataLength = 8;

        public DPTPBAction()
        {
            ID = "DPST-20-101";
            Name = "DPT_PBAction";
            DataLengthInBits = DataLength;

            Value = DPTPBActionValues.Inactive;
        }
    }
}
