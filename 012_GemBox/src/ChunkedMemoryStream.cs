using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

// Summary:
//     Represents a Stream that holds its contents in potentially discontiguous memory.
internal sealed partial class ChunkedMemoryStream : Stream
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MemoryAllocatorBase __pool;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Chunk __head;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int __length;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int __maxLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool __isDisposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Chunk __scanSegment;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int __scanIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Chunk __currSegment;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int __index;

	// Summary:
	//     Initializes a new instance of the ChunkedMemoryStream class
	//     that uses the specified memory allocator.
	//
	// Parameters:
	//   pool:
	//     The MemoryAllocatorBase memory allocator to use.
	//
	// Exceptions:
	//   T:System.ArgumentNullException:
	//     If pool is null.
	public ChunkedMemoryStream(MemoryAllocatorBase pool)
	{
		// Reads the allocator's maximum buffer length once; the value is kept for the life of the
		// stream.
		Guard.NotNull(pool, nameof(pool));

		__maxLength = pool.__GetMaxBufferLength();
		__pool = pool;
	}

	public override bool CanRead => !__isDisposed;

	public override bool CanSeek => !__isDisposed;

	public override bool CanWrite => !__isDisposed;

	public override long Length
	{
		get
		{
			__ThrowIfDisposed();

			// Every chunk but the last counts its full length, and the last counts only
			// __scanIndex. For example, two chunks of 131072 bytes with __scanIndex 100 give
			// 131172. The chain is walked on every call.
			var length = 0;

			for (var segment = __head; segment != null; segment = segment.GetNext())
			{
				if (segment.GetNext() != null)
				{
					length += segment.GetLength();
				}
				else
				{
					length += __scanIndex;
				}
			}
			return length;
		}
	}

	// Summary:
	//     Gets or sets the current position in the stream.
	//
	// Returns:
	//     An System.Int64 value containing the current position in the stream.
	public override long Position
	{
		get
		{
			__ThrowIfDisposed();

			// No current chunk means nothing has been positioned yet, so the position is 0.
			if (__currSegment == null)
			{
				return 0;
			}

			var position = 0;

			// Sums the full lengths of all chunks before the current one, then adds the offset
			// inside it.
			for (var segment = __head; segment != __currSegment; segment = segment.GetNext())
			{
				position += segment.GetLength();
			}
			position += __index;

			return position;
		}
		set
		{
			__ThrowIfDisposed();

			if (value < 0)
			{
				__ThrowArgumentOutOfRangeException(nameof(value));
			}

			// Saved so that an unreachable target leaves the position unchanged.
			var prevSegment = __currSegment;
			var prevIndex = __index;
			__currSegment = null;
			__index = 0;

			// The cast keeps only the low 32 bits, so values above int.MaxValue wrap.
			var index = (int) value;

			for (var segment = __head; segment != null; segment = segment.GetNext())
			{
				// An index equal to a chunk's length is accepted only in the last chunk. A chunk
				// boundary therefore maps to offset 0 of the next chunk, while the end of the
				// chain stays reachable.
				if (index < segment.GetLength() || index == segment.GetLength() && segment.GetNext() == null)
				{
					__currSegment = segment;
					__index = index;

					break;
				}
				index -= segment.GetLength();
			}

			// A target past the last chunk, or a stream with no chunks, restores the old position
			// without throwing.
			if (__currSegment == null)
			{
				__currSegment = prevSegment;
				__index = prevIndex;
			}
		}
	}

	// Summary:
	//     Sets the position within the current stream.
	//
	// Parameters:
	//   offset:
	//     A byte offset relative to the origin parameter.
	//
	//   loc:
	//     A value of type System.IO.SeekOrigin indicating the reference point used
	//     to obtain the new position.
	//
	// Returns:
	//     The new position within the current stream.
	//
	// Exceptions:
	//   T:System.ArgumentException:
	//     If loc is an invalid System.IO.SeekOrigin value.
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override long Seek(long offset, SeekOrigin loc)
	{
		__ThrowIfDisposed();

		switch (loc)
		{
			case SeekOrigin.Begin:
				Position = offset;
				break;
			case SeekOrigin.Current:
				// Current and End go through Position and Length, and each of these walks the
				// chunk chain.
				Position = Position + offset;
				break;
			case SeekOrigin.End:
				Position = Length + offset;
				break;
			default:
				__ThrowArgumentException();
				break;
		}
		// The result may differ from the request when the setter kept the old position.
		return Position;
	}

	public override void SetLength(long _) => throw new NotSupportedException();

	protected override void Dispose(bool disposing)
	{
		if (__isDisposed)
		{
			return;
		}

		try
		{
			// The flag is set first, so a repeated call returns early even if disposal throws.
			__isDisposed = true;

			if (disposing)
			{
				// Chunks give their memory back only on the disposing path. On the finalizer path
				// only the references are dropped.
				__Zombify(__head);
			}

			__head = null;
			__scanSegment = null;
			__currSegment = null;
			__length = 0;
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	public override void Flush() { }

	// Summary:
	//     Reads a block of bytes from the current stream and writes the data to a buffer.
	//
	//
	// Parameters:
	//   buffer:
	//     An array of bytes. When this method returns, the buffer contains the specified
	//     byte array with the values between offset and (offset + count - 1) replaced
	//     by the bytes read from the current source.
	//
	//   offset:
	//     The zero-based byte offset in the buffer at which to begin storing the data
	//     read from the current stream.
	//
	//   count:
	//     The maximum number of bytes to be read from the current stream.
	//
	// Returns:
	//     The total number of bytes read into the buffer. This might be less than the
	//     number of bytes requested if that number of bytes are not currently available,
	//     or zero if the end of the stream is reached before any bytes are read.
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override int Read(byte[] buffer, int offset, int count)
	{
		Guard.NotNull(buffer, nameof(buffer));
		Guard.ValidateRange(offset, 0, nameof(offset));
		Guard.ValidateRange(count, 0, nameof(count));
		// Rejects an offset plus count beyond the array before the span is sliced.
		Guard.ThrowArgumentException(buffer.Length - offset < count, nameof(buffer), ExceptionMessages.NotEnoughBuffer);

		return __InternalRead(buffer.AsSpan(offset, count));
	}

	// Summary:
	//     Reads a sequence of bytes from the current stream and advances the position
	//     within the stream by the number of bytes read.
	//
	// Parameters:
	//   buffer:
	//     A region of memory. When this method returns, the contents of this region
	//     are replaced by the bytes read from the current source.
	//
	// Returns:
	//     The total number of bytes read into the buffer. This can be less than the
	//     number of bytes allocated in the buffer if that many bytes are not currently
	//     available, or zero (0) if the end of the stream has been reached.
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override int Read(Span<byte> buffer) => __InternalRead(buffer);

	// Summary:
	//     Writes a block of bytes to the current stream using data read from a buffer.
	//
	// Parameters:
	//   buffer:
	//     The buffer to write data from.
	//
	//   offset:
	//     The byte offset in buffer at which to begin writing from.
	//
	//   count:
	//     The maximum number of bytes to write.
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void Write(byte[] buffer, int offset, int count)
	{
		Guard.NotNull(buffer, nameof(buffer));
		Guard.ValidateRange(offset, 0, nameof(offset));
		Guard.ValidateRange(count, 0, nameof(count));
		Guard.ThrowArgumentException(buffer.Length - offset < count, nameof(buffer), ExceptionMessages.NotEnoughBuffer);

		__InternalWrite(buffer.AsSpan(offset, count));
	}

	// Summary:
	//     Writes a sequence of bytes to the current stream and advances the current position
	//     within this stream by the number of bytes written.
	//
	// Parameters:
	//   buffer:
	//     A region of memory. This method copies the contents of this region to the
	//     current stream.
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void Write(ReadOnlySpan<byte> buffer) => __InternalWrite(buffer);

	public byte[] ToArray()
	{
		var length = (int) Length;
		var bytes = new byte[Length];

		// The read position is saved and restored, so ToArray does not move the stream.
		var savedSegment = __currSegment;
		var savedIndex = __index;
		__currSegment = __head;
		__index = 0;

		Read(bytes, 0, length);

		__currSegment = savedSegment;
		__index = savedIndex;

		return bytes;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void __ThrowIfDisposed()
	{
		if (__isDisposed)
		{
			__ThrowObjectDisposedException();
		}
	}

	/// <summary>
	/// The throw helpers are kept out of line so the inlined callers stay small.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void __ThrowObjectDisposedException() =>
		throw new ObjectDisposedException(null, ExceptionMessages.ObjectIsDisposed);

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void __ThrowArgumentOutOfRangeException(string paramName) =>
		throw new ArgumentOutOfRangeException(paramName);

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void __ThrowArgumentException() => throw new ArgumentException(ExceptionMessages.InvalidSeekOrigin);

	/// <summary>
	/// Disposes the given chunk and every chunk linked after it.
	/// </summary>
	private void __Zombify(Chunk segment)
	{
		for (; segment != null; segment = segment.GetNext())
		{
			segment.Dispose();
		}
	}

	/// <summary>
	/// One pooled block in a singly linked chain, holding its memory owner, the next chunk and a
	/// length.
	/// </summary>
	private sealed class Chunk : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool __isDisposed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IMemoryOwner<byte> __memory;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Chunk __next;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int __length;

		/// <summary>
		/// The memory owner is disposed only through Dispose(). The reference is cleared either
		/// way, and a second call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!__isDisposed)
			{
				if (disposing)
				{
					GetMemory().Dispose();
				}
				SetMemory(null);
				__isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public IMemoryOwner<byte> GetMemory() => __memory;

		public void SetMemory(IMemoryOwner<byte> memory) => __memory = memory;

		public Chunk GetNext() => __next;

		public void SetNext(Chunk next) => __next = next;

		public int GetLength() => __length;

		public void SetLength2(int length) => __length = length;
	}

	/// <summary>
	/// Chunk size grows with the chunk's index. Indexes 0–3 get 131072 bytes, 4–7 get 262144, 8–11
	/// get 524288 and 12–15 get 1048576. Index 16 and above get a flat 4194304.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int __GetLength(int index) =>
		index >= 16 ? 4 * 1024 * 1024
			: 0x20000 * (1 << (index / 4));
}
