/*
 * Encodes and decodes a datapoint with identifier 2.010 that holds a temperature and a delay time.
 * In both directions it hands DPTTempHVACAbsNextType the same scale factor of 50 (1 / 0.02).
 * Incoming payloads must pass a length check and have a zero first byte before they are decoded
 * and passed to SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempHVACAbsNext : StructuredDPT<DPTTempHVACAbsNextType>
    {
        private const int DataLength = 32;
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTTempHVACAbsNext>();
        private readonly float _resolution = 0.02f;
        /// <summary>
        /// ValidateValue divides DelayTime by 1000 before comparing against these bounds, so raw
        /// values from 0 to 4000 pass and 4001 fails.
        /// </summary>
        private readonly ValueLimit TimeDelayLimit = new ValueLimit(0.0f, 4.0f);

        private readonly ValueLimit TemperatureLimit =
            new ValueLimit(-671088.64f, 671088.64f);

        public DPTTempHVACAbsNext()
        {
            ID = "2.010";
            Name = "DPT_Temp_HVAC_Abs_next";
            DataLengthInBits = DataLength;
            Value = new DPTTempHVACAbsNextType();
        }

        public override byte[] GetData()
        {
            var tempValue = Value as DPTTempHVACAbsNextType;
            return tempValue.GetData(1 / _resolution);
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            if (payload.Length != GetDataLength())
            {
                Log.Warn("Payload length {0} is not {1}", payload.Length, GetDataLength());
                return result;
            }

            // Any nonzero first byte rejects the telegram, so a valid payload starts with 0.
            if (payload[0] > 0)
            {
                Log.Warn("Payload SiData {0} exceeds max value of {1}", payload[0], 0);
                return result;
            }

            var dptData = new DPTTempHVACAbsNextType();
            dptData.SetData(payload, 1 / _resolution);
            result = SetValue(dptData);

            return result;
        }

        internal override bool ValidateValue(DPTTempHVACAbsNextType newValueObject)
        {
            // All four bounds are inclusive; for example, a Temp of exactly 671088.64 passes.
            return newValueObject.DelayTime / 1000.0f <= TimeDelayLimit.MaxValue
                   && newValueObject.DelayTime / 1000.0f >= TimeDelayLimit.MinValue
                   && newValueObject.Temp >= TemperatureLimit.MinValue
                   && newValueObject.Temp <= TemperatureLimit.MaxValue;
        }
    }
}
