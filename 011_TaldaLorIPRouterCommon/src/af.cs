/*
 * Unpacks a flagged stream into a MemoryStream rewound to position zero. Decode reads two flags
 * and an XOR-masked header holding the AES IV and key. Depending on the flags, it then decrypts
 * the payload, passes it to q.ju, or copies it, and CopyStream does the chunked copying.
 */
using System.IO;
using System.Security.Cryptography;

internal class ResourceDecoder
{
    public static MemoryStream Decode(Stream source)
    {
        MemoryStream result;
        BinaryReader reader = new BinaryReader(source);
        Aes aes = Aes.Create();
        // The stream layout is: encrypted flag, compressed flag, 16-bit header length, header
        // bytes, then a 4-byte XOR mask.
        bool isEncrypted = reader.ReadBoolean();
        bool isCompressed = reader.ReadBoolean();
        int headerLength = reader.ReadUInt16();
        byte[] header = new byte[headerLength];
        reader.Read(header, 0, headerLength);

        byte[] xorPattern = new byte[4];
        reader.Read(xorPattern, 0, 4);

        // Each header byte is XORed with the mask byte at i % 4, so header byte 5 uses mask byte
        // 1.
        for (int i = 0; i < headerLength; i++)
        {
            header[i] = (byte)(header[i] ^ xorPattern[i % 4]);
        }

        // Prepare the algorithm and keys
        BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
        // A string and a flag are read and discarded before the length-prefixed IV and key.
        headerReader.ReadString();
        headerReader.ReadBoolean();
        var ivLength = headerReader.ReadByte();
        byte[] iv = new byte[ivLength];
        headerReader.Read(iv, 0, ivLength);
        aes.IV = iv;
        var keyLength = headerReader.ReadByte();
        byte[] key = new byte[keyLength];
        headerReader.Read(key, 0, keyLength);

        aes.Key = key;
        result = new MemoryStream();
        // Decryption reads from source right after the mask, so the payload must follow the header
        // directly.
        if (isEncrypted)
        {
            using (var cryptoStream = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                CopyStream(cryptoStream, result);
            }
            if (isCompressed)
            {
                result.Position = 0;
                {
                    var decompressed = new MemoryStream();
                    q.ju(result, decompressed);
                    result = decompressed;
                }
            }
        }
        else
        {
            if (isCompressed)
                q.ju(source, result);
            else
                CopyStream(source, result);
        }

        result.Position = 0;
        return result;
    }

    static void CopyStream(Stream source, Stream destination)
    {
        byte[] buffer = new byte[4096];
        // Copies in 4096-byte chunks until Read returns zero or less.
        while (true)
        {
            int read = source.Read(buffer, 0, buffer.Length);
            if (read <= 0) return;
            destination.Write(buffer, 0, read);
        }
    }
}


struct IntPair
{
    public int First;
    public int Second;
}
