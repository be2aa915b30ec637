/*
 * Declares a one-bit enumerated occupancy datapoint that starts as NotOccupied and inherits its
 * telegram handling from EnumeratedDPT.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTOccupancy : EnumeratedDPT<DPTOccupancyValues>
    {
        private const int DataLength = 1;

        public DPTOccupancy()
        {
            ID = "DPST-1-7";
            Name = "DPT_Occupancy";
            DataLengthInBits = DataLength;

            Value = DPTOccupancyValues.NotOccupied;
        }
    }
}
