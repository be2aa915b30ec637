/*
 * Declares an enumerated datapoint over DPTWindowDoorValues that sets its ID, name and bit length
 * through properties rather than a base constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTWindowDoor : EnumeratedDPT<DPTWindowDoorValues>
    {
        private const int ValueDataInBits = 1;
        public DPTWindowDoor()
        {
            ID = Labels.DPTWindowDoor;
            Name = Labels.DPTWindowDoor_Name;
            DataLengthInBits = Datapointx.DPTWindowDoor_ValueDataLength;
            // New instances start as Closed until another value is set.
            Value = DPTWindowDoorValues.Closed;
        }
    }
}
