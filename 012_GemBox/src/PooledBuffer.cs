/*
 * A disposable holder of an optional pooled memory owner; Dispose releases the owner and does
 * nothing when none is held.
 */
using System;
using System.Buffers;

internal sealed class PooledBuffer : System.IDisposable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Buffers.IMemoryOwner<byte> owner;

	public PooledBuffer()
	{
	}

	public void Dispose()
	{
		owner?.Dispose();
	}
}
