/*
 * Serves reads from a series of in-memory chunks that a subclass supplies through FillBuffer.
 * FillBuffer must store each new chunk with SetBuffer and return false once no data is left. The
 * position field is the offset into the current chunk: 0 means the next read must fetch a new
 * chunk, and -1 means the end was reached. Once position is -1, Read returns 0 and ReadByte
 * returns -1 without calling FillBuffer again.
 */
using System;
using System.IO;

internal abstract class ChunkedReadStream : FilterStream
{
	#region Private fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int position;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ArraySegment<byte> buffer;

	#endregion

	#region Constructors

	protected ChunkedReadStream(Stream stream, bool disposeStream)
		: base(stream, disposeStream)
	{
	}

	#endregion

	#region Protected methods

	protected ArraySegment<byte> GetBuffer()
	{
		return buffer;
	}

	protected void SetBuffer(ArraySegment<byte> value)
	{
		buffer = value;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Copies across as many chunks as it needs to fill count. For example, with a 10-byte chunk,
	/// position 6 and count 7: newPosition is 13, countDiff is 3 and countAvailable is 4. So 4
	/// bytes are copied, position resets to 0, and the loop fetches another chunk for the remaining
	/// 3. An empty chunk copies nothing and triggers another FillBuffer. The loop returns fewer
	/// bytes than asked only when the data ends.
	/// </summary>
	public sealed override int Read(byte[] buffer, int offset, int count)
	{
		int returnSize, countDiff, countAvailable, newPosition;
		ArraySegment<byte> currentChunk = GetBuffer();

		returnSize = 0;

		while (count > 0)
		{
			if (position <= 0)
			{
				if (position == 0)
				{
					// Fill the next chunk.
					if (!FillBuffer())
					{
						// Terminate.
						position = -1;
						break;
					}

					// Continue with the newly filled chunk.
					currentChunk = GetBuffer();
				}
				else
				{
					// Terminated.
					break;
				}
			}

			newPosition = position + count;
			countDiff = newPosition - currentChunk.Count;
			countAvailable = currentChunk.Count - position;

			if (countDiff > 0)
			{
				// Write all available data for this chunk, but not all the required buffer data.
				Buffer.BlockCopy(currentChunk.Array, currentChunk.Offset + position, buffer, offset, countAvailable);
				returnSize += countAvailable;

				count = countDiff;
				offset += countAvailable;
				position = 0;
			}
			else
			{
				Buffer.BlockCopy(currentChunk.Array, currentChunk.Offset + position, buffer, offset, count);

				returnSize += count;

				count = 0;
				position = newPosition;

				// Move to the start of the next chunk.
				if (countDiff == 0)
				{
					// Ending exactly on the chunk boundary resets position to 0, so the next call
					// fetches a new chunk instead of reading past this one.
					position = 0;
				}
			}
		}

		return returnSize;
	}

	public sealed override int ReadByte()
	{
		if (position <= 0)
		{
			if (position == 0)
			{
                if (!this.FillBuffer())
                {
					position = -1;
					return -1;
				}
			}
			else
			{
				return -1;
			}
		}

		ArraySegment<byte> currentChunk = GetBuffer();
		var returnValue = currentChunk.Array[currentChunk.Offset + position];
		position++;

		if (position == currentChunk.Count) // end of chunk check
		{
			position = 0;
		}

		return returnValue;
	}

    protected abstract bool FillBuffer();

    #endregion
}
