/*
 * Models DPT 2.010 as three flags packed into one byte of a two-byte frame. DPTDeviceControlType
 * holds the flags and packs or unpacks them. DPTDeviceControl checks an incoming payload's length,
 * unpacks its second byte and stores the result through SetValue. GetData packs the current value
 * back into the second byte and leaves the first byte zero.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Dataclass for ControlType
    /// 
    /// <para>DPT 2.010</para>
    /// </summary>
    public class DPTDeviceControlType
    {
        /// <summary>
        /// Bit 0
        /// </summary>
        public bool UserStopped { get; set; } = false;
        /// <summary>
        /// Bit 1
        /// </summary>
        public bool OwnIA { get; set; } = false;
        /// <summary>
        /// Bit 2
        /// </summary>
        public bool VerifyMode { get; set; } = false;

        /// <summary>
        /// <para>Konstruktor</para>
        /// </summary>
        public DPTDeviceControlType() { }

        /// <summary>
        /// <para>ToString</para>
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return string.Format("userStopped={0}, ownIA={1}, verifyMode={2}", UserStopped, OwnIA, VerifyMode);
        }
        /// <summary>
        /// <para>Umwandlung aller Werte in ein Byte</para>
        /// </summary>
        /// <returns>Byte</returns>
        internal byte ToByte()
        {
            // Starting from zero leaves every bit clear unless it is set below. Positions 0, 1 and
            // 2 take UserStopped, OwnIA and VerifyMode.
            byte payload = 0;

            payload = payload.BoolToBit(0, UserStopped);
            payload = payload.BoolToBit(1, OwnIA);
            payload = payload.BoolToBit(2, VerifyMode);

            return payload;
        }
        /// <summary>
        /// <para>Umwandlung eines Byte in ID Werte</para>
        /// </summary>
        /// <param name="payload">Byte</param>
        /// <returns>DPTDeviceControlType</returns>
        internal static DPTDeviceControlType FromByte(byte payload)
        {
            // Only positions 0 to 2 are read, so bits 3 to 7 of a received byte do not survive a
            // round trip through ToByte.
            var vt = new DPTDeviceControlType();

            vt.UserStopped = payload.BitBoolValue(0);
            vt.OwnIA = payload.BitBoolValue(1);
            vt.VerifyMode = payload.BitBoolValue(2);

            return vt;
        }
    }

    /// <summary>
    /// DPT_Device_Control
    /// 
    /// <para>ID 2.010</para>
    /// </summary>
    public class DPTDeviceControl : StructuredDPT<DPTDeviceControlType>
    {
        private const int DATA_LENGTH = 8;
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTDeviceControl>();

        public DPTDeviceControl()
        {
            ID = "2.010";
            Name = "DPT_Device_Control";
            DataLengthInBits = DATA_LENGTH;
            Value = new DPTDeviceControlType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // A payload of the wrong length is logged and rejected with false before any byte is
            // indexed, so the stored value stays unchanged.
            if (payload.Length != GetDataLength())
            {
                _logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            // The flags are taken from payload[1] and payload[0] is not inspected. The result is
            // whatever SetValue reports.
            return SetValue(DPTDeviceControlType.FromByte(payload[1]));
        }

        public override byte[] GetData()
        {
            // Byte 0 is always sent as zero, and only byte 1 carries the packed flags.
            byte[] data = new byte[2] { 0x00, 0x00 };

            data[1] = GetValue().ToByte();

            return data;
        }
    }
}
