/*
 * Packs four air-handling-unit flags into one byte and back, and carries them in a two-byte
 * payload whose first byte must be zero. DPTStatusAHUType does the bit work. DPTStatusAHU builds
 * outgoing data in GetData, and HandleTelegram checks and decodes incoming telegrams before
 * storing the result through SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusAHUType
    {
        public bool Fault { get; set; }
        public bool FanActive { get; set; }
        public bool Heat { get; set; }
        public bool Cool { get; set; }

        /// <summary>
        /// Bit layout: Fault bit 0, FanActive bit 1, Heat bit 2, Cool bit 3. For example, Fault
        /// plus Heat gives 0x05 (5).
        /// </summary>
        internal byte getValue()
        {
            byte returnValue = 0;

            // Each flag goes to its own bit, so writing Cool before Heat gives the same byte as
            // the documented order.
            returnValue = returnValue.BoolToBit(0, Fault);
            returnValue = returnValue.BoolToBit(1, FanActive);
            returnValue = returnValue.BoolToBit(3, Cool);
            returnValue = returnValue.BoolToBit(2, Heat);

            return returnValue;
        }

        internal void setValue(byte value)
        {
            // Reads the same positions that getValue writes, so a round trip restores all four
            // flags; for example, 0x0A sets FanActive and Cool.
            Fault = value.BitBoolValue(0);
            FanActive = value.BitBoolValue(1);
            Cool = value.BitBoolValue(3);
            Heat = value.BitBoolValue(2);
        }
    }

    public class DPTStatusAHU : StructuredDPT<DPTStatusAHUType>
    {
        private static readonly LogManagerFactory Logger = TaldaLor.Common.Utils.CommonLogging.LogManager.GetLogger<DPTStatusAHU>();

        private const int DATAPOINTSLENGTH = 8;

        public DPTStatusAHU()
        {
            ID = IDs.DPT_STATUSAHU;
            Name = "Status information";
            DataLengthInBits = 8; //8 bits
            // Value starts with every flag false, so GetData returns {0, 0} until a telegram or a
            // setter changes it.
            Value = new DPTStatusAHUType();
        }

        public override byte[] GetData()
        {
            // Only index 1 carries the flags; byte 0 is always zero.
            byte[] returnValue = new byte[2];
            returnValue[1] = (Value as DPTStatusAHUType).getValue();
            return returnValue;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Logger.Warn("Wrong payload size: {0}, should be {1}", payload.Length, GetDataLength());
                return false;
            }

            if (payload[0] > 0)
            {
                Logger.Warn("Data is not from this type: {0}", payload[0], 0);
                return false;
            }

            // Any flag byte above 15 (bits 4 to 7 reserved) is rejected and logged.
            if (payload[1] > 15)
            {
                Logger.Warn("dataLenBits is to big: {0}", payload[1]);
                return false;
            }
            DPTStatusAHUType input = new DPTStatusAHUType();

            // A fresh object is decoded and handed to SetValue, and that call's result is
            // returned; for the payload {0x00, 0x05}, Fault and Heat come back true.
            input.setValue(payload[1]);

            return SetValue(input);
        }
    }
}
