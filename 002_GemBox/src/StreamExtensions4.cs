/*
 * Adds Stream helpers that write or read a sub-range of a span, and skip forward by seeking when
 * possible or by reading and discarding bytes otherwise.
 */
using System;
using System.Buffers;
using System.IO;

internal static class StreamExtensions4
{
	public static void WriteExactly(this Stream stream, Span<byte> buffer, int offset, int count)
	{
		stream.Write(buffer.Slice(offset, count));
	}

	public static int ReadSlice(this Stream stream, Span<byte> buffer, int offset, int count)
	{
		return stream.Read(buffer.Slice(offset, count));
	}

	public static void SkipBytes(this Stream stream, int count)
	{
		if (count < 1)
			return;

		if (stream.CanSeek)
		{
			stream.Seek(count, SeekOrigin.Current);
			return;
		}

		// The pool may hand back a larger array, but each read asks for at most the remaining
		// count.
		byte[] buffer = ArrayPool<byte>.Shared.Rent(count);
		try
		{
			while (count > 0)
			{
				int read = stream.Read(buffer, 0, count);
				// If the stream ends early the skip stops without an error.
				if (read == 0)
					return;
				count -= read;
			}
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(buffer, false);
		}
	}
}
