/*
 * Seeks to an extension subtable and reads its 16-bit format. Format 1 hands reading to
 * SubtableFactory along with the given factory, and any other format yields a SkipRenderer.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal static class ExtensionSubtableLoader
{
	public static FillRendererBase LoadExtension(BinaryStreamReader reader, long offset, LoadOptions2 options, Func<ushort, LoadOptions2, BinaryStreamReader, long, FillRendererBase> subtableFactory)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		FillRendererBase result = reader.ReadUInt16() == 0x0001 ? SubtableFactory.CreateSubtable(reader, offset, options, subtableFactory) : new SkipRenderer();
		return result;
	}
}
