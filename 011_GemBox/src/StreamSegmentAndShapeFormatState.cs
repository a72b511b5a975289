/*
 * Two small holders: StreamSegment, an immutable record of a segment's offset, size, filter and
 * length that can compute where its data lies in a stream, and ShapeFormatState, which bundles
 * shape and paragraph format data with extra document parts. ShapeFormatState.Create clears the
 * owner of both format objects before storing them.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

internal readonly struct StreamSegment
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly long position;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly int size;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly SegmentFilter type;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly long length;

	public StreamSegment(long position, int size, SegmentFilter type, long length)
	{
		this.position = position;
		this.size = size;
		this.type = type;
		this.length = length;
	}

	public long GetOffset() => position;

	public int GetFlags() => size;

	public SegmentFilter GetFilter() => type;

	public long GetLength() => length;

	/// <summary>
	/// Size 0 runs to the end of the stream, size 1 takes a 16-byte header and the stored length,
	/// and any other size an 8-byte header. Example: position 100, offset 20, size 40 gives data at
	/// 128 with length 32; size 1 with length 64 gives 136 and 48.
	/// </summary>
	public void GetRange(long position, Stream stream, out long outputPosition, out long outputLength)
	{
		switch (GetFlags())
		{
			// End of stream.
			case 0: outputPosition = position + GetOffset() + 8; outputLength = stream.Length - outputPosition; break;
			case 1: outputPosition = position + GetOffset() + 16; outputLength = GetLength() - 16; break;
			default: outputPosition = position + GetOffset() + 8; outputLength = GetFlags() - 8; break;
		}
	}

	public override string ToString()
	{
		// The size is appended only when positive.
		var result = GetFilter().ToString() + StringTable.Get(-1060673207) + EnumFormatter.ToFastString<SegmentFilter>(GetFilter()) + StringTable.Get(-1060702148);
		if (GetFlags() > 0)
			result += StringTable.Get(-1060794254) + GetFlags().ToString(CultureInfo.InvariantCulture);
		return result;
	}
}

internal sealed class ShapeFormatState
{
	GemBox.Presentation.ShapeFormatData? shapeFormatData;
	FreezableList2<GemBox.Presentation.TextParagraphFormatData>? paragraphFormatDataList;
	DocumentParts? extra;

	public ShapeFormatState()
	{
	}

	public GemBox.Presentation.ShapeFormatData? GetShapeFormat() => shapeFormatData;

	public void SetShapeFormat(GemBox.Presentation.ShapeFormatData? shapeFormatData) => this.shapeFormatData = shapeFormatData;

	public FreezableList2<GemBox.Presentation.TextParagraphFormatData>? GetParagraphFormats() => paragraphFormatDataList;

	public void SetParagraphFormats(FreezableList2<GemBox.Presentation.TextParagraphFormatData>? paragraphFormatDataList) => this.paragraphFormatDataList = paragraphFormatDataList;

	public DocumentParts? GetExtra() => extra;

	public void SetExtra(DocumentParts? extra) => this.extra = extra;

	/// <summary>
	/// Owners are cleared before storage so the format data is not left tied to a previous owner;
	/// extra keeps its owner, and the plain setters clear nothing.
	/// </summary>
	public static ShapeFormatState Create(GemBox.Presentation.ShapeFormatData? shapeFormatData, FreezableList2<GemBox.Presentation.TextParagraphFormatData>? paragraphFormatDataList, DocumentParts? extra)
	{
		shapeFormatData?.SetOwner(null);
		paragraphFormatDataList?.SetOwner(null);

		var result = new ShapeFormatState();
		result.SetShapeFormat(shapeFormatData);
		result.SetParagraphFormats(paragraphFormatDataList);
		result.SetExtra(extra);
		return result;
	}
}
