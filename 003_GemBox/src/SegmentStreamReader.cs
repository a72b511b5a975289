/*
 * Sequential reader over data held as a chain of DataSegments. position is the absolute offset,
 * and currentBlock is the segment fetched from storage at that offset. Each read consumes from
 * currentBlock and fetches the next segment when it runs out; multi-byte reads that straddle two
 * segments are assembled from both. Mark stores the position and Reset returns to it. Close sets a
 * flag that later reads check, and length caps every read.
 */
using System;
using System.IO;

internal sealed class SegmentStreamReader : DocumentStream
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private long position;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private long markPosition;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int length;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool closed;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ColumnDefinition storage;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private DataSegment currentBlock;

	/// <summary>
	/// Only a DocumentEntryNode that has storage is accepted; any other entry throws IOException.
	/// </summary>
	public SegmentStreamReader(IIndexedEntry entry)
	{
		if (!(entry is DocumentEntryNode))
		{
			throw new IOException("Buffer provided wasn't backed by a Java SDK Buffer on which we can control the access.");
		}
		DocumentEntryNode node = (DocumentEntryNode)(object)entry;
		if (node.GetStorage() == null)
		{
			throw new IOException("Buffer provided wasn't backed by a Java SDK Buffer on which we can control the access.");
		}
		position = 0L;
		markPosition = 0L;
		length = entry.EntryIndex();
		closed = false;
		storage = node.GetStorage();
		currentBlock = GetBlock(0L);
	}

	public SegmentStreamReader(ColumnDefinition source)
	{
		position = 0L;
		markPosition = 0L;
		length = source.EntryIndex();
		closed = false;
		storage = source;
		currentBlock = GetBlock(0L);
	}

	public override long Length
	{
		get
		{
			return length;
		}
	}

	public override int Available()
	{
		if (closed)
		{
			throw new InvalidOperationException("Stream is Closed");
		}
		return length - (int)position;
	}

	public override void Close()
	{
		closed = true;
	}

	/// <summary>
	/// readLimit has no effect; only the position is remembered for Reset.
	/// </summary>
	public override void Mark(int readLimit)
	{
		markPosition = position;
	}

	private DataSegment GetBlock(long offset)
	{
		return storage.GetSegment((int)offset);
	}

	public override int ReadNext()
	{
		CheckOpen();
		if (IsAtEnd())
		{
			return DocumentStream.EndOfStream;
		}
		int result = currentBlock.GetByte();
		position++;
		// When the byte just read drained the segment, the next one is fetched now so the
		// following read can start from it.
		if (currentBlock.GetRemaining() < 1)
		{
			currentBlock = GetBlock(position);
		}
		return result;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		CheckOpen();
		if (buffer == null)
		{
			throw new ArgumentException("buffer null");
		}
		if (offset < 0 || count < 0 || buffer.Length < offset + count)
		{
			throw new IndexOutOfRangeException(StringTable.GetLabel(-535708922));
		}
		// A zero count returns 0 even at the end, because this check comes before the
		// end-of-stream check.
		if (count == 0)
		{
			return 0;
		}
		if (IsAtEnd())
		{
			return DocumentStream.EndOfStream;
		}
		// The read is clamped to what is left. With length 10, position 7 and count 5, three bytes
		// are read and 3 is returned.
		int toRead = Math.Min(Available(), count);
		ReadFully(buffer, offset, toRead);
		return toRead;
	}

	public override void Reset()
	{
		position = markPosition;
		currentBlock = GetBlock(position);
	}

	public override long Skip(long count)
	{
		CheckOpen();
		if (count < 0L)
		{
			return 0L;
		}
		// Targets past the end, and sums that wrapped below position, are both clamped to length.
		// For example, with length 100 and position 90, Skip(20) moves to 100 and returns 10.
		long target = position + (int)count;
		if (target < position)
		{
			target = length;
		}
		else if (target > length)
		{
			target = length;
		}
		long skipped = target - position;
		position = target;
		currentBlock = GetBlock(position);
		return skipped;
	}

	private void CheckOpen()
	{
		if (closed)
		{
			throw new IOException("Stream is Closed");
		}
	}

	private bool IsAtEnd()
	{
		return position == length;
	}

	/// <summary>
	/// Unlike CheckOpen, a closed stream raises InvalidOperationException here. A request larger
	/// than the bytes left raises a plain Exception.
	/// </summary>
	private void CheckAvailable(int requested)
	{
		if (closed)
		{
			throw new InvalidOperationException("Stream is Closed");
		}
		if (requested > length - position)
		{
			throw new Exception("Buffer requests " + requested + " bytes but only " + (length - position) + " are left");
		}
	}

	public override int ReadByte()
	{
		return ReadUByte();
	}

	public override double ReadDouble()
	{
		return BitConverter.Int64BitsToDouble(ReadLong());
	}

	public override short ReadShort()
	{
		// The unsigned value is reinterpreted, so 65535 becomes -1.
		return (short)ReadUShort();
	}

	public override void ReadFully(byte[] buffer, int offset, int count)
	{
		CheckAvailable(count);
		int available = currentBlock.GetRemaining();
		// The fast path is taken only when the segment holds strictly more than count bytes. A
		// read that would empty the segment goes through the loop instead, which moves on to the
		// next segment.
		if (available > count)
		{
			currentBlock.GetBytes(buffer, offset, count);
			position += count;
			return;
		}
		int remaining = count;
		int writePosition = offset;
		while (remaining > 0)
		{
			// Each pass copies either everything still requested or the rest of the current
			// segment. Example: with 3 bytes left in the current segment, 4-byte segments and a
			// count of 8, the passes copy 3, 4 and 1 bytes. A new segment is fetched after each of
			// the first two passes.
			bool blockExhausted = remaining >= available;
			int chunk = ((!blockExhausted) ? remaining : available);
			currentBlock.GetBytes(buffer, writePosition, chunk);
			remaining -= chunk;
			writePosition += chunk;
			position += chunk;
			if (!blockExhausted)
			{
				continue;
			}
			// At the end of the data there is no next segment to fetch, so currentBlock is cleared
			// instead.
			if (position == length)
			{
				if (remaining > 0)
				{
					throw new InvalidOperationException("read goes out of range of readable area");
				}
				currentBlock = null;
				break;
			}
			currentBlock = GetBlock(position);
			available = currentBlock.GetRemaining();
		}
	}

	public override long ReadLong()
	{
		CheckAvailable(DocumentStream.LongSize);
		int available = currentBlock.GetRemaining();
		long result;
		// When the value does not fit strictly inside this segment, the next segment is fetched.
		// If exactly LongSize bytes remain, they are read from the current segment. Otherwise the
		// next segment is given the current one and its remaining byte count, and builds the value
		// across the boundary. In both cases currentBlock then moves to the next segment.
		if (available > DocumentStream.LongSize)
		{
			result = currentBlock.GetLong();
		}
		else
		{
			DataSegment next = GetBlock(position + available);
			result = ((available != DocumentStream.LongSize) ? next.GetLong(currentBlock, available) : currentBlock.GetLong());
			currentBlock = next;
		}
		position += DocumentStream.LongSize;
		return result;
	}

	public override int ReadInt()
	{
		CheckAvailable(DocumentStream.IntSize);
		int available = currentBlock.GetRemaining();
		int result;
		if (available > DocumentStream.IntSize)
		{
			result = currentBlock.GetInt();
		}
		else
		{
			DataSegment next = GetBlock(position + available);
			// Same boundary handling as ReadLong, for IntSize bytes.
			result = ((available != DocumentStream.IntSize) ? next.GetInt(currentBlock, available) : currentBlock.GetInt());
			currentBlock = next;
		}
		position += DocumentStream.IntSize;
		return result;
	}

	public override int ReadUShort()
	{
		CheckAvailable(DocumentStream.ShortSize);
		int available = currentBlock.GetRemaining();
		int result;
		if (available > DocumentStream.ShortSize)
		{
			result = currentBlock.GetUShort();
		}
		else
		{
			DataSegment next = GetBlock(position + available);
			// Same pattern again, except that the spanning call here receives only the current
			// segment.
			result = ((available != DocumentStream.ShortSize) ? next.GetUShort(currentBlock) : currentBlock.GetUShort());
			currentBlock = next;
		}
		position += DocumentStream.ShortSize;
		return result;
	}

	public override int ReadUByte()
	{
		CheckAvailable(1);
		int result = currentBlock.GetByte();
		position++;
		if (currentBlock.GetRemaining() < 1)
		{
			currentBlock = GetBlock(position);
		}
		return result;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (origin == SeekOrigin.Current)
		{
			// For every origin the target must lie between 0 and Length-1, so a position of Length
			// is never reached here. With Length 10, Seek(-1, End) gives 9, and Seek(0, End)
			// throws.
			if (position + offset >= Length || position + offset < 0)
			{
				throw new ArgumentException("New value lies out of the valid range!");
			}
			position += (int)offset;
		}
		else if (origin == SeekOrigin.Begin)
		{
			if (offset >= Length || offset < 0)
			{
				throw new ArgumentException("New value lies out of the valid range!");
			}
			position = offset;
		}
		else if (origin == SeekOrigin.End)
		{
			if (Length + offset >= Length || Length + offset < 0)
			{
				throw new ArgumentException("New value lies out of the valid range!");
			}
			position = Length + offset;
		}
		return position;
	}

	public override long Position
	{
		get
		{
			if (closed)
			{
				throw new InvalidOperationException("Stream is Closed");
			}
			return position;
		}
		// Reading Position on a closed stream throws, but setting it performs no such check.
		set
		{
			position = (int)value;
		}
	}
}
