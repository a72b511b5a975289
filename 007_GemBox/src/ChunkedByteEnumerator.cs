/*
 * Yields bytes one at a time from data that an IChunkReader hands over in chunks. The primary code
 * counts positions and the secondary code holds the current byte, or -1 once the reader is
 * exhausted. A new chunk is requested only when the current one has been read up to its end.
 */
using System;
using System.Diagnostics;

internal sealed class ChunkedByteEnumerator : DisposableBase
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IChunkReader chunkReader;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArraySegment<byte> currentChunk;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int chunkPosition;
	/// <summary>
	/// Passed by reference to ReadChunk, so the reader may change the size requested for the next
	/// chunk.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int chunkSize;

	#endregion

	#region Constructors

	public ChunkedByteEnumerator(IChunkReader chunkReader, int chunkSize)
	{
		this.chunkReader = chunkReader;
		this.chunkSize = chunkSize;
		// Starts one before the first position; the Advance call below moves to position 0 and
		// loads the first byte.
		SetPrimaryCode(-1);

		Advance();
	}

	#endregion

	#region Methods

	public override bool Advance()
	{
		if (GetSecondaryCode() < 0)
			return false;

		// Both start at zero for the default segment, so the first call always requests a chunk.
		if (chunkPosition == currentChunk.Offset + currentChunk.Count)
		{
			currentChunk = chunkReader.ReadChunk(ref chunkSize);
			chunkPosition = currentChunk.Offset;

			// A chunk with a null array marks the end. The position still moves one past the last
			// byte, and the byte becomes -1, so later calls return false at once.
			if (currentChunk.Array == null)
			{
				var position = GetPrimaryCode();
				SetPrimaryCode(position + 1);
				SetSecondaryCode(-1);
				return false;
			}
		}

		SetSecondaryCode(currentChunk.Array[chunkPosition]);
		{
			var position = GetPrimaryCode();
			SetPrimaryCode(position + 1);
		}
		chunkPosition++;

		return true;
	}

	protected override void ReleaseResources()
	{
		if (chunkReader != null)
		{
			// Drains the remaining chunks so the reader is consumed to its end before the
			// reference is dropped.
			while (Advance())
			{
			}

			chunkReader = null;
		}
	}

	#endregion
}
