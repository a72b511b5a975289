/// <summary>
/// A memory manager base that pins the object returned by GetPinnedObject through one
/// reference-counted GCHandle. Each Pin returns a MemoryHandle that points into the pinned object
/// and names this instance as its IPinnable, so disposing that handle calls Unpin.
/// </summary>
internal abstract class PinnableMemory<T> : System.Buffers.MemoryManager<T> where T : struct
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Runtime.InteropServices.GCHandle handle;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int pinCount;

    protected abstract object GetPinnedObject();

    protected PinnableMemory()
    {
    }

    public override unsafe System.Buffers.MemoryHandle Pin(int elementIndex = 0)
    {
        // Pins only once; repeated Pin calls share the handle, and the last matching Unpin frees
        // it.
        if (!handle.IsAllocated)
        {
            handle = System.Runtime.InteropServices.GCHandle.Alloc(GetPinnedObject(), System.Runtime.InteropServices.GCHandleType.Pinned);
        }
        pinCount++;
        // The pointer moves by elementIndex elements of T, not bytes; for example, index 3 with a
        // 4-byte T lands 12 bytes in.
        void* pointer = System.Runtime.CompilerServices.Unsafe.Add<T>(handle.AddrOfPinnedObject().ToPointer(), elementIndex);
        System.Buffers.IPinnable pinnable = this;
        // No GCHandle is passed into the MemoryHandle, so the pin stays owned here and is released
        // only through Unpin.
        return new System.Buffers.MemoryHandle(pointer, default(System.Runtime.InteropServices.GCHandle), pinnable);
    }

    public override void Unpin()
    {
        // Unpin with no allocated handle does nothing; the count is reset to zero before the
        // handle is freed.
        if (handle.IsAllocated && --pinCount <= 0)
        {
            pinCount = 0;
            handle.Free();
        }
    }
}
