/*
 * Base for write-only streams that gather written bytes into a block supplied by a subclass. Each
 * time the block fills, FlushFullBuffer is called, and the subclass may install a new block
 * through SetBuffer. On dispose, a partly filled block is passed on with its used length through
 * FlushPartialBuffer.
 */
using System;
using System.Diagnostics;
using System.IO;

internal abstract class ChunkedWriteStream : WriteOnlyStream
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int blockPosition;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArraySegment<byte> block;

	#endregion

	#region Methods

	#region Methods: Virtual (Event) Handlers
	/// <summary>
	/// Called when the block is full; implementations consume the block and may install a new one
	/// with SetBuffer, which Write reads again afterward.
	/// </summary>
	protected abstract void FlushFullBuffer();
	protected abstract void FlushPartialBuffer(int blockPosition);
	#endregion

	#region Methods: Constructors

	protected ChunkedWriteStream(Stream sourceStream, bool disposeSourceStream) :
		base(sourceStream, disposeSourceStream)
	{
	}

	#endregion

	#region Methods: Fields' accessors

	protected ArraySegment<byte> GetBuffer() => block;

	protected void SetBuffer(ArraySegment<byte> value) => block = value;

	#endregion

	#region Methods: Overrides

	public sealed override void Write(byte[] buffer, int offset, int count)
	{
		var block = GetBuffer();

		while (count > 0)
		{
			var newPosition = blockPosition + count;
			// Despite the name, this is how many bytes would not fit. With a block of 8, position
			// 6 and count 5 it is 3, so 2 bytes fill the block, it is flushed, and the other 3 go
			// into the next pass.
			var remainingBlockSpace = newPosition - block.Count;

			if (remainingBlockSpace > 0)
			{
				var unsaturatedBlockSize = block.Count - blockPosition;
				Buffer.BlockCopy(buffer, offset, block.Array, block.Offset + blockPosition, unsaturatedBlockSize);

				count = remainingBlockSpace;
				offset += unsaturatedBlockSize;

				FlushFullBuffer();
				blockPosition = 0;
				block = GetBuffer();
			}
			else
			{
				Buffer.BlockCopy(buffer, offset, block.Array, block.Offset + blockPosition, count);

				count = 0;
				blockPosition = newPosition;

				// A write that ends exactly at the block's end flushes at once, so blockPosition
				// never equals the block size between calls.
				if (remainingBlockSpace == 0)
				{
					FlushFullBuffer();
					blockPosition = 0;
					block = GetBuffer();
				}
			}
		}
	}

	public sealed override void WriteByte(byte value)
	{
		var block = GetBuffer();

		block.Array[block.Offset + blockPosition] = value;
		blockPosition++;

		if (blockPosition == block.Count)
		{
			FlushFullBuffer();
			blockPosition = 0;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && GetBaseStream() != null)
		{
			// Only a block holding data is handed on, and only on a real dispose while a base
			// stream is still present.
			if (blockPosition > 0)
			{
				FlushPartialBuffer(blockPosition);
				blockPosition = 0;
			}
		}

		base.Dispose(disposing);
	}

	#endregion
	#endregion
}
