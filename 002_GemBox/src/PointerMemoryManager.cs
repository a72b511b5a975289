/// <summary>
/// Presents a raw pointer and element count as System.Memory through MemoryManager. It owns no
/// memory, so Dispose and Unpin do nothing, and the caller must keep the block valid and in place
/// while any span or handle is in use.
/// </summary>
internal sealed class PointerMemoryManager<T0> : System.Buffers.MemoryManager<T0>
 where T0 : unmanaged {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly unsafe void* memoryPointer;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int memoryLength;

	public unsafe PointerMemoryManager(void* pointer, int length) {
		this.memoryPointer = pointer;
		this.memoryLength = length;
	}

	protected override void Dispose(bool disposing) { /* Nothing to dispose */ }

	public override unsafe System.Span<T0> GetSpan()
		=> new System.Span<T0>(this.memoryPointer, this.memoryLength);

	public override unsafe System.Buffers.MemoryHandle Pin(int index = 0) {
		// The pointer is cast to T0 before index is added, so index counts elements, not bytes.
		T0* pointer = (T0*) this.memoryPointer + index;
		System.Buffers.IPinnable pinnable = this;

		return new System.Buffers.MemoryHandle(pointer, pinnable: pinnable);
	}

	public override void Unpin() { /* Nothing to unpin */ }
}
