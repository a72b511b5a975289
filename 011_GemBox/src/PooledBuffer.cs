/*
 * Backs a typed memory block with a byte array rented from the shared ArrayPool and views it as T
 * through GetSpan. A nested PoolReleaser holds the rented array and gives it back to the pool in
 * Release. BeginBatch and EndBatch add and remove references on that releaser. Dispose hands off
 * to the releaser and drops the local array, so a second Dispose returns early.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class PooledBuffer<T> : MemoryBase<T>, IBatchCommand where T : struct
{

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly int byteLength;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private PoolReleaser releaser;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private byte[] buffer;

	public PooledBuffer(int minElementCount)
	{
		// The length is in bytes, so 10 ints of 4 bytes give 40. The pool may hand back a longer
		// array, which is why GetSpan slices to byteLength before casting and yields exactly 10
		// elements.
		byteLength = minElementCount * Unsafe.SizeOf<T>();
		SetBuffer(ArrayPool<byte>.Shared.Rent(byteLength));
		releaser = new PoolReleaser(Buffer());
	}

	public byte[] Buffer()
	{
		return buffer;
	}

	private void SetBuffer(byte[] value)
	{
		buffer = value;
	}

	protected override void Dispose(bool disposing)
	{
		if (Buffer() == null)
		{
			return;
		}
		releaser.Dispose();
		SetBuffer(null);
	}

	public override Span<T> GetSpan()
	{
		return MemoryMarshal.Cast<byte, T>(Buffer().AsSpan(0, byteLength));
	}

	protected override object GetUnderlyingObject()
	{
		return Buffer();
	}

	public void BeginBatch()
	{
		releaser.AddReference();
	}

	public void EndBatch()
	{
		releaser.RemoveReference();
	}

	/// <summary>
	/// The Conditional attribute means calls to this check are compiled only into DEBUG builds.
	/// </summary>
	[Conditional("DEBUG")]
	private void ThrowIfDisposed()
	{
		if (Buffer() == null)
		{
			throw new ObjectDisposedException("HybridBuffer");
		}
	}

private sealed class PoolReleaser : ReleaseBase
	{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private byte[] buffer;

		public PoolReleaser(byte[] buffer)
		{
			this.buffer = buffer;
		}

		protected override void Release()
		{
			// Passing false returns the array to the pool without clearing its contents.
			ArrayPool<byte>.Shared.Return(buffer, false);
			buffer = null;
		}
	}
}
