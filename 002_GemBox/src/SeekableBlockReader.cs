/*
 * Base class for readers that read a block at an absolute offset. The public ReadBlock seeks the
 * pooled stream to the offset, hands the byte count and skip to the subclass's abstract ReadBlock,
 * and then reports a decoder error if the stream position ended past offset plus length.
 */
using System;
using System.IO;

internal abstract class SeekableBlockReader : StreamBase
{
	protected abstract void ReadBlock(PooledReadStream stream, int count, int skip, Span<byte> bytes);

	protected SeekableBlockReader(MemoryPoolBase pool, int in_width, int in_bits, DecodeBuffer write_mode = DecodeBuffer.None) : base(pool, in_width, in_bits, write_mode)
	{
	}

	public void ReadBlock(PooledReadStream stream, ulong offset, ulong length, int skip, Span<byte> needle)
	{
		stream.Seek((long) offset, SeekOrigin.Begin);
		this.ReadBlock(stream, (int) length, skip, needle);
		// consistency check
		if ((long) (offset + length) < stream.Position)
		{
			DecoderErrors.ReportError(ResourceStrings.ResolveString(1898403102));
		}
	}
}
