/*
 * Wraps a read-only byte span with a cursor; CommitPending turns any nonzero pending count into
 * exactly one step of the cursor, then clears the count.
 */
using System;
using System.Diagnostics;

internal ref struct ByteSpanReader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlySpan<byte> data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int pendingCount;

	public ByteSpanReader(ReadOnlySpan<byte> data)
	{
		this.data = data;
		position = 0;
		pendingCount = 0;
	}

	public void CommitPending()
	{
		if (pendingCount > 0)
		{
			pendingCount = 0;
			position++;
		}
	}
}
