using System;
using System.Buffers;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;


internal abstract class StreamChannel : PixelBuffer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Stream stream;

	public abstract Codec CreateCodec();

	public abstract void Skip(int count);

	public abstract void ReadInto(Span<byte> buffer, int count);

	protected StreamChannel(Stream stream, MemoryAllocator allocator, int width, int height, CompressionMode2 mode = CompressionMode2.None) : base(allocator, width, height, mode)
	{
		this.stream = stream;
	}

	public Stream GetStream()
	{
		return stream;
	}
}
