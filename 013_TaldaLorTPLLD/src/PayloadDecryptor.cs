/*
 * Turns a stream into a readable MemoryStream positioned at zero: two flags choose decryption and
 * decompression, and an XOR-masked header supplies the AES IV and key. The rest of the input is
 * then decrypted, decompressed, or copied as is.
 */
using System.IO;
using System.Security.Cryptography;

internal class PayloadDecryptor
{
public static MemoryStream DecryptPayload(Stream input)
{
var reader = new BinaryReader(input);
var aes = Aes.Create();
var encrypted = reader.ReadBoolean();
var compressed = reader.ReadBoolean();
var headerLength = (int) reader.ReadUInt16();
var header = new byte[headerLength];
reader.Read(header, 0, headerLength);
var mask = new byte[4];
reader.Read(mask, 0, 4);
// Unmasks the header by XOR with the four mask bytes in turn, so header byte 5 uses mask[1].
for (var i = 0; i < headerLength; i++)
{
header[i] = (byte)(header[i] ^ mask[i % 4]);
}
var headerReader = new BinaryReader(new MemoryStream(header, false));
// A string and a flag in the header are read and discarded to reach the IV length.
headerReader.ReadString();
headerReader.ReadBoolean();
int ivLength = headerReader.ReadByte();
var iv = new byte[ivLength];
headerReader.Read(iv, 0, ivLength);
aes.IV = iv;
int keyLength = headerReader.ReadByte();
var key = new byte[keyLength];
headerReader.Read(key, 0, keyLength);
aes.Key = key;
var output = new MemoryStream();
if (encrypted)
{
using (var cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
{
CopyStream(cryptoStream, output);
}
if (compressed)
{
output.Position = 0L;
var decompressed = new MemoryStream();
CodeSource.gx(output, decompressed);
output = decompressed;
}
}
else if (compressed)
{
CodeSource.gx(input, output);
}
else
{
CopyStream(input, output);
}
output.Position = 0L;
return output;
}

private static void CopyStream(Stream source, Stream destination)
{
var buffer = new byte[4096];
while (true)
{
var count = source.Read(buffer, 0, buffer.Length);
if (count <= 0)
{
break;
}
destination.Write(buffer, 0, count);
}
}
}
