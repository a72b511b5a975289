/// <summary>
/// Wraps a byte array rented from the shared ArrayPool as a Memory and Span of count unmanaged
/// elements, and hands the array back to the pool on Dispose.
/// </summary>
internal ref struct PooledSpanBuffer<T0> where T0 : unmanaged
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int length;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Span<T0> span;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool disposed;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Memory<T0> memory;

	public PooledSpanBuffer(int count) {
		// A count of zero passes the guard and yields an empty span.
		Guard.MustBeGreaterThanOrEqualTo(count, 0, ResourceStrings.GetString(-1865257538));
		// Bytes needed are count times the element size, e.g. 10 ints need 40 bytes; the pool may
		// hand back a larger array, so the memory is sliced to exactly count elements.
		int size = System.Runtime.CompilerServices.Unsafe.SizeOf<T0>();
		int byteCount = count * size;
		this.buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(byteCount);
		this.length = count;
		auo<T0> manager = new auo<T0>(this.buffer);
		this.memory = manager.Memory.Slice(0, this.length);
		this.span = this.memory.Span;
		this.disposed = false;
	}

	public readonly System.Memory<T0> GetMemory() {
		return this.memory;
	}

	public System.Span<T0> GetSpan()
	{
		if (this.buffer == null)
		{
			ThrowDisposed();
		}
		return this.span;
	}

	public void Dispose() {
		if (this.disposed)
			return;
		// The array goes back without its contents cleared; the disposed flag makes a repeat call
		// on the same value return early.
		System.Buffers.ArrayPool<byte>.Shared.Return(this.buffer, false);
		this.length = 0;
		this.disposed = true;
	}

	/// <summary>
	/// Kept out of line so the throw does not enlarge GetSpan.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static void ThrowDisposed() {
		throw new System.ObjectDisposedException(ResourceStrings.GetString(-1865257567));
	}
}
