using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Dataclass for DoubleNibbleType
    /// 
    /// <para>DPT 14.060</para>
    /// </summary>
    public class DPTDoubleNibbleType
    {
        /// <summary>
        /// 4-bit character
        /// 
        /// <para>DPT_DoubleNibble</para>
        /// </summary>
        public byte Busy { get; set; }
        /// <summary>
        /// 4-bit character
        /// 
        /// <para>DPT_DoubleNibble</para>
        /// </summary>
        public byte Nak { get; set; }

        /// <summary>
        /// <para>Konstruktor</para>
        /// </summary>
        public DPTDoubleNibbleType() { }

        /// <summary>
        /// <para>ToString</para>
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return string.Format("Busy={0}, Nak={1}", Busy, Nak);
        }
        /// <summary>
        /// <para>Umwandlung aller Values in ein Byte</para>
        /// </summary>
        /// <returns>Byte[]</returns>
        internal byte[] ToByte()
        {
            var data = new byte[2] { 0x00, 0x00 };

            // The first byte must stay zero, because HandleTelegram rejects any payload whose
            // first byte is not zero.
            data[0] = System.Convert.ToByte(0);
            // Busy takes the high nibble and Nak the low one, so Busy=3 and Nak=5 give 0x35; a
            // value above 0x0F would bleed into the other nibble, which IsValid is there to keep
            // out.
            data[1] = (byte)((Busy << 4) | Nak);

            return data;
        }
        /// <summary>
        /// <para>Umwandlung eines Byte in alle Values</para>
        /// </summary>
        /// <param name="payload"></param>
        /// <returns>DPTDoubleNibbleType</returns>
        internal static DPTDoubleNibbleType FromByte(byte[] payload)
        {
            var vt = new DPTDoubleNibbleType();

            // The low nibble is masked and the high one shifted, so both results fall in 0 to 15;
            // 0x35 gives Nak=5 and Busy=3.
            vt.Nak = System.Convert.ToByte(payload[1] & 0xf);
            vt.Busy = System.Convert.ToByte(payload[1] >> 4);

            return vt;
        }
    }

    /// <summary>
    /// DPT_DoubleNibble
    /// 
    /// <para>ID 14.060</para>
    /// 
    /// Das DPT DoubleNibble dient der Telegrammübermittlung über Busyund NAK-Aufkommen im BACnet.
    /// Busy bzw. NAK geben den Grad der Ausnutzung des jeweiligen
    ///  Meldepuffers an.
    /// </summary>
    public class DPTDoubleNibble : StructuredDPT<DPTDoubleNibbleType>
    {
        private const int DATA_LENGTH = 8;
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTDoubleNibble>();

        public DPTDoubleNibble()
        {
            ID = "14.060";
            Name = "DPT_DoubleNibble";
            DataLengthInBits = DATA_LENGTH;
            Value = new DPTDoubleNibbleType();
        }

        public override byte[] GetData()
        {
            byte[] data = GetValue().ToByte();

            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool retval;

            // The length check must come first, because the next branch and FromByte read
            // payload[0] and payload[1].
            if (payload.Length != GetDataLength())
            {
                _logger.Warn("Die Länge des Telegramm-Payload stimmt nicht mit vorhandenen Daten überein [Length={0} - {1}]!", payload.Length, GetDataLength());
                retval = false;
            }
            else if (payload[0] > 0x00)
            {
                _logger.Warn("Bits sind ungültig [Payload[0]={0} - {1}]!", payload[0], 0x00);
                retval = false;
            }
            else
            {
                // The outcome of SetValue is returned as it stands, so a false result there also
                // marks the telegram as not handled.
                retval = SetValue(DPTDoubleNibbleType.FromByte(payload));
            }

            return retval;
        }

        /// <summary>
        /// Each nibble holds 0 to 15, so a byte above 0x0F in either property cannot be packed
        /// without overlapping the other.
        /// </summary>
        internal override bool ValidateValue(DPTDoubleNibbleType vt)
        {
            return vt.Busy <= 0xf && vt.Nak <= 0xf;
        }
    }
}
