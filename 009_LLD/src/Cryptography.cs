/*
 * Parses a header from the stream and returns the remaining payload in a new MemoryStream. The
 * header has two flag bytes, a 16-bit length, a property block of that length and a 4-byte mask.
 * The mask unscrambles the property block, which yields the AES IV and key. The flags then pick
 * one of four paths for the rest of the stream: AES-decrypt it, AES-decrypt and then pass it
 * through CodeValues.Decode, pass it through CodeValues.Decode only, or copy it unchanged.
 */
using System.Security.Cryptography;
using System.IO;

// https://learn.microsoft.com/de-de/dotnet/api/System.Security.Cryptography.Aes?view=net-8.0#examples
class AesStreamDecryptor
{
    public static MemoryStream DecryptStream(Stream baseStream)
    {
        var decryptedStream = new MemoryStream();
        var baseBinaryReader = new BinaryReader(baseStream);
        var aes = Aes.Create();

        var aut = baseBinaryReader.ReadBoolean();
        var isVirtual = baseBinaryReader.ReadBoolean();
        // BinaryReader reads this as little-endian unsigned, so the property block holds at most
        // 65535 bytes.
        var length = baseBinaryReader.ReadUInt16();
        var pdtData = new byte[length];
        baseBinaryReader.Read(pdtData, 0, length);
        var mac = new byte[4];
        baseBinaryReader.Read(mac, 0, 4);

        // The 4-byte mask repeats over the block, so byte 5 is XORed with mac[1] and byte 6 with
        // mac[2].
        for (int i = 0; i < length; i++)
        {
            pdtData[i] ^= mac[i % 4];
        }

        // decrypt property
        var msProperty = new MemoryStream(pdtData, false);
        var brProperty = new BinaryReader(msProperty);
        // These reads must stay in this order to match the block layout; ReadString expects a
        // 7-bit-encoded length prefix.
        var keyValue = brProperty.ReadString();
        var oldPalLifeCycleType = brProperty.ReadBoolean();
        // The IV and the key each carry a one-byte length, and the Aes setters reject sizes AES
        // does not accept.
        var ivLength = (int)brProperty.ReadByte();
        var iv = new byte[ivLength];
        brProperty.Read(iv, 0, ivLength);
        aes.IV = iv;
        var palKeyLength = (int)brProperty.ReadByte();
        var palKey = new byte[palKeyLength];
        brProperty.Read(palKey, 0, palKeyLength);

        aes.Key = palKey;
        if (aut)
        {
            // The ciphertext is everything after the header; disposing the CryptoStream also
            // disposes baseStream.
            using (var cs = new CryptoStream(baseStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                CopyTo(cs, decryptedStream);
            }
            if (isVirtual)
            {
                // Rewinds so Decode reads the decrypted bytes from the start; its output replaces
                // decryptedStream.
                decryptedStream.Position = 0;
                var temp = new MemoryStream();
                CodeValues.Decode(decryptedStream, temp);
                decryptedStream = temp;
            }
        }
        else if (isVirtual)
        {
            CodeValues.Decode(baseStream, decryptedStream);
        }
        else
        {
            CopyTo(baseStream, decryptedStream);
        }

        // All branches end here so the caller reads from the first byte.
        decryptedStream.Position = 0;
        return decryptedStream;
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns 0; for example, 10000 bytes go as 4096, 4096,
    /// 1808.
    /// </summary>
    static void CopyTo(Stream source, Stream destination)
    {
        var buffer = new byte[4096];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }
}
