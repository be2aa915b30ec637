/*
 * Holds a value object with a cooling and a heating temperature setpoint and moves it to and from
 * a bus payload. GetData returns whatever the value's Encode produces. HandleTelegram first checks
 * the length, a zero first byte, and enum membership of bytes 5 and 6. Only then does Decode fill
 * a fresh value object, which is handed to SetValue. ValidateValue bounds both setpoints by the
 * ValueLimit built in the constructor.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempSupplyAirSetpSet : StructuredDPT<DPTTempSupplyAirSetpSetType>
    {
        private const int DataLengthOfTempSupplyAirSetpSet = 48;

        private ValueLimit valueLimit;

        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTTempSupplyAirSetpSet>();

        public DPTTempSupplyAirSetpSet()
        {
            ID = "9.008";
            Name = "温度供入气设置点组";
            // Both setpoints are checked against this one range, inclusive at each end; for
            // example a heating setpoint of 11785 passes while 11786 fails.
            valueLimit = new ValueLimit(-7875, 11785);
            DataLengthInBits = DataLengthOfTempSupplyAirSetpSet;
            Value = new DPTTempSupplyAirSetpSetType();
        }

        public override byte[] GetData()
        {
            byte[] KnxPayload = GetValue().Encode();

            return KnxPayload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool ReVal = false;
            var valueToSetObject = new DPTTempSupplyAirSetpSetType();

            if (payload.Length != GetDataLength())
            {
                logger.Warn("Bus telegram data length {0} is wrong, should be {1}", payload.Length, GetDataLength());
                return ReVal;
            }

            // The first byte must be exactly zero; any nonzero value rejects the telegram before
            // any decoding.
            if (payload[0] > 0)
            {
                logger.Warn("Bus telegram data {0} exceed bit mask {1}", payload[0], 0);
                return ReVal;
            }

            // Byte 5 must hold a defined ContrModeActValues member, otherwise Decode could
            // produce an undefined enum value.
            if (!Enum.IsDefined(typeof(ContrModeActValues), (int)payload[5]))
            {
                logger.Warn("Bus telegram data {0} is not part of enum {1}", typeof(ContrModeActValues).Name, BitConverter.ToString(payload));
                return ReVal;
            }

            // Byte 6 gets the same membership guard, against DPTHVACEmergModeValues.
            if (!Enum.IsDefined(typeof(DPTHVACEmergModeValues), (int)payload[6]))
            {
                logger.Warn("Bus telegram data {0} is not part of enum {1}", typeof(DPTHVACEmergModeValues).Name, BitConverter.ToString(payload));
                return ReVal;
            }

            // Decoding goes into a new object, so the stored value changes only through SetValue,
            // whose result is returned.
            valueToSetObject.Decode(payload);
            ReVal = SetValue(valueToSetObject);

            return ReVal;
        }

        internal override bool ValidateValue(DPTTempSupplyAirSetpSetType v)
        {
            bool ReVal = false;
            bool isValid = v.TempSetpCooling >= valueLimit.MinValue
                && v.TempSetpHeating >= valueLimit.MinValue
                && v.TempSetpCooling <= valueLimit.MaxValue
                && v.TempSetpHeating <= valueLimit.MaxValue;
            ReVal = isValid;
            return ReVal;
        }
    }
}
