/*
 * Reads from a stream into a span through a rented pooled array. It rents at least buffer.Length
 * bytes, reads up to that many, copies the bytes read into the span, and returns the array to the
 * pool even when the read throws.
 */
using System;
using System.Buffers;
using System.IO;

internal static class StreamExtensions4
{
	public static int ReadInto(this Stream stream, Span<byte> buffer)
	{
		byte[] array = ArrayPool<byte>.Shared.Rent(buffer.Length);
		try
		{
			int read = stream.Read(array, 0, buffer.Length);
			// The unsigned comparison rejects both negative counts and counts above the requested
			// length with an IOException before anything is copied.
			if ((uint)read > (uint)buffer.Length)
			{
				throw new IOException(StringTable.GetLabel(-535605414));
			}
			new Span<byte>(array, 0, read).CopyTo(buffer);
			return read;
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(array, false);
		}
	}
}
