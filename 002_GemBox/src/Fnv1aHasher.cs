/// <summary>
/// 32-bit FNV-1a over UTF-16 code units, each full char XORed in at once; a null string hashes to
/// 0, while an empty string hashes to the offset basis.
/// </summary>
internal sealed class Fnv1aHasher
{
	/// <summary>
	/// Generates an unsigned 32-bit hash code for the specified string.
	/// </summary>
	/// <param name="s">The string.</param>
	/// <returns>
	/// The hash code.
	/// </returns>
	internal static uint ComputeHash(string s)
	{
		uint hash = 0;
		if (s != null)
		{
			hash = 2166136261u;
			for (int i = 0; i < s.Length; i++)
			{
				// Multiplication wraps modulo 2^32 in the default unchecked context.
				hash = (s[i] ^ hash) * 16777619u;
			}
		}
		return hash;
	}
}
