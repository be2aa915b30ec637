/*
 * Reads a project stream into a MemoryStream. It reads two flag booleans, then a length-prefixed
 * header XOR-unmasked with a 4-byte mask, and takes the AES IV and key from that header. The rest
 * of the input is then decrypted, passed to r.amt, or copied as it is, according to the flags;
 * when both flags are set, decryption runs before r.amt.
 */
using System.IO;
using System.Security.Cryptography;

internal class ProjectDeserialization
{
    public static MemoryStream ReadProject(Stream input)
    {
        var result = default(MemoryStream);
        var unpacked = default(MemoryStream);

        var reader = new BinaryReader(input);
        var aes = Aes.Create();

        var isEncrypted = reader.ReadBoolean();
        var isPacked = reader.ReadBoolean();

        var headerLength = reader.ReadUInt16();
        var header = new byte[headerLength];

        reader.Read(header, 0, headerLength);

        var mask = new byte[4];
        reader.Read(mask, 0, 4);

        for (var index = 0;
             index < headerLength;
             index++)
        {
            // index % 4 cycles through the mask, so header byte 5 is XORed with mask[1].
            header[index] = (byte) (header[index] ^ mask[index % 4]);
        }

        var headerReader = new BinaryReader(new MemoryStream(header, false));
        // A string and a boolean come before the IV and are read only to step past them.
        headerReader.ReadString();
        headerReader.ReadBoolean();

        var ivLength = headerReader.ReadByte();
        var iv = new byte[ivLength];

        headerReader.Read(iv, 0, ivLength);
        // Key and IV are assigned even when the data is not encrypted, so the header must always
        // carry lengths the AES setters accept.
        aes.IV = iv;

        var keyLength = headerReader.ReadByte();
        var key = new byte[keyLength];

        headerReader.Read(key, 0, keyLength);
        aes.Key = key;

        result = new MemoryStream();

        if (isEncrypted)
        {
            using (var cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                CopyStream(cryptoStream, result);
            }

            if (isPacked)
            {
                // Rewind, since the copy left result at its end.
                result.Position = 0;

                unpacked = new MemoryStream();
                r.amt(result, unpacked);
                result = unpacked;
            }
        }
        else if (isPacked)
        {
            r.amt(input, result);
        }

        else
        {
            CopyStream(input, result);
        }

        result.Position = 0;
        return result;
    }

    private static void CopyStream(Stream source,
                                   Stream destination)
    {
        var buffer = new byte[4096];

        while (true)
        {
            var read = source.Read(buffer,
                                   0,
                                   buffer.Length);

            if (read <= 0)
                break;

            destination.Write(buffer,
                              0,
                              read);
        }
    }
}

internal struct IntPair
{
    public int First;
    public int Second;
}
