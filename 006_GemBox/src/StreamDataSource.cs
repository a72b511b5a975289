/*
 * Adapts a byte-producing delegate to PreviewGenerator: ReadBytes just calls the delegate and
 * BufferSize returns the constructor value. A null encoder throws ArgumentNullException before the
 * sub-filter is set.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class StreamDataSource : PreviewGenerator
{
	private readonly Func<Stream, byte[]> encode;
	private readonly int bufferSize;

	public StreamDataSource(Func<Stream, byte[]> encoder, SignatureSubFilter format, int bufferSize)
	{
		this.encode = encoder ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864715278));
		SetSubFilter(format);
		this.bufferSize = bufferSize;
	}

	[SpecialName]
	public override int BufferSize()
	{
		return this.bufferSize;
	}

	public override byte[] ReadBytes(Stream pictureStream)
	{
		return this.encode(pictureStream);
	}
}
