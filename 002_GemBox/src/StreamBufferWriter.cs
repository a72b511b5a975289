/*
 * A buffered stream with no compression: its cursor reports None. Skipping bytes and enable
 * changes do nothing, and each buffer goes straight to the underlying stream.
 */
using System;
using System.IO;

internal sealed class StreamBufferWriter : BufferedStreamBase
{
	public StreamBufferWriter(Stream stream, MemoryPoolBase pool, int length, int capacity) : base(stream, pool, length, capacity, DecodeBuffer.None)
	{
	}

	public override CompressionType2 GetCursor() => CompressionType2.None;

	public override void SkipBytes(int count)
	{
	}

	public override void WriteBuffer(Span<byte> buffer, int count)
		=> GetBaseStream().Write(buffer);

	protected override void OnEnabledChanged(bool enabled)
	{
	}
}
