/*
 * Stream buffer over a read-only, zero-length MemoryStream; CreateNew returns another such empty
 * buffer.
 */
using System;

internal sealed class EmptyStreamBuffer : StreamBufferBase
{
	public EmptyStreamBuffer()
	{
		__n60ec4ccf506225d44902e7e3(new System.IO.MemoryStream(Array.Empty<byte>(), false));
	}

	protected override StreamBufferBase CreateNew()
	{
		return new EmptyStreamBuffer();
	}
}
