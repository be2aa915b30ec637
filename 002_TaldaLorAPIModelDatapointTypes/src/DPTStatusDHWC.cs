/*
 * Holds eight status flags and converts them to and from a byte array in which byte 2 carries one
 * flag per bit. DPTStatusDHWC sets its ID, name and bit length in the constructor and serialises
 * Value through getBytes. On receipt it checks the payload length and that bytes 0 and 1 are zero,
 * then decodes byte 2 with setBytes and stores the result through SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusDHWCType
    {
        public bool Fault { get; set; }
        public bool DHWLoadActive { get; set; }
        public bool LegioProtActive { get; set; }
        public bool DHWPushActive { get; set; }
        public bool OtherEnergySourceActive { get; set; }
        public bool SolarEnergyOnly { get; set; }
        public bool SolarEnergySupport { get; set; }
        public bool TempOptimShiftActive { get; set; }
        /// <summary>
        /// Only byte 2 is filled; bytes 0 and 1 stay zero, which HandleTelegram requires on input.
        /// Each flag writes its own bit, so call order does not matter. For example, Fault and
        /// LegioProtActive set to true give 0x05.
        /// </summary>
        internal byte[] getBytes()
        {
            byte[] data = new byte[3];

            data[2] = data[2].BoolToBit(7, TempOptimShiftActive);
            data[2] = data[2].BoolToBit(0, Fault);
            data[2] = data[2].BoolToBit(1, DHWLoadActive);
            data[2] = data[2].BoolToBit(3, DHWPushActive);
            data[2] = data[2].BoolToBit(4, OtherEnergySourceActive);
            data[2] = data[2].BoolToBit(5, SolarEnergyOnly);
            data[2] = data[2].BoolToBit(6, SolarEnergySupport);
            data[2] = data[2].BoolToBit(2, LegioProtActive);

            return data;
        }

        /// <summary>
        /// Reads the same bit positions that getBytes writes, so a round trip keeps all eight
        /// flags. Only b[2] is read, so b needs at least three bytes.
        /// </summary>
        internal void setBytes(byte[] b)
        {
            Fault = b[2].BitBoolValue(0);
            DHWLoadActive = b[2].BitBoolValue(1);
            LegioProtActive = b[2].BitBoolValue(2);
            DHWPushActive = b[2].BitBoolValue(3);
            OtherEnergySourceActive = b[2].BitBoolValue(4);
            SolarEnergyOnly = b[2].BitBoolValue(5);
            SolarEnergySupport = b[2].BitBoolValue(6);
            TempOptimShiftActive = b[2].BitBoolValue(7);
        }
    }

    /// <summary>
    /// Status Information from a DHW Controller.
    /// </summary>
    public class DPTStatusDHWC : StructuredDPT<DPTStatusDHWCType>
    {
        const int dataLength = 16;
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTStatusDHWC>();
        public DPTStatusDHWC()
        {
            this.ID = "20.102";
            this.Name = "DPT_Status_DHWC";
            this.DataLengthInBits = 16;
            this.Value = new DPTStatusDHWCType();
        }

        /// <summary>
        /// Serialises the current flags through getBytes, giving the layout that HandleTelegram
        /// expects back.
        /// </summary>
        public override byte[] GetData()
        {
            return (Value as DPTStatusDHWCType).getBytes();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var retVal = false;
            // A payload is rejected before any byte is read if its length differs from
            // GetDataLength().
            if (payload.Length != GetDataLength())
            {
                logger.Warn("Incorrect payload length. Was {0} instead of {1}", payload.Length, GetDataLength());
                return false;
            }

            // Bytes 0 and 1 carry no flags and must be zero. Any nonzero value here rejects the
            // telegram without touching Value.
            if (payload[0] > 0)
            {
                logger.Warn("Got incorrect data value. Was {0} and must be 1", payload[0], 0);
                return false;
            }

            if (payload[1] > 0)
            {
                logger.Warn("Got incorrect data value. Was {0} and must be 1", payload[1]);
                return false;
            }

            // Value is replaced only after all checks pass, by filling a fresh instance and
            // passing it to SetValue. The method returns whatever SetValue reports.
            var newValue = new DPTStatusDHWCType();
            newValue.setBytes(payload);
            retVal = SetValue(newValue);

            return retVal;
        }
    }
}
