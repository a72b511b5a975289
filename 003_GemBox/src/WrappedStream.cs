/*
 * LZW channel over StreamChannel. Skip creates the encoder over the source, so it must run before
 * WriteBlock, which may apply the horizontal predictor in place before encoding into the stream.
 */
using System;
using System.IO;

internal sealed class WrappedStream : StreamChannel
{
	private LzwEncoder encoder;

	public WrappedStream(Stream stream, MemoryAllocator allocator, int position, int length, CompressionMode2 mode)
		: base(stream, allocator, position, length, mode)
	{
	}

	public override Codec CreateCodec()
	{
		return Codec.Lzw;
	}

	public override void Skip(int count)
	{
		encoder = new LzwEncoder(GetSource());
	}

	public override void WriteBlock(Span<byte> buffer, int count)
	{
		if (GetColorSpace() == CompressionMode2.Horizontal)
		{
			HorizontalPredictor.Apply(buffer, GetStride(), GetHeight());
		}
		encoder.Encode(buffer, GetStream());
	}

	protected override void OnDispose(bool disposing)
	{
		encoder?.Dispose();
	}
}
