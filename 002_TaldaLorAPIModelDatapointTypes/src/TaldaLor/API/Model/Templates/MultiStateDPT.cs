/*
 * Holds a step count from 0 to MaxNumberOfSteps and sends it as two bytes. Byte 0 is reserved and
 * zero, and byte 1 is the step scaled to 0–255. GetData scales up, and HandleTelegram scales back
 * down and goes through SetValue, so out-of-range steps are refused. MaxNumberOfSteps must be set
 * to a nonzero value before GetData, which divides by it.
 */
using System;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// This is a base class for all datapoint types expressing a number
    /// of steps. Valid numeric value range is zero to the number of steps.
    /// Examples: DPT_ElectricalOperatingMode contains 3 steps, DPT_HVACMode contains 255 steps.
    /// </summary>
    public abstract class MultiStateDPT : DatapointType
    {
        static LogManagerFactory _Logger = LogManager.GetLogger<MultiStateDPT>();

        /// <summary>
        /// Full scale of byte 1, onto which the step range is mapped.
        /// </summary>
        private const int MAX_VALUE = 255;

        int _maxNumberOfSteps;

        public int MaxNumberOfSteps
        {
            get => _maxNumberOfSteps;
            set => _maxNumberOfSteps = value;
        }

        public bool SetValue(int value)
        {
            bool retValue;

            if (ValidateValue(value))
            {
                retValue = true;
                Value = value;
            }
            else
            {
                _Logger.Warn(Strings.TWO_BYTES_VALUE_OUT_OF_RANGE__0_, value.ToString());
                retValue = false;
            }

            return retValue;
        }

        public int GetValue()
        {
            return (int)Value;
        }

        internal virtual bool ValidateValue(int value)
        {
            // Both ends are inclusive, so with 3 steps the values 0 to 3 pass.
            return value >= 0 && value <= MaxNumberOfSteps;
        }

        public override byte[] GetData()
        {
            byte[] retValue = new byte[2];
            // Step 1 of 3 gives 255/3 = 85, and step 2 gives 170. Decimal rounding sends ties to
            // even, and byte 0 stays zero.
            retValue[1] = (byte)Math.Round((decimal)(GetValue() * MAX_VALUE) / MaxNumberOfSteps);
            return retValue;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool retValue;

            // The length is checked before payload[0] and payload[1] are read.
            if (payload.Length != GetDataLength())
            {
                _Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                retValue = false;
            }
            else if (payload[0] > 0)
            {
                _Logger.Warn(Strings.UNKNOWN_MINOR_VERSION__0__FOR_TYPE__1_, payload[0], 0);
                retValue = false;
            }
            else
            {
                // Byte 85 with 3 steps gives 85·3/255 = 1. Byte 128 gives about 1.506, which
                // rounds to 2.
                retValue = SetValue(Convert.ToInt32(Math.Round(payload[1] * (double)MaxNumberOfSteps / (double)MAX_VALUE, 0)));
            }

            return retValue;
        }
    }
}
