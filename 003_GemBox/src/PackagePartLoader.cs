/*
 * Seeks to pos and reads a UInt16: 1 means a GlyphCollection read from pos, any other value a
 * NeverMatchRule.
 */
using System.IO;

internal static class PackagePartLoader
{
	public static LookupSubtable CreatePackagePart(ByteReader stream, long pos, LookupFlags lookupFlags)
	{
		stream.Seek(pos, SeekOrigin.Begin);

		LookupSubtable result;

		if (stream.ReadUInt16() == 1)
			result = GlyphCollection.Read(stream, pos, lookupFlags);
		else
			result = new NeverMatchRule();

		return result;
	}
}
