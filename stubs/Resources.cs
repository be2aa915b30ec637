// Stand-in for a hidden string lookup (an obfuscator's runtime) whose data is not in this source.
// It returns a marker naming the entry, never text. Linked into each part that reads it.
internal static class Resources
{
	public static string GetString(int index)
	{
		return "hidden:" + index;
	}
}
