using System;

// Stand-in for a hidden number lookup (an obfuscator's runtime) whose data is not in this source.
// Every read throws. Linked into each part that reads it.
internal static class ArrayResources
{
	public static int GetInt(int index)
	{
		throw new NotSupportedException("ArrayResources entry " + index + " is a hidden value that is not in this source.");
	}
}
