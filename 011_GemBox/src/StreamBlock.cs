/*
 * Writes a stored block by copying a byte range of a content stream into a target slot, taking
 * tag, offset, length and checksum from its StreamSource2; single-value writes and sub-stream
 * collection throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal class StreamBlock : BinaryRecord
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly StreamSource2 source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly Stream dataStream;

	/// <summary>
	/// Initializes a new instance of the <see cref="StreamBlock"/> class.
	/// </summary>
	/// <param name="detectorData">The <see cref="StreamSource2"/>.</param>
	/// <param name="contentStream">The <see cref="Stream"/>.</param>
	public StreamBlock(StreamSource2 detectorData, Stream contentStream)
		: base()
	{
		source = detectorData;
		dataStream = contentStream;
	}

	public sealed override uint GetTag()
	{
		return source.Tag;
	}

	internal sealed override void WriteValue(StreamValueAccessor accessor, uint value)
	{
		throw new NotSupportedException();
	}

	internal override uint WriteData(SlotAccessor target, out uint? checksum)
	{
		// Rounds the length up to a multiple of four, e.g. 13 gives (13 + 3) & ~3 = 16; the slot
		// size and copied byte count use this padded size, while the return value stays the
		// unpadded length.
		var size = (SizeCalculator.ToInt32(source.Length) + 3) & ~3; // Required for 4-byte alignment.

		target.SetUpper((uint)size);
		checksum = new uint?(source.Checksum);

		dataStream.Position = (long)source.Offset;
		target.CopyFromStream(dataStream, size);

		return source.Length;
	}

	internal sealed override void CollectSubStreams(BinaryRecord old, ICollection<ushort> ids)
	{
		throw new NotSupportedException();
	}
}
