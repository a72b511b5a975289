using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

/// <summary>
/// Stream helpers for the e-mail reader and writer. The shared pool is per thread, so a buffer
/// rented from it must be returned on the same thread.
/// </summary>
static class StreamExtensions2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never), ThreadStatic()]
	static BufferPool<byte> byteArrayPool;

	/// <summary>
	/// Reads a number of bytes from the current stream and advances the position within the stream by the number of bytes read.
	/// </summary>
	public static int ReadExactly(this Stream stream, byte[] buffer, int offset, int count, int minCount, bool throwOnEnd)
	{
		int totalRead = 0;
		// Loops until at least minCount bytes arrive, because one Read may return fewer bytes than
		// asked for. Each later read asks only for the space still left in count.
		while (totalRead < minCount)
		{
			int read = stream.Read(buffer, offset + totalRead, count - totalRead);
			if (read == 0)
			{
				if (throwOnEnd)
					throw new EndOfStreamException();

				// At end of stream without throwOnEnd, the caller gets the partial count, which
				// may be below minCount.
				return totalRead;
			}
			totalRead += read;
		}
		return totalRead;
	}

	/// <summary>
	/// Copies all bytes from the current stream to an <see cref="ArraySegment{T}"/> and advances the position within the stream until the end of the stream is reached.
	/// </summary>
	public static ArraySegment<byte> ReadToPooledSegment(this Stream stream, ArrayPool<byte> pool, bool returnPooled, int initialSize)
	{
		if (returnPooled && pool == null)
			throw new InvalidOperationException();

		if (stream.CanSeek)
		{
			// On a seekable stream the exact remaining length is known, so a single read fills the
			// array. More than int.MaxValue remaining bytes makes Convert throw OverflowException.
			int length = Convert.ToInt32(stream.Length - stream.Position);
			var array = returnPooled ? pool.Rent(length) : new byte[length];
			return new ArraySegment<byte>(array, 0, stream.ReadExactly(array, 0, length, length, true));
		}

		pool ??= ArrayPool<byte>.Shared;

		// Growth example: with initialSize 4096, the first read fills 0..4096. The buffer then
		// doubles to 8192 and the next read asks for the 4096 bytes after filled. Each round,
		// toRead equals the part already filled, so every read exactly fills the new buffer.
		int size = initialSize;
		int filled = 0;
		int toRead = size;

		byte[] buffer = pool.Rent(size);
		int lastRead;
		byte[] larger;
		// A read shorter than toRead means end of stream, and lastRead holds the bytes from that
		// final partial read.
		while ((lastRead = stream.ReadExactly(buffer, filled, toRead, toRead, false)) == toRead)
		{
			filled = size;
			size *= 2;
			larger = pool.Rent(size);
			Buffer.BlockCopy(buffer, 0, larger, 0, filled);
			pool.Return(buffer);
			toRead = filled;
			buffer = larger;
		}

		toRead = filled + lastRead;
		if (returnPooled)
			return new ArraySegment<byte>(buffer, 0, toRead);

		// This copy's length is the last doubled size, not toRead. The segment count, not the
		// array length, tells how much data there is.
		byte[] copy = new byte[size];
		Buffer.BlockCopy(buffer, 0, copy, 0, toRead);
		pool.Return(buffer);
		return new ArraySegment<byte>(copy, 0, toRead);
	}

	/// <summary>
	/// Copies all bytes of the current stream to a new byte array.
	/// </summary>
	public static byte[] ToByteArray(this Stream stream)
	{
		if (stream is MemoryStream memoryStream)
			return memoryStream.ToArray();

		if (stream.CanSeek)
		{
			byte[] bytes = new byte[stream.Length];
			// The whole stream is read from the start, whatever the current position.
			if (stream.Position != 0)
				stream.Position = 0;

			StreamExtensions3.ReadFully(stream, bytes);
			return bytes;
		}

		using (var copy = new MemoryStream())
		{
			stream.CopyTo(copy);
			return copy.ToArray();
		}
	}

	/// <summary>
	/// Gets all bytes of the current stream as an <see cref="ArraySegment{T}"/>.
	/// </summary>
	public static ArraySegment<byte> ToArraySegment(this Stream stream)
	{
		if (stream is MemoryStream memoryStream)
			return StreamExtensions5.GetArraySegment(memoryStream);

		// Unwraps the wrapper so that its inner stream's buffer can be exposed without copying.
		if (stream is DelegatingStream wrapper)
			return ToArraySegment(wrapper.GetInnerStream());

		return new ArraySegment<byte>(stream.ToByteArray());
	}

	/// <summary>
	/// Copies all bytes of the current stream to a byte array and disposes the stream.
	/// </summary>
	public static byte[] ConsumeToByteArray(this Stream stream)
	{
		using (stream)
			return stream.ToByteArray();
	}

	/// <summary>
	/// Copies all bytes of the current stream to a byte array, or returns the underlying buffer of a memory stream if that buffer holds exactly the stream's bytes.
	/// </summary>
	public static byte[] GetBufferOrCopy(this Stream stream)
	{
		if (stream is MemoryStream memoryStream)
		{
			byte[] buffer, result;
			try
			{
				buffer = memoryStream.GetBuffer();
				// GetBuffer may be larger than Length because of spare capacity. It is returned
				// directly only when the sizes match. Otherwise the stream is copied.
				result = buffer.Length == memoryStream.Length ? buffer : memoryStream.ToArray();
			}
			catch (UnauthorizedAccessException)
			{
				result = memoryStream.ToArray();
			}

			return result;
		}

		return stream.ToByteArray();
	}

	/// <summary>
	/// Searches an input from current stream for the specified regular expression starting from its position and advances the stream position.
	/// </summary>
	public static Match FindMatch(this Stream stream, Regex regex, int maxMatchLength, long maxDistance, int bufferSize, out long matchPosition)
	{
		// matchPosition is an absolute stream position, or -1 when nothing matches. Each byte
		// becomes one char, so the offsets count bytes.
		long start = stream.Position;
		char[] buffer = new char[bufferSize];
		Match match;

		if (regex.RightToLeft)
		{
			match = SearchRightToLeftForPattern(stream, regex, maxMatchLength, maxDistance, buffer, out long backwardOffset);
			matchPosition = match.Success ? start - backwardOffset : -1;
		}
		else
		{
			match = stream.SearchLeftToRightForPattern(regex, maxMatchLength, maxDistance, buffer, out long forwardOffset);
			matchPosition = match.Success ? start + forwardOffset : -1;
		}

		return match;
	}

	static Match SearchLeftToRightForPattern(this Stream stream, Regex regex, int maxMatchLength, long maxDistance, char[] buffer, out long offset)
	{
		Match match = Match.Empty;

		offset = 0;
		do
		{
			int count = 0;
			// Carries the last maxMatchLength - 1 chars into the next window, so a match that
			// spans two windows is still found. The offset is moved back by the same amount.
			// BlockCopy counts bytes, hence the shifts by 1 for two-byte chars.
			if (offset > 0)
			{
				count = maxMatchLength - 1;
				Buffer.BlockCopy(buffer, (buffer.Length - count) << 1, buffer, 0, count << 1);
				offset -= count;
			}

			while (count < buffer.Length)
			{
				int value = stream.ReadByte();
				if (value < 0)
					break;

				buffer[count++] = (char)value;
			}

			string input = new string(buffer, 0, count);
			match = regex.Match(input);
			if (match.Success)
			{
				offset += match.Index;
				break;
			}
			else if (count < buffer.Length)
				break;

			offset += buffer.Length;
		}
		while (offset < maxDistance);

		return match;
	}

	static Match SearchRightToLeftForPattern(this Stream stream, Regex regex, int maxMatchLength, long maxDistance, char[] buffer, out long offset)
	{
		int kept, index;
		Match match = Match.Empty;
		// Steps back by at most one window. "available" is how far it actually moved, which is
		// less near the start of the stream.
		long available = stream.Position - stream.Seek(-Math.Min(stream.Position, buffer.Length), SeekOrigin.Current);

		offset = 0;
		do
		{
			kept = 0;
			if (offset > 0)
			{
				kept = maxMatchLength - 1;
				int freeChars = buffer.Length - kept;
				int freeBytes = freeChars << 1;
				// Moves the kept leading chars to the tail, so the earlier bytes read next can be
				// placed in front of them.
				Buffer.BlockCopy(buffer, 0, buffer, freeBytes, kept << 1);
				offset -= kept;
				available = stream.Position - available - stream.Seek(-Math.Min(stream.Position, available + freeChars), SeekOrigin.Current);
			}

			int end = buffer.Length - kept;
			int start = end - (int)available;
			for (index = start; index < end; index++)
			{
				int value = stream.ReadByte();
				buffer[index] = (char)value;
			}

			match = regex.Match(new string(buffer, start, buffer.Length - start));
			if (match.Success)
			{
				// The offset is counted backwards from the starting position to the match.
				offset += buffer.Length - (start + match.Index);
				break;
			}
			else if (start > 0)
				break;

			offset += buffer.Length;
		}
		while (offset < maxDistance);

		return match;
	}

	internal static BufferPool<byte> GetSharedBuffer()
	{
		// The pool is created lazily once per thread, because the field is ThreadStatic.
		byteArrayPool ??= new BufferPool<byte>(80 * 1024);
		return byteArrayPool;
	}

	internal static int GetSafeBufferSize(this Stream stream)
	{
		int size = 80 * 1024;
		if (stream.CanSeek)
		{
			long length = stream.Length;
			long position = stream.Position;
			// At or past the end, 1 is returned rather than 0, so a rent of this size is never
			// empty.
			if (length <= position)
				size = 1;
			else
			{
				long remaining = length - position;
				if (remaining > 0)
					size = (int)Math.Min(size, remaining);
			}
		}

		return size;
	}

	/// <summary>
	/// Copies a range of bytes from the current stream to a specific stream and advances the position within the source stream by the number of bytes copied.
	/// </summary>
	public static bool CopyBytesTo(this Stream stream, Stream destination, int count)
	{
		var pool = GetSharedBuffer();
		byte[] buffer = pool.Rent(Math.Min(count, stream.GetSafeBufferSize()));
		int read;
		// Each read is capped at the bytes still wanted, so the copy never goes past count.
		while ((read = stream.Read(buffer, 0, Math.Min(count, buffer.Length))) != 0 && count > 0)
		{
			destination.Write(buffer, 0, read);
			count -= read;
		}
		pool.Return(buffer);

		// Returns true only when the source ended before count bytes had been copied.
		return count > 0 && read == 0;
	}

	/// <summary>
	/// Returns the current stream if it is a <see cref="MemoryStream"/> with the requested writability; otherwise copies it to a new <see cref="MemoryStream"/>.
	/// </summary>
	public static MemoryStream AsMemoryStream(this Stream stream, bool writable)
	{
		if (stream is MemoryStream memoryStream && memoryStream.CanWrite == writable)
			return memoryStream;

		return CopyToMemoryStream(stream, writable);
	}

	public static MemoryStream CopyToMemoryStream(this Stream stream, bool writable)
	{
		var memoryStream = new MemoryStream();
		stream.CopyTo(memoryStream);
		memoryStream.Position = 0;

		// The stream is rebuilt over a copy of its bytes, with writability turned off.
		if (!writable)
			memoryStream = new MemoryStream(memoryStream.ToArray(), writable);

		return memoryStream;
	}

	public static Stream AsSeekable(this Stream stream)
	{
		if (stream.CanSeek)
			return stream;

		// The kind of wrapper is chosen by the directions the stream supports. A stream that can
		// do neither is taken to be disposed.
		if (stream.CanRead && !stream.CanWrite)
			return new CachingReadStream(stream);

		if (!stream.CanRead && stream.CanWrite)
			return new BufferedSeekStream(stream);

		if (stream.CanRead && stream.CanWrite)
			return new CachingStream(stream);

		throw new ObjectDisposedException(null);
	}

	public static bool TryGetMemoryBuffer(this Stream stream, out ArraySegment<byte> segment)
	{
		if (stream is MemoryStream memoryStream)
			return memoryStream.TryGetBuffer(out segment);

		segment = default;
		return false;
	}

	public static Stream EnsureEmptyWritable(this Stream stream)
	{
		if (stream == null || !stream.CanWrite)
			return new MemoryStream();

		// Truncates a reusable stream in place, instead of allocating a new one.
		if (stream.CanSeek && stream.Length > 0)
		{
			stream.Position = 0;
			stream.SetLength(0);
		}
		return stream;
	}

	/// <summary>
	/// Use with "using". Disposing the scope restores the position the stream had before the seek.
	/// </summary>
	public static StreamPositionScope SeekScope(this Stream stream, long position)
	{
		long previousPosition = stream.Position;
		stream.Position = position;
		return new StreamPositionScope(stream, previousPosition);
	}

	internal readonly struct StreamPositionScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Stream stream;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly long position;

		internal StreamPositionScope(Stream stream, long position)
		{
			this.stream = stream;
			this.position = position;
		}

		public void Dispose()
		{
			stream.Position = position;
		}
	}
}
