/// <summary>
/// Collects written bytes in a buffer segment that the derived class supplies through SetBuffer,
/// and calls FlushBuffer each time that segment becomes exactly full. When the stream is disposed,
/// any partly filled remainder is passed to WritePending. A buffer must be set before any write,
/// and it is read again after each flush.
/// </summary>
internal abstract class BufferedWriteStream : WriteOnlyStreamBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int bufferedCount;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.ArraySegment<byte> buffer;

	protected abstract void FlushBuffer();

	protected abstract void WritePending(int count);

	protected BufferedWriteStream(System.IO.Stream stream, bool leaveOpen)
		: base(stream, leaveOpen)
	{
	}

	protected System.ArraySegment<byte> GetBuffer()
	{
		return buffer;
	}

	protected void SetBuffer(System.ArraySegment<byte> value)
	{
		buffer = value;
	}

	public sealed override void Write(byte[] source, int offset, int count)
	{
		System.ArraySegment<byte> current = GetBuffer();
		while (count > 0)
		{
			int total = bufferedCount + count;
			// For example, with a segment of 8, 5 bytes buffered and 6 written, total is 11 and
			// overflow is 3, so 3 bytes fill the segment, it flushes, and the loop continues with
			// the remaining 3.
			int overflow = total - current.Count;
			if (overflow > 0)
			{
				int available = current.Count - bufferedCount;
				System.Buffer.BlockCopy(source, offset, current.Array, current.Offset + bufferedCount, available);
				count = overflow;
				offset += available;
				FlushBuffer();
				bufferedCount = 0;
				current = GetBuffer();
			}
			else
			{
				System.Buffer.BlockCopy(source, offset, current.Array, current.Offset + bufferedCount, count);
				count = 0;
				bufferedCount = total;
				// An exact fill flushes at once, so a full buffer is never left waiting.
				if (overflow == 0)
				{
					FlushBuffer();
					bufferedCount = 0;
					current = GetBuffer();
				}
			}
		}
	}

	public sealed override void WriteByte(byte value)
	{
		System.ArraySegment<byte> current = GetBuffer();
		current.Array[current.Offset + bufferedCount] = value;
		bufferedCount++;
		if (bufferedCount == current.Count)
		{
			FlushBuffer();
			bufferedCount = 0;
		}
	}

	protected override void Dispose(bool disposing)
	{
		// Only a partial fill remains at this point.
		if (disposing && GetBaseStream() != null && bufferedCount > 0)
		{
			WritePending(bufferedCount);
			bufferedCount = 0;
		}
		base.Dispose(disposing);
	}
}
