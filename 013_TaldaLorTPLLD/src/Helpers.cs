/*
 * Converts bytes to fixed-width binary text, parses hexadecimal text into bytes, encrypts a byte
 * array with AES using the key and IV from Constants, and fills a new array with random bytes. The
 * methods share no state and need no call order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace TaldaLor.TP.LLD
{
    static class Helpers
    {
        #region Byte <-> Binary

        public static string ByteToBitsString(byte b)
        {
            // Base-2 conversion drops leading zeros, so padding keeps every result eight
            // characters; 5 gives "00000101".
            return Convert.ToString(b, 2).PadLeft(8, '0');
        }

        #endregion Byte <-> Binary

        #region Byte <-> String

        public static IEnumerable<byte> StringToByteArray(string s)
        {
            // Parsing is deferred until enumeration; each even index reads two hex digits, so
            // "0AFF" yields 10 and 255, while an odd length makes the last Substring throw.
            return Enumerable.Range(0, s.Length).Where(i => i % 2 == 0).Select(x => Convert.ToByte(s.Substring(x, 2), 16));
        }

        #endregion Byte <-> String

        #region Crypto Extensions

        public static byte[] EncryptByteArrayAes(byte[] plainBytes)
        {
            byte[] cipheredData;
            using (var provider = Aes.Create())
            {
                provider.Key = Constants.Salt;
                provider.IV = Constants.Nonce;

                var cryptoTransform = provider.CreateEncryptor(provider.Key, provider.IV);

                using (MemoryStream outStream = new MemoryStream())
                using (CryptoStream cryptoStream = new CryptoStream(outStream, cryptoTransform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                    // The final padded block is written only here, so reading outStream before
                    // this call would miss it.
                    cryptoStream.FlushFinalBlock();

                    cipheredData = outStream.ToArray();
                }
            }
            return cipheredData;
        }

        public static byte[] GenerateRandomByteArray(int length = 6)
        {
            byte[] b = new byte[length];
            using (var rnd = RandomNumberGenerator.Create())
            {
                rnd.GetBytes(b);
            }
            return b;
        }

        #endregion Crypto Extensions
    }
}
