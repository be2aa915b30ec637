/*
 * Turns a resource stream into a rewound MemoryStream. The input holds an encrypted flag, a
 * compressed flag, a 16-bit header length, the header and a 4-byte mask, and the unmasked header
 * gives an AES IV and key. The remaining bytes are decrypted, passed to v.nm, or copied, as the
 * flags say.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal class ResourceDecoder
{
  public static MemoryStream Decode(Stream input)
  {
    BinaryReader binaryReader = new BinaryReader(input);
    System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
    bool encrypted = binaryReader.ReadBoolean();
    bool compressed = binaryReader.ReadBoolean();
    int headerLength = binaryReader.ReadUInt16();
    byte[] header = new byte[headerLength];
    binaryReader.Read(header, 0, headerLength);
    byte[] headerMask = new byte[4];
    binaryReader.Read(headerMask, 0, 4);
    // The mask repeats every four bytes: header byte 5 is XORed with mask byte 1, since 5 % 4 = 1.
    for (int index = 0; index < headerLength; ++index)
      header[index] ^= headerMask[index % 4];
    BinaryReader headerReader = new BinaryReader((Stream) new MemoryStream(header, false));
    // Skips a string and a flag; the IV and key follow, each after a one-byte length, and are set
    // even when nothing is encrypted.
    headerReader.ReadString();
    headerReader.ReadBoolean();
    int ivLength = (int) headerReader.ReadByte();
    byte[] iv = new byte[ivLength];
    headerReader.Read(iv, 0, ivLength);
    aes.IV = iv;
    int keyLength = (int) headerReader.ReadByte();
    byte[] key = new byte[keyLength];
    headerReader.Read(key, 0, keyLength);
    aes.Key = key;
    MemoryStream output = new MemoryStream();
    if (encrypted)
    {
      CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read);
      try
      {
        ResourceDecoder.CopyStream((Stream) cryptoStream, (Stream) output);
      }
      finally
      {
        if (cryptoStream != null)
          ((IDisposable) cryptoStream).Dispose();
      }
      // With both flags set, the decrypted bytes are rewound and passed to v.nm.
      if (compressed)
      {
        output.Position = 0L;
        MemoryStream decompressed = new MemoryStream();
        v.nm((Stream) output, (Stream) decompressed);
        output = decompressed;
      }
    }
    else if (compressed)
      v.nm(input, (Stream) output);
    else
      ResourceDecoder.CopyStream(input, (Stream) output);
    output.Position = 0L;
    return output;
  }

  private static void CopyStream(Stream input, Stream output)
  {
    byte[] buffer = new byte[4096];
    while (true)
    {
      int count = input.Read(buffer, 0, buffer.Length);
      if (count <= 0)
        return;
      output.Write(buffer, 0, count);
    }
  }
}
