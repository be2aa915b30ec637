/*
 * Holds datapoint 217.1200 as a four-character string: a two-letter language code followed by a
 * two-letter region code. SetValue normalises the case of each part. GetData writes a zero byte
 * followed by the four characters, and HandleTelegram reads that layout back and stores the result
 * through SetValue, so received values are normalised too.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 217.1200
    /// </summary>
    public class DPTLocaleASCII : SimpleDPT<string>
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTLocaleASCII>();

        private const int DataLength = 32;

        public DPTLocaleASCII()
        {
            ID = "217.1200";
            Name = "DPTLocaleASCII";
            DataLengthInBits = DataLength;
            // Four NUL characters keep the Substring calls in the properties and the indexing in
            // GetData within range before any value is set.
            Value = new string(new char[] { '\0', '\0', '\0', '\0' });
        }

        public string LocaleName
        {
            get {
                // For the value "deAT" this returns "de_AT".
                return string.Format("{0}_{1}", GetValue().Substring(0, 2),
                                                GetValue().Substring(2, 2));
            }
        }

        public string LocaleFullName
        {
            get
            {
                return string.Format("{0}_{1}", DPTLanguageCodeAlpha2ASCII.GetLanguageNames()[GetValue().Substring(0, 2)],
                                                DPTRegionCodeAlpha2ASCII.REGIN_CODE_ALPHA2_ASCII[GetValue().Substring(2, 2)]);
            }
        }


        public override bool SetValue(string value)
        {
            // For example "DEat" becomes "deAT". A value shorter than four characters makes
            // Substring throw, and characters past the fourth are dropped.
            return base.SetValue((value.Substring(0, 2)).ToLower() + (value.Substring(2, 2)).ToUpper());
        }

        public override byte[] GetData()
        {
            // 32 / 8 + 1 gives five bytes: byte 0 stays zero and bytes 1 to 4 carry the
            // characters.
            var data = new byte[DataLength / 8 + 1];

            data[0] = 0;
            data[1] = Convert.ToByte(GetValue()[0]);
            data[2] = Convert.ToByte(GetValue()[1]);
            data[3] = Convert.ToByte(GetValue()[2]);
            data[4] = Convert.ToByte(GetValue()[3]);

            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Log.Warn("Telegram wrong length. Length: {0}; DataLength: {1}!", payload.Length, GetDataLength());
                return false;
            }
            else
            {
                //check reserved - byte 0 is not used
                if (payload[0] > 0)
                {
                    Log.Warn("Wrong telegram data found: Byte 0 is: {0}. No reserved bytes in {1}. least significant bits!", payload[0], 0);
                    return false;
                }
                else
                {
                    var chars = new char[4];
                    // Each byte becomes the character with that code, the inverse of
                    // Convert.ToByte in GetData.
                    chars[0] = Convert.ToChar(payload[1]);
                    chars[1] = Convert.ToChar(payload[2]);
                    chars[2] = Convert.ToChar(payload[3]);
                    chars[3] = Convert.ToChar(payload[4]);

                    return SetValue(new string(chars));
                }
            }
        }

    }

}
