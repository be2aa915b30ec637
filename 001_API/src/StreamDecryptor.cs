/*
 * Turns a stream with a small header into a plain, rewound MemoryStream. The header holds two
 * flags, then a length-prefixed block XORed with four following bytes, which contains a string, a
 * flag, and length-prefixed AES IV and key. The flags choose AES decryption,
 * StreamUtility.DeserializeLFF, both or a plain copy.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor
{
    public static MemoryStream DecryptStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        Aes aes = Aes.Create();

        // 1. Read Args
        bool needsToObsuscateData = reader.ReadBoolean();

        bool needsToSaveFileInfo = reader.ReadBoolean();

        // 2. Init
        int obsuscatedPasswordLength = reader.ReadUInt16();

        byte[] obsuscatedPassword = new byte[obsuscatedPasswordLength];
        reader.Read(obsuscatedPassword, 0, obsuscatedPasswordLength);

        byte[] derivationBytes = new byte[4];
        reader.Read(derivationBytes, 0, 4);

        // 3. Deobsuscate password
        for (int i = 0; i < obsuscatedPasswordLength; i++)
        {
            // The four bytes repeat as a key, so byte 5 uses derivationBytes[1] (5 % 4 = 1).
            obsuscatedPassword[i] = (byte)(obsuscatedPassword[i] ^ derivationBytes[i % 4]);
        }

        BinaryReader passwordReader = new BinaryReader(new MemoryStream(obsuscatedPassword, false));
        string passwordHint = passwordReader.ReadString();
        bool passwordHintSetForCompany = passwordReader.ReadBoolean();
        // The IV and key lengths are single bytes (0 to 255), and Aes throws if a length is not
        // one it supports.
        int ivLength = passwordReader.ReadByte();

        byte[] iv = new byte[ivLength];
        passwordReader.Read(iv, 0, ivLength);

        aes.IV = iv;

        int keyLength = passwordReader.ReadByte();

        byte[] key = new byte[keyLength];
        passwordReader.Read(key, 0, keyLength);

        aes.Key = key;

        MemoryStream resultStream = new MemoryStream();
        
        // 4. Decipher
        if (needsToObsuscateData)
        {
            // Decryption starts right after the header, so the header reads above must come first.
            using (var cs = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                SaveToStream(cs, resultStream);
            }

            // 5. Deserialize
            if (needsToSaveFileInfo)
            {   
                // The copy left the position at the end, so DeserializeLFF must read from 0.
                resultStream.Position = 0;
                MemoryStream temp = new MemoryStream();

                StreamUtility.DeserializeLFF(resultStream, temp);
                resultStream = temp;
            }
        }
        else
        {
            if (needsToSaveFileInfo)
                StreamUtility.DeserializeLFF(stream, resultStream);
            else
                SaveToStream(stream, resultStream);
        }

        // 6. Reset the stream
        resultStream.Position = 0;

        return resultStream;
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns 0, leaving target positioned at its end.
    /// </summary>
    private static void SaveToStream(Stream source, Stream target)
    {
        byte[] buffer = new byte[4096];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            target.Write(buffer, 0, read);
        }
    }
}
