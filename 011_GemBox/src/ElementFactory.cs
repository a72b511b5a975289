/*
 * Reads a record header (a 16-bit type, then a 32-bit length) and returns a NullBlendPass for type
 * 7; any other type goes to the callback with the record's end offset.
 */
using System;

internal static class ElementFactory
{
	public static EffectBase CreateElement(BinaryStreamReader stream, long start, LoadOptions2 options, Func<ushort, LoadOptions2, BinaryStreamReader, long, EffectBase> createElement)
	{
		ushort recordType = stream.ReadUInt16();
		uint length = stream.ReadUInt32();
		if (recordType == 7)
		{
			return new NullBlendPass();
		}
		return createElement(recordType, options, stream, start + length);
	}
}
