/*
 * Pins a managed object with a GCHandle so its address stays fixed, and hands out that address
 * plus byte offsets. The pin lasts until Dispose frees the handle. The object must be one that
 * GCHandle can pin, such as a byte array.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal struct PinnedBuffer : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GCHandle handle;

    public PinnedBuffer(object obj)
        : this(GCHandle.Alloc(obj, GCHandleType.Pinned))
    {
    }

    private PinnedBuffer(GCHandle handle)
    {
        this.handle = handle;
    }

    public static PinnedBuffer Pin(byte[] bytes, int offset, out IntPtr pinnedOffset)
    {
        // The array is pinned before its address is taken. The caller must dispose the returned
        // buffer to release the pin.
        PinnedBuffer buffer = new PinnedBuffer(bytes);
        pinnedOffset = buffer.GetAddressAt(offset);
        return buffer;
    }

    public IntPtr GetBaseAddress()
    {
        return handle.AddrOfPinnedObject();
    }

    public IntPtr GetAddressAt(int offset)
    {
        IntPtr result = GetBaseAddress();
        if (offset != 0)
        {
            // The offset is added in raw bytes: base plus 16 gives the address of bytes[16] when
            // base points at bytes[0].
            result = new IntPtr(result.ToInt64() + offset);
        }
        return result;
    }

    public void Dispose()
    {
        // The handle is reset to default, so a second Dispose on the same variable sees
        // IsAllocated false and does nothing.
        if (handle.IsAllocated)
        {
            handle.Free();
            handle = default(GCHandle);
        }
    }
}
