// Hidden-string reader: the encrypted string resource is not part of this source, so nothing is decoded.
internal static partial class StringPool
{
	private static string ReadString(int id, bool addToCache)
	{
		throw new System.NotSupportedException("String " + id + ": the string resource is not part of this source.");
	}
}
