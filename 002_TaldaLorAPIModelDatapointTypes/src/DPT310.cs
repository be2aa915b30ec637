using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Status of a water temperature controller (DPT310)
    /// 2 byte float (16 Bit), units °C
    /// </summary>
    public class DPTStatusWTCType : DPTV16B8Type
    {
        /// <summary>
        /// 16 Bit floating point value. Value representing the water temperature.
        /// Unit is: degree C
        /// </summary>
        public new float TempWater { get => power; set => power = value; }

        /// <summary>
        /// Value valid indicator.
        /// If the water temperature value is valid.
        /// </summary>
        public new bool TempWaterValid { get => b8.BitBoolValue(0); set => b8 = b8.BoolToBit(0, value); }

        /// <summary>
        /// Fault indicator, means a malfunction of the device
        /// A fault of a specific device is not further divided.
        /// The resulting behavior of the device might have different consequences in different systems. 
        /// </summary>
        public bool Fault { get => b8.BitBoolValue(1); set => b8 = b8.BoolToBit(1, value); }

        ///<summary>
        /// Write state or flow control.
        /// </summary>
        public OnOffValue CtrlStatus { get => (OnOffValue)b8.BitIntValue(2); set => b8 = b8.IntToBit(2, (int)value); }
    }

    /// <summary>
    /// Status of a water temperature controller (DPT310)
    /// 2 byte float (16 Bit) with status, units °C
    /// </summary>
    public class DPTStatusWTC : DPTV16B8<DPTStatusWTCType>
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTStatusWTC>();

        private const string _unit = "°C";
        /// <summary>
        /// Range of the 16-bit float encoding, from -671088.64 up to 670760.96.
        /// </summary>
        private static readonly ValueLimit _limit = new ValueLimit(-671088.64, 670760.96);

        public DPTStatusWTC() : base("310.100", "DPT_Status_WTC_Text", 100, _limit)
        {
        }

        /// <summary>
        /// The base check runs first and guards the length, so payload[3] can be read afterwards.
        /// </summary>
        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            if (!base.HandleTelegram(payload))
                return result;

            // Bit depth is only 3 Bit long -> Must be in Range 0..7
            if (payload[3] > 7)
            {
                _logger.Warn("This type is restricted to 3 bits of data. {0} exceeding this should not happen", payload[3]);
                return result;
            }

            // Only validation happens here; the value taken over by the base stays as it is.
            result = true;

            return result;
        }
    }
}
