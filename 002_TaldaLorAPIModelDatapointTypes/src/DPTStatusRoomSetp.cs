/*
 * Declares an 8-bit enumerated datapoint with ID 20.102 that defaults to AlternativeSetpoint and
 * inherits all handling from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusRoomSetp : EnumeratedDPT<DPTStatusRoomSetpValues>
    {
        private const int DATA_LENGTH = 8;

        public DPTStatusRoomSetp()
        {
            ID = "20.102";
            Name = "DPT_BuildingMode";
            DataLengthInBits = 8;
            Value = DPTStatusRoomSetpValues.AlternativeSetpoint;
        }

    }
}
