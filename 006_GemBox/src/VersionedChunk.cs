/*
 * Table record that stores its contents as a ValueReader. WriteContents picks ChunkData.Read when
 * the length is at most MaxVersion, passing isUnicode true for two tag values; otherwise it uses
 * dkt.aqns. ReadContents delegates to that reader, so WriteContents must run first. Subset returns
 * a shallow clone and CollectGlyphs adds nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class VersionedChunk : BinaryRecord3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ValueReader valueReader;

	protected VersionedChunk()
	{
	}

	protected virtual uint MaxVersion()
	{
		return 9452u;
	}

	[SpecialName]
	internal sealed override uint GetUnknownOffset()
	{
		return MaxVersion();
	}

	internal sealed override void WriteContents(RecordReader reader, uint length)
	{
		VersionedChunk chunk = this;
		ValueReader value = ((length <= MaxVersion()) ? ChunkData.Read(reader, length, TagValue() == 1751474532u || TagValue() == 1651008868u) : dkt.aqns(GetRecord().cver(), TagValue()));
		chunk.valueReader = value;
	}

	internal sealed override uint ReadContents(OffsetWriter2 writer, out uint? row)
	{
		return valueReader.TryReadValue(writer, out row);
	}

	internal sealed override BinaryRecord3 Subset(ICollection<ushort> glyphs)
	{
		return CloneShallow();
	}

	internal sealed override void CollectGlyphs(BinaryRecord3 source, ICollection<ushort> glyphs)
	{
	}
}
