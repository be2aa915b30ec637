/*
 * Packs a scaled number and a status-or-command byte into five bytes and unpacks them again. The
 * constructor accepts an id and a name only if each appears in its own static list; otherwise it
 * logs and returns early, leaving ID, Name, factor, limits and Value unset. GetData multiplies the
 * value by the factor and writes the status byte and then a big-endian Int32. HandleTelegram
 * reverses this by dividing by the factor. ValidateValue checks the unscaled value.
 */
using System;
using System.Linq;
using System.Text;
using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// Sometimes DPT declarations don't have double-byte structure but all bytes
    /// following the typical Z8 structure. Then it is this class to be used as parent type.
    /// </summary>
    public abstract class DPTV32Z8 : StructuredDPT<DPTV32Z8Type>
    {
        static LogManagerFactory _Logger = LogManager.GetLogger<DPTV32Z8>();

        public static string[] AVAILABLE_IDS = { "14.073", "14.074", "218.001", "218.002" };
        public static string[] AVAILABLE_NAMES = { "DPT_AbsoluteHumidity", "DPT_AbsoluteHumidity400", "DPT_VolumeLiter_Z", "DPT_FlowRate_m3h_Z" };

        /// <summary>
        /// 40 bits is five bytes: one status byte plus four value bytes, matching GetData's buffer
        /// and HandleTelegram's length check.
        /// </summary>
        private const int DATA_LENGTH = 40;

        #region Fields
        private bool _IsReadDatapoint;
        private double _Factor;
        private ValueLimitDouble _Limits;
        #endregion

        #region Constructors

        public DPTV32Z8(String id, String name, double factor, ValueLimitDouble limits,
            bool isReadDatapoint = true)
        {
            // The id and the name are each checked against their own list, so any listed id passes
            // with any listed name.
            if (!AVAILABLE_IDS.Contains(id))
            {
                _Logger.Error(Strings.NOT_SUPPORTED_ID_FOR_DPTTYPE__0_, id);
                return;
            }

            if (!AVAILABLE_NAMES.Contains(name))
            {
                _Logger.Error(Strings.NOT_SUPPORTED_NAME_FOR_DPTTYPE__0_, name);
                return;
            }

            ID = id;
            Name = name;

            _Factor = factor;
            _Limits = limits;

            DataLengthInBits = DATA_LENGTH;
            Value = new DPTV32Z8Type(isReadDatapoint);
            _IsReadDatapoint = isReadDatapoint;
        }

        #endregion

        #region Methods

        public override byte[] GetData()
        {
            byte[] retValue;
            byte[] z32bytes;
            bool bWasLittleEndian;

            bWasLittleEndian = BitConverter.IsLittleEndian;
            retValue = new byte[5];
            // Convert.ToInt32 rounds the scaled double to the nearest integer, with ties going to
            // even, and throws OverflowException outside the Int32 range; e.g. 12.5 with factor 10
            // gives 125.
            z32bytes = BitConverter.GetBytes(Convert.ToInt32(GetValue().Value * _Factor));

            // BitConverter uses host byte order, so reversing on little-endian hosts yields
            // big-endian; 125 becomes 00 00 00 7D.
            if (bWasLittleEndian)
            {
                Array.Reverse(z32bytes);
            }

            // The four value bytes occupy indices 1–4, leaving index 0 for the status byte.
            Array.Copy(z32bytes, 0, retValue, 1, 4);
            retValue[0] = GetValue().StatusCommand.ToByte();

            return retValue;
        }


        /// <summary>
        /// Inverse of GetData's five bytes: status byte 0, value from bytes 1-4 (divided by the
        /// factor).
        /// </summary>
        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != 5)
            {
                _Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, 5);
                return false;
            }

            // The integer starting at index 1 is divided by the factor, so 125 with factor 10
            // becomes 12.5 again.
            var value = new DPTV32Z8Type(_IsReadDatapoint) { Value = payload.DecodeInt32(1) / _Factor };
            // Whether byte 0 is read as a status or a command follows the same read/write flag
            // given to the constructor.
            value.StatusCommand = StatusCommand.FromByte(_IsReadDatapoint, payload[0]);
            return SetValue(value);
        }

        #endregion

        internal override bool ValidateValue(DPTV32Z8Type value)
        {
            // Both bounds are inclusive and apply to the unscaled value, not the transmitted
            // integer.
            return value.Value >= _Limits.MinValue && value.Value <= _Limits.MaxValue;
        }
    }
}
