using System;
using System.IO;

// Stand-in for the missing reader of an obfuscator's encrypted resource stream (used by ResourceData).
// The data it would read is not in this source, so it always throws.
internal static class EncryptedStreamReader
{
	public static MemoryStream ReadEncryptedStream(Stream stream)
	{
		throw new NotSupportedException("The encrypted resource stream holds hidden values that are not in this source.");
	}
}
