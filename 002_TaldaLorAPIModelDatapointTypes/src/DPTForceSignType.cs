/*
 * Packs eight boolean flags into one byte, one flag per bit position, from ForceRequest at 0 to
 * RoomHMax at 7. ToPayload builds the byte and FromPayload reads the same positions back, so the
 * two methods mirror each other. For example, with only ForceRequest and DHWNorm set, positions 0
 * and 4 are set.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTForceSignType
    {
        public bool ForceRequest { get; set; }

        public bool Protection { get; set; }

        public bool Oversupply { get; set; }

        public bool Overrun { get; set; }

        public bool DHWNorm { get; set; }

        public bool DHWLegio { get; set; }

        public bool RoomHComf { get; set; }

        public bool RoomHMax { get; set; }

        internal byte ToPayload()
        {
            // Starting from zero means every flag that is false leaves its position unset.
            byte byte0 = 0;
            
            byte0 = byte0.BoolToBit(0, ForceRequest);

            byte0 = byte0.BoolToBit(1, Protection);

            byte0 = byte0.BoolToBit(2, Oversupply);
            byte0 = byte0.BoolToBit(3, Overrun);

            byte0 = byte0.BoolToBit(4, DHWNorm);

            byte0 = byte0.BoolToBit(5, DHWLegio);

            byte0 = byte0.BoolToBit(6, RoomHComf);

            byte0 = byte0.BoolToBit(7, RoomHMax);

            return byte0;
        }

        internal void FromPayload(byte byte0)
        {
            ForceRequest = byte0.BitBoolValue(0);

            Protection = byte0.BitBoolValue(1);

            Oversupply = byte0.BitBoolValue(2);
            Overrun = byte0.BitBoolValue(3);

            DHWNorm = byte0.BitBoolValue(4);

            DHWLegio = byte0.BitBoolValue(5);

            RoomHComf = byte0.BitBoolValue(6);

            RoomHMax = byte0.BitBoolValue(7);
        }
    }
}
