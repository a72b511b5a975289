/*
 * Binary record made of a 32-bit version and signed 16-bit metric fields, read from a stream and
 * written back in the same fixed order. Four 16-bit values between caretOffset and
 * metricDataFormat are read and dropped, then written out as zeros, so their contents are not
 * kept. longMetricCount is the only field visible outside the class.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class MetricRecord : BinaryRecord
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int version;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short ascent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short descent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short lineGap;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short advanceHeightMax;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short minTopSideBearing;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short minBottomSideBearing;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short maxExtent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short caretSlopeRise;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short caretSlopeRun;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short caretOffset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private short metricDataFormat;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort longMetricCount;
	public MetricRecord()
	{
	}
	internal static BinaryRecord Create()
	{
		return new MetricRecord();
	}
	public override uint __n3908a7880dbac16f1a4dca73()
	{
		return 1986553185u;
	}
	protected override bool __nd64b7d58e8dd77208ccad098()
	{
		return true;
	}
	internal override void __n3feeae33f01038b13b820d0b(StreamValueAccessor reader, uint length)
	{
		version = reader.ReadSignedInt();
		ascent = reader.ReadInt16();
		descent = reader.ReadInt16();
		lineGap = reader.ReadInt16();
		advanceHeightMax = reader.ReadInt16();
		minTopSideBearing = reader.ReadInt16();
		minBottomSideBearing = reader.ReadInt16();
		maxExtent = reader.ReadInt16();
		caretSlopeRise = reader.ReadInt16();
		caretSlopeRun = reader.ReadInt16();
		caretOffset = reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		metricDataFormat = reader.ReadInt16();
		longMetricCount = reader.ReadUInt16();
		// A stored version of 65537 is rewritten to 69632 on read, so the write emits 69632 in its
		// place; any other value passes through unchanged.
		if (version == 65537)
		{
			version = 69632;
		}
	}
	internal override uint __n4566adbcecd4dc6d93a4fb75(SlotAccessor writer, out uint? checksum)
	{
		// The fields written below add up to 36 bytes: a 4-byte int, fifteen 2-byte shorts and one
		// 2-byte ushort.
		writer.SetUpper(36u);
		writer.SetIntCopy(version);
		writer.SetShort(ascent);
		writer.SetShort(descent);
		writer.SetShort(lineGap);
		writer.SetShort(advanceHeightMax);
		writer.SetShort(minTopSideBearing);
		writer.SetShort(minBottomSideBearing);
		writer.SetShort(maxExtent);
		writer.SetShort(caretSlopeRise);
		writer.SetShort(caretSlopeRun);
		writer.SetShort(caretOffset);
		writer.SetShort(0);
		writer.SetShort(0);
		writer.SetShort(0);
		writer.SetShort(0);
		writer.SetShort(metricDataFormat);
		writer.SetUShort(longMetricCount);
		// No checksum is supplied; the return value is what GetUpper gives after the writes.
		checksum = null;
		return writer.GetUpper();
	}
	internal override BinaryRecord CreateInstance(ICollection<ushort> glyphs)
	{
		return awrk();
	}
	internal override void CopyFrom(BinaryRecord source, ICollection<ushort> glyphs)
	{
	}
}
