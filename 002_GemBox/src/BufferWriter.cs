/*
 * Collects bytes in a growable array and hands out TextSpan2 segments over ranges of it:
 * [SegmentStart, WriteOffset) is the pending segment, and TakeSegment or PeekSegment close it and
 * open the next one at WriteOffset. Segments hold the ByteBuffer object rather than its array.
 * Growing and trimming therefore swap ByteBuffer.Data in place, and segments already handed out
 * see the new array. Once the array exceeds maxRetainedSize, the writer leaves it to its segments
 * and continues in a new ByteBuffer.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

internal sealed class BufferWriter
{
#region Fields

	private readonly int maxRetainedSize;
	private readonly double shrinkRatio;
	internal int SegmentStart;
	internal int WriteOffset;
	internal ByteBuffer Buffer;

#endregion

#region Constructors

	public BufferWriter() : this(65536, 0.9, 0)
	{
	}

	/// <summary>
	/// With a shrink ratio of 0 the threshold in Compact is 0, so arrays are never trimmed.
	/// </summary>
	public BufferWriter(int capacity) : this(capacity, 0d, capacity)
	{
	}

	public BufferWriter(int capacity, double shrinkRatio) : this(capacity, shrinkRatio, capacity)
	{
	}

	private BufferWriter(int maxRetainedSize, double shrinkRatio, int initialSize)
	{
		this.maxRetainedSize = maxRetainedSize;
		this.shrinkRatio = shrinkRatio;
		this.Buffer = initialSize == 0 ? new ByteBuffer() : new ByteBuffer(new byte[initialSize]);
	}

#endregion

#region Properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplayValue
	{
		get
		{
			return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898330932), this.SegmentStart, this.WriteOffset, this.WriteOffset - this.SegmentStart, this.Buffer.Data.Length);
		}
	}

#endregion

#region Methods

	public void WriteByte(byte value)
	{
		this.EnsureCapacity(1);
		this.Buffer.Data[this.WriteOffset++] = value;
	}

	/// <summary>
	/// Writes without a capacity check, so room must already have been reserved through
	/// EnsureCapacity; otherwise the array index throws.
	/// </summary>
	internal void AppendByte(byte value)
	{
		this.Buffer.Data[this.WriteOffset++] = value;
	}

	public void WriteBytes(byte[] data, int offset, int count)
	{
		this.EnsureCapacity(count);
		System.Buffer.BlockCopy(data, offset, this.Buffer.Data, this.WriteOffset, count);
		this.WriteOffset += count;
	}

	internal void AppendBytes(byte[] data, int offset, int count)
	{
		System.Buffer.BlockCopy(data, offset, this.Buffer.Data, this.WriteOffset, count);
		this.WriteOffset += count;
	}

	public TextSpan2 TakeSegment()
	{
		var segment = new TextSpan2(this.SegmentStart, this.WriteOffset, this.Buffer);
		// An array larger than maxRetainedSize is trimmed to the written bytes if Compact's ratio
		// test passes, and is left to the returned segment. Later writes start at offset 0 in a
		// new ByteBuffer.
		if (this.Buffer.Data.Length > this.maxRetainedSize) {
			this.Compact(this.WriteOffset);
			this.Buffer = new ByteBuffer();
			this.WriteOffset = 0;
		}

		this.SegmentStart = this.WriteOffset;
		return segment;
	}

	public TextSpan2 PeekSegment()
	{
		var segment = new TextSpan2(this.SegmentStart, this.WriteOffset, this.Buffer);
		this.SegmentStart = this.WriteOffset;
		return segment;
	}

	/// <summary>
	/// When data already is the segment's array, nothing is copied. Otherwise writing restarts at
	/// segment.Start in the segment's buffer, so the new bytes overwrite that range and anything
	/// after it.
	/// </summary>
	public TextSpan2 WriteIntoSegment(TextSpan2 segment, byte[] data, int offset, int count)
	{
		if (data == segment.Buffer.Data)
			return segment;

		if (!ReferenceEquals(this.Buffer, segment.Buffer))
			this.Buffer = segment.Buffer;

		this.SegmentStart = this.WriteOffset = segment.Start;
		this.WriteBytes(data, offset, count);
		return this.TakeSegment();
	}

	public void ResetToSegment(TextSpan2 segment)
	{
		if (!ReferenceEquals(this.Buffer, segment.Buffer))
			this.Buffer = segment.Buffer;

		this.SegmentStart = this.WriteOffset = segment.Start;
	}

	public void EnsureCapacity(int count)
	{
		int required = this.WriteOffset + count;
		int capacity = this.Buffer.Data.Length;
		if (capacity < required) {
			int newCapacity = capacity == 0 ? 4 : capacity * 2;
			if (newCapacity < required)
				newCapacity = required;

			// Past maxRetainedSize, only the pending bytes move. For example, with capacity 65536,
			// SegmentStart 60000, WriteOffset 65000 and count 1000, the new array is 131072 -
			// 60000 = 71072 bytes and the 5000 pending bytes go to its start. The old array then
			// keeps only the finished segments.
			if (newCapacity > this.maxRetainedSize && this.SegmentStart > 0) {
				var moved = new byte[newCapacity - this.SegmentStart];
				this.WriteOffset -= this.SegmentStart;
				System.Buffer.BlockCopy(this.Buffer.Data, this.SegmentStart, moved, 0, this.WriteOffset);
				this.Compact(this.SegmentStart);
				this.Buffer = new ByteBuffer(moved);
				this.SegmentStart = 0;
				return;
			}

			var grown = new byte[newCapacity];
			System.Buffer.BlockCopy(this.Buffer.Data, 0, grown, 0, this.WriteOffset);
			// Swapping Data on the shared ByteBuffer lets segments already handed out read the
			// grown array.
			Interlocked.Exchange(ref this.Buffer.Data, grown);
		}
	}

	/// <summary>
	/// Bytes written after SegmentStart are not carried into a trimmed array.
	/// </summary>
	internal void Compact()
	{
		this.Compact(this.SegmentStart);
	}

	private void Compact(int length)
	{
		// Trims only when length is below Data.Length * shrinkRatio. For example, 131072 * 0.9 =
		// 117964, so keeping 70000 bytes trims and keeping 120000 does not.
		int threshold = (int)(this.Buffer.Data.Length * this.shrinkRatio);
		if (length < threshold) {
			var trimmed = new byte[length];
			System.Buffer.BlockCopy(this.Buffer.Data, 0, trimmed, 0, length);
			Interlocked.Exchange(ref this.Buffer.Data, trimmed);
		}
	}

#endregion
}
