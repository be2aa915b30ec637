/*
 * Models a version datapoint as three byte fields packed into two payload bytes: a 5-bit magic
 * number, a 7-bit version and a 4-bit revision. GetData packs the current value with shifts, and
 * HandleTelegram checks the payload length and first byte before unpacking with the mirror-image
 * shifts and passing the result to SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTVersionType
    {
        public DPTVersionType()
        {
            MagicNumber = 0;
            VersionNumber = 0;
            RevisionNumber = 0;
        }

		public byte MagicNumber { get; set; }
		public byte VersionNumber { get; set; }
		public byte RevisionNumber { get; set; }

        public override string ToString()
        {
            return string.Format(Labels.DPTVersion_ToString_Format, MagicNumber, VersionNumber, RevisionNumber);
        }
    }

    public class DPTVersion : StructuredDPT<DPTVersionType>
    {
        private const int ValueDataInBits = 16;
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTVersion>();

        public DPTVersion()
        {
            ID = Labels.DPTVersion;
            Name = Labels.DPTVersion_Name;
            DataLengthInBits = Datapointx.DPTVersion_ValueDataLength;
            Value = new DPTVersionType();
        }

        public override byte[] GetData()
        {
            var data = new byte[3];
            // Example: magic 1, version 2, revision 3 packs to 0x08 and 0x23, while data[2] stays
            // 0.
            data[0] = (byte)(GetValue().MagicNumber << 3 | GetValue().VersionNumber >> 4);
            data[1] = (byte)((GetValue().VersionNumber & 0xF) << 4 | GetValue().RevisionNumber);
            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // Checked first because the decoding below reads payload[0] and payload[1]; a mismatch
            // is logged and returns false without touching the value.
            if (payload.Length != GetDataLength())
            {
                Logger
                    .Warn(Log.DPTIncorrectPayloadLengthMessage, payload.Length, GetDataLength());
                return false;
            }

            // A first byte above the invalid marker is logged and rejected the same way.
            if (payload[0] > (byte)Datapointx.DPTVersion_Data_Invalid)
            {
                Logger
                    .Warn(Log.DPTVersionInvalidMessage, payload[0], (byte)Datapointx.DPTVersion_Data_Invalid);
                return false;
            }

            var value = new DPTVersionType();
            // Decoding 0x08, 0x23 gives magic 1, version 2, revision 3, matching the GetData
            // example.
            value.MagicNumber = (byte)(payload[0] >> 3);
            value.VersionNumber = (byte)((payload[0] & 0x7) << 4 | payload[1] >> 4);
            value.RevisionNumber = (byte)(payload[1] & 0x0F);

            return SetValue(value);
        }
    }
}
