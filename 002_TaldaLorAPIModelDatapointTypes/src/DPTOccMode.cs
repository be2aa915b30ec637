/*
 * Declares an 8-bit enumerated occupancy mode datapoint whose value starts as Occupied.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTOccMode : EnumeratedDPT<DPTOccModeValues>
    {
        private const int DataLength = 8;

        public DPTOccMode()
        {
            ID = "DPST-20-1";
            Name = "DPT_OccMode";
            DataLengthInBits = DataLength;

            Value = DPTOccModeValues.Occupied;
        }
    }
}
