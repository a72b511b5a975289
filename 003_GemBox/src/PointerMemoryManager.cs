/*
 * Exposes length elements of unmanaged memory at a raw pointer as Memory<T>, so span-based APIs
 * can use that memory in place.
 */
using System;
using System.Buffers;

internal sealed class PointerMemoryManager<T> : MemoryManager<T> where T : unmanaged
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly unsafe void* pointer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int length;

    public unsafe PointerMemoryManager(void* pointer, int length)
    {
        this.pointer = pointer;
        this.length = length;
    }

    /// <summary>
    /// Nothing is freed here; whoever supplied the pointer keeps ownership and must keep the memory
    /// valid while this manager is in use.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    }

    public override unsafe Span<T> GetSpan()
    {
        // length counts elements of T, not bytes.
        return new Span<T>(this.pointer, this.length);
    }

    /// <summary>
    /// The GC does not move this memory, so no pinning is needed; the handle just points
    /// elementIndex elements past the start.
    /// </summary>
    public override unsafe MemoryHandle Pin(int elementIndex = 0)
    {
        T* start = (T*)this.pointer + elementIndex;
        return new MemoryHandle(start, default, this);
    }

    public override void Unpin()
    {
    }
}
