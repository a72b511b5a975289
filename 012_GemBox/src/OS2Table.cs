/*
 * Reads and writes a fixed-layout font table of sixteen-bit fields: vertical metrics, maximum
 * advance, side bearing and extent values, caret slope and offset, a metric data format and a
 * metric count. Read fills the fields in table order and skips four reserved values; WriteTable
 * emits the same order, with zeros in those slots. Five fields are internal for other code to use,
 * and the private ones are only carried from Read to WriteTable.
 */
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class OS2Table : FontTable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort majorVersion;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort minorVersion;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short Ascender;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short Descender;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short LineGap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort AdvanceWidthMax;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short minLeftSideBearing;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short minRightSideBearing;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short xMaxExtent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short caretSlopeRise;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short caretSlopeRun;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short caretOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short metricDataFormat;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort NumberOfHMetrics;

	internal static FontTable Create()
	{
		return new OS2Table();
	}

	[SpecialName]
	public override uint GetTableTag()
	{
		return 1751672161u;
	}

	[SpecialName]
	protected override bool IsMandatory()
	{
		return true;
	}

	/// <summary>
	/// length is not consulted. Each read advances the cursor, so the field order must match the
	/// table layout.
	/// </summary>
	internal override void Read(BinaryCursor reader, uint length)
	{
		majorVersion = reader.ReadUInt16();
		minorVersion = reader.ReadUInt16();
		Ascender = reader.ReadInt16Padded();
		Descender = reader.ReadInt16Padded();
		LineGap = reader.ReadInt16Padded();
		AdvanceWidthMax = reader.ReadUInt16Padded();
		minLeftSideBearing = reader.ReadInt16Padded();
		minRightSideBearing = reader.ReadInt16Padded();
		xMaxExtent = reader.ReadInt16Padded();
		caretSlopeRise = reader.ReadInt16();
		caretSlopeRun = reader.ReadInt16();
		caretOffset = reader.ReadInt16();
		// Four reserved values are read and dropped; WriteTable writes zeros in their place.
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		metricDataFormat = reader.ReadInt16();
		NumberOfHMetrics = reader.ReadUInt16();
	}

	internal override uint WriteTable(ValueAccessor writer, out uint? checksum)
	{
		// 36 bytes is eighteen two-byte fields, the same count that Read consumes.
		writer.SetSize(36u);
		writer.Write(majorVersion);
		writer.Write(minorVersion);
		writer.Write2(Ascender);
		writer.Write2(Descender);
		writer.Write2(LineGap);
		writer.Write2(AdvanceWidthMax);
		writer.Write2(minLeftSideBearing);
		writer.Write2(minRightSideBearing);
		writer.Write2(xMaxExtent);
		writer.Write(caretSlopeRise);
		writer.Write(caretSlopeRun);
		writer.Write(caretOffset);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write(metricDataFormat);
		writer.Write(NumberOfHMetrics);
		// No precomputed checksum is supplied.
		checksum = null;
		return writer.GetSize();
	}

	/// <summary>
	/// Nothing here depends on glyph ids, so a subset is a clone with every value unchanged.
	/// </summary>
	internal override FontTable CreateSubset(ICollection<ushort> glyphIds)
	{
		return Clone();
	}

	/// <summary>
	/// Adds no glyph ids.
	/// </summary>
	internal override void MarkGlyphs(FontTable font, ICollection<ushort> glyphIds)
	{
	}
}
