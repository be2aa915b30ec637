using System;

// Stand-in for a hidden number (an obfuscator's runtime) whose value is not in this source.
// Reading it throws. Linked into each part that reads it.
internal static class TLData
{
	public static int Length
	{
		get { throw new NotSupportedException("TLData.Length is a hidden value that is not in this source."); }
	}
}
