/*
 * Extension helpers for System.IO.Stream that read the remaining or entire contents into arrays or
 * ArraySegment<byte>, copy bounded byte counts, wrap streams to make them seekable or
 * memory-backed, and search a stream for a Regex match. Reads funnel through ReadBlock, which
 * loops over Stream.Read until a minimum count is met. The Regex search maps each byte to one char
 * and scans in fixed-size windows, keeping an overlap from the previous window so a match crossing
 * a window edge is still found. Copies borrow buffers from a per-thread pool, and StreamScope
 * restores a saved position when disposed.
 */
using System;
using System.IO;

using System.Diagnostics;
using System.Buffers;
using System.Text.RegularExpressions;

internal static class StreamHelper
{
	/// <summary>
	/// ThreadStatic gives each thread its own pool, created lazily by GetSharedBufferPool, so no
	/// locking is needed; a field initializer would run only for the first thread.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[ThreadStatic]
	private static BufferPool<byte> sharedBufferPool;

	/// <summary>
	/// Keeps calling Read, each time asking for the space left in count, until at least
	/// minimumCount bytes are in, so the total may exceed minimumCount up to count. A zero read
	/// means end of stream: it throws when throwOnEnd is set, otherwise it returns the short total.
	/// </summary>
	public static int ReadBlock(this Stream stream, byte[] buffer, int offset, int count, int minimumCount, bool throwOnEnd)
	{
		int totalRead = 0;
		while (totalRead < minimumCount)
		{
			int read = stream.Read(buffer, offset + totalRead, count - totalRead);
			if (read == 0)
			{
				if (throwOnEnd)
				{
					throw new EndOfStreamException();
				}
				return totalRead;
			}
			totalRead += read;
		}
		return totalRead;
	}

	public static ArraySegment<byte> ReadRemainingSegment(this Stream stream, ArrayPool<byte> pool, bool keepPooled, int initialSize)
	{
		// A kept pooled buffer must later go back to a known pool, so a pool is required.
		if (keepPooled && pool == null)
		{
			throw new InvalidOperationException();
		}
		if (stream.CanSeek)
		{
			// Convert.ToInt32 throws OverflowException when more than int.MaxValue bytes remain.
			// Rent may return a longer array, so the segment length is the count read, not the
			// array length.
			int length = Convert.ToInt32(stream.Length - stream.Position);
			byte[] array = ((!keepPooled) ? new byte[length] : pool.Rent(length));
			return new ArraySegment<byte>(array, 0, stream.ReadBlock(array, 0, length, length, true));
		}
		if (pool == null)
		{
			pool = ArrayPool<byte>.Shared;
		}
		// For a non-seekable stream, fills a rented buffer and doubles it whenever a read fills
		// the requested count exactly. With initialSize 4: a full read of 4 gives capacity 8 and
		// count 4; another full read gives filled 8, capacity 16 and count 8; a read of 3 stops
		// the loop with length 8+3=11.
		int capacity = initialSize;
		int filled = 0;
		int count = capacity;
		byte[] buffer = pool.Rent(capacity);
		int read;
		while ((read = stream.ReadBlock(buffer, filled, count, count, false)) == count)
		{
			filled = capacity;
			capacity *= 2;
			byte[] larger = pool.Rent(capacity);
			Buffer.BlockCopy(buffer, 0, larger, 0, filled);
			pool.Return(buffer, false);
			buffer = larger;
			// The next read targets the new half; after doubling, capacity minus filled equals
			// filled.
			count = filled;
		}
		count = filled + read;
		if (keepPooled)
		{
			return new ArraySegment<byte>(buffer, 0, count);
		}
		// The copy is sized to capacity, not count, and the rented buffer goes back to the pool
		// uncleared.
		byte[] result = new byte[capacity];
		Buffer.BlockCopy(buffer, 0, result, 0, count);
		pool.Return(buffer, false);
		return new ArraySegment<byte>(result, 0, count);
	}

	/// <summary>
	/// A MemoryStream returns its whole content regardless of Position. A seekable stream is
	/// rewound to 0 and read in full, leaving Position moved. Any other stream copies only the
	/// bytes from its current position.
	/// </summary>
	public static byte[] ReadAllBytes(this Stream stream)
	{
		MemoryStream memoryStream = stream as MemoryStream;
		if (memoryStream != null)
		{
			return memoryStream.ToArray();
		}
		if (stream.CanSeek)
		{
			byte[] array = new byte[stream.Length];
			if (stream.Position != 0L)
			{
				stream.Position = 0L;
			}
			StreamExtensions2.ReadFully(stream, array);
			return array;
		}
		using (memoryStream = new MemoryStream())
		{
			StreamCopier.CopyStream(stream, memoryStream);
			return memoryStream.ToArray();
		}
	}

	/// <summary>
	/// Unwraps MemoryStream and StreamWrapper to avoid a copy where possible; the wrapper case
	/// recurses into the base stream, peeling one level per call.
	/// </summary>
	public static ArraySegment<byte> ReadAllSegment(this Stream stream)
	{
		MemoryStream memoryStream = stream as MemoryStream;
		if (memoryStream != null)
		{
			return MemoryStreamBuffers.GetSegment(memoryStream);
		}
		StreamWrapper wrapper = stream as StreamWrapper;
		if (wrapper != null)
		{
			return wrapper.GetBaseStream().ReadAllSegment();
		}
		return new ArraySegment<byte>(stream.ReadAllBytes());
	}

	/// <summary>
	/// The using block disposes the stream even when reading throws.
	/// </summary>
	public static byte[] ReadAllBytesAndClose(this Stream stream)
	{
		using (stream)
		{
			return stream.ReadAllBytes();
		}
	}

	/// <summary>
	/// Returns the MemoryStream's own buffer without copying when it holds exactly the stream's
	/// bytes, so writes to the result change the stream. GetBuffer throws
	/// UnauthorizedAccessException when the buffer is not exposable, and that case falls back to a
	/// copy.
	/// </summary>
	public static byte[] GetBufferOrArray(this Stream stream)
	{
		MemoryStream memoryStream = stream as MemoryStream;
		if (memoryStream == null)
		{
			return stream.ReadAllBytes();
		}
		try
		{
			byte[] buffer = memoryStream.GetBuffer();
			return (buffer.Length != memoryStream.Length) ? memoryStream.ToArray() : buffer;
		}
		catch (UnauthorizedAccessException)
		{
			return memoryStream.ToArray();
		}
	}

	/// <summary>
	/// The search starts at the current Position and leaves the stream moved. A RightToLeft regex
	/// scans toward the start. matchPosition is the absolute position of the match start, or -1
	/// when nothing matched within maxDistance.
	/// </summary>
	public static Match FindRegexMatch(this Stream stream, Regex regex, int overlap, long maxDistance, int windowSize, out long matchPosition)
	{
		long position = stream.Position;
		char[] window = new char[windowSize];
		Match match;
		if (regex.RightToLeft)
		{
			match = stream.FindBackward(regex, overlap, maxDistance, window, out var backwardOffset);
			matchPosition = ((!match.Success) ? (-1) : (position - backwardOffset));
		}
		else
		{
			match = stream.FindForward(regex, overlap, maxDistance, window, out var forwardOffset);
			matchPosition = ((!match.Success) ? (-1) : (position + forwardOffset));
		}
		return match;
	}

	/// <summary>
	/// offset is the distance from the start position to window[0]. After a full window with no
	/// match, the last overlap-1 chars move to the front (BlockCopy counts bytes, hence the factor
	/// 2) and offset backs up by that many. With a window of 10 and overlap 4, the first window
	/// covers offsets 0-9 and the second starts at 7 and reads 7 new bytes. The loop stops on a
	/// match, on a short window at end of stream, or once offset reaches maxDistance.
	/// </summary>
	private static Match FindForward(this Stream stream, Regex regex, int overlap, long maxDistance, char[] window, out long offset)
	{
		Match match = Match.Empty;
		offset = 0L;
		do
		{
			int count = 0;
			if (offset > 0)
			{
				// overlap must be between 1 and the window length, because BlockCopy rejects a
				// negative count or a range outside the array.
				count = overlap - 1;
				Buffer.BlockCopy(window, (window.Length - count) * 2, window, 0, count * 2);
				offset -= count;
			}
			while (count < window.Length)
			{
				int value = stream.ReadByte();
				if (value < 0)
				{
					break;
				}
				window[count++] = (char)value;
			}
			match = regex.Match(new string(window, 0, count));
			if (match.Success)
			{
				offset += match.Index;
				break;
			}
			if (count < window.Length)
			{
				break;
			}
			offset += window.Length;
		}
		while (offset < maxDistance);
		return match;
	}

	/// <summary>
	/// Walks toward the stream start. Each pass seeks back, reads bytes forward into the window,
	/// then seeks back past them for the next pass. The first overlap-1 chars of a window move to
	/// its end, and new bytes fill the front. With Position 100 and a window of 10, the first pass
	/// reads bytes 90-99, and a match at index 3 gives offset 10-3=7, so FindRegexMatch reports 93.
	/// </summary>
	private static Match FindBackward(this Stream stream, Regex regex, int overlap, long maxDistance, char[] window, out long offset)
	{
		Match match = Match.Empty;
		long available = stream.Position - stream.Seek(-Math.Min(stream.Position, window.Length), SeekOrigin.Current);
		offset = 0L;
		int kept;
		int end;
		do
		{
			kept = 0;
			if (offset > 0)
			{
				kept = overlap - 1;
				int freeChars = window.Length - kept;
				int freeBytes = freeChars * 2;
				Buffer.BlockCopy(window, 0, window, freeBytes, kept * 2);
				offset -= kept;
				// After a read, Position minus available is where those bytes began. Seeking back
				// by available plus freeChars lands freeChars before that point, and available
				// becomes how far the seek really went, which is smaller near position 0.
				available = stream.Position - available - stream.Seek(-Math.Min(stream.Position, available + freeChars), SeekOrigin.Current);
			}
			end = window.Length - kept;
			int start = end - (int)available;
			for (int i = start; i < end; i++)
			{
				int value = stream.ReadByte();
				window[i] = (char)value;
			}
			match = regex.Match(new string(window, start, window.Length - start));
			if (match.Success)
			{
				offset += window.Length - (start + match.Index);
				break;
			}
			// A start above 0 means the stream start was reached, so no earlier bytes remain.
			if (start > 0)
			{
				break;
			}
			offset += window.Length;
		}
		while (offset < maxDistance);
		return match;
	}

	internal static BufferPool<byte> GetSharedBufferPool()
	{
		if (sharedBufferPool == null)
		{
			sharedBufferPool = new BufferPool<byte>(81920);
		}
		return sharedBufferPool;
	}

	/// <summary>
	/// Caps the copy buffer at the bytes left in a seekable stream: 500 remaining gives 500 rather
	/// than 81920, and at or past the end it gives 1 rather than 0. Non-seekable streams get 81920.
	/// </summary>
	internal static int GetCopyBufferSize(this Stream stream)
	{
		int size = 81920;
		if (stream.CanSeek)
		{
			long length = stream.Length;
			long position = stream.Position;
			if (length <= position)
			{
				size = 1;
			}
			else
			{
				long remaining = length - position;
				if (remaining > 0)
				{
					size = (int)Math.Min(size, remaining);
				}
			}
		}
		return size;
	}

	/// <summary>
	/// Copies at most count bytes and returns true only when the source ended before count bytes
	/// were copied. Each read is capped by the remaining count and by the rented length, which may
	/// exceed the request. With count 100 and a 60-byte source, 60 bytes are copied, count drops to
	/// 40, the next read returns 0, and the result is true.
	/// </summary>
	public static bool CopyUpTo(this Stream source, Stream destination, int count)
	{
		byte[] array = GetSharedBufferPool().Rent(Math.Min(count, source.GetCopyBufferSize()));
		int read;
		while ((read = source.Read(array, 0, Math.Min(count, array.Length))) != 0 && count > 0)
		{
			destination.Write(array, 0, read);
			count -= read;
		}
		GetSharedBufferPool().Return(array);
		return count > 0 && read == 0;
	}

	/// <summary>
	/// Reuses a MemoryStream only when its writability matches; any other stream is copied from its
	/// current position.
	/// </summary>
	public static MemoryStream AsMemoryStream(this Stream stream, bool writable)
	{
		MemoryStream memoryStream = stream as MemoryStream;
		if (memoryStream == null || memoryStream.CanWrite != writable)
		{
			return stream.ToMemoryStream(writable);
		}
		return memoryStream;
	}

	/// <summary>
	/// The read-only case copies the bytes again into a non-writable MemoryStream; both results
	/// start at Position 0.
	/// </summary>
	public static MemoryStream ToMemoryStream(this Stream stream, bool writable)
	{
		MemoryStream memoryStream = new MemoryStream();
		stream.CopyTo(memoryStream);
		memoryStream.Position = 0L;
		if (!writable)
		{
			memoryStream = new MemoryStream(memoryStream.ToArray(), writable: false);
		}
		return memoryStream;
	}

	/// <summary>
	/// Chooses a wrapper by capability; a stream that can neither read nor write is treated as
	/// disposed.
	/// </summary>
	public static Stream AsSeekable(this Stream stream)
	{
		if (stream.CanSeek)
		{
			return stream;
		}
		if (stream.CanRead && !stream.CanWrite)
		{
			return new CachingReadStream(stream);
		}
		if (!stream.CanRead && stream.CanWrite)
		{
			return new CachingStream(stream);
		}
		if (stream.CanRead && stream.CanWrite)
		{
			return new MemoryBufferedStream(stream);
		}
		throw new ObjectDisposedException(StringResources.GetString(1104342625));
	}

	public static bool TryGetMemoryBuffer(this Stream stream, out ArraySegment<byte> buffer)
	{
		MemoryStream memoryStream = stream as MemoryStream;
		if (memoryStream != null)
		{
			return memoryStream.TryGetBuffer(out buffer);
		}
		buffer = default(ArraySegment<byte>);
		return false;
	}

	/// <summary>
	/// A null or non-writable stream is replaced by a new MemoryStream and the argument is left
	/// untouched. A seekable stream is truncated to empty, and a non-seekable writable stream is
	/// returned as is.
	/// </summary>
	public static Stream ClearOrCreate(this Stream stream)
	{
		if (stream == null || !stream.CanWrite)
		{
			return new MemoryStream();
		}
		if (stream.CanSeek && stream.Length != 0L)
		{
			stream.Position = 0L;
			stream.SetLength(0L);
		}
		return stream;
	}

	/// <summary>
	/// Meant for a using block: disposing the returned scope restores the position saved here.
	/// Setting Position requires a seekable stream.
	/// </summary>
	public static StreamScope SeekTemporarily(this Stream stream, long position)
	{
		long originalPosition = stream.Position;
		stream.Position = position;
		return new StreamScope(stream, originalPosition);
	}

	internal readonly struct StreamScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Stream stream;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly long position;

		internal StreamScope(Stream stream, long position)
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
