/*
 * Pins an object through a `GCHandle`, so its address stays fixed until `Dispose`. `Pin` pins a
 * byte array and also returns the address of the byte at the given offset.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal struct PinnedBuffer : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GCHandle gcHandle;

    public PinnedBuffer(object value) : this(GCHandle.Alloc(value, GCHandleType.Pinned))
    {
    }

    private PinnedBuffer(GCHandle handle)
    {
        gcHandle = handle;
    }

    public static PinnedBuffer Pin(byte[] array, int offset, out nint pArray)
    {
        var buffer = new PinnedBuffer(array);

        pArray = buffer.GetOffsetAddress(offset);

        return buffer;
    }

    public nint GetAddress()
    {
        return gcHandle.AddrOfPinnedObject();
    }

    public nint GetOffsetAddress(int offset)
    {
        nint result = GetAddress();

        // Adds the offset as a byte count to the pinned start address, for example 16 gives the
        // base address + 16; zero returns the base address unchanged.
        if (offset != 0)
            result = new IntPtr(result.ToInt64() + offset);

        return result;
    }

    public void Dispose()
    {
        if (gcHandle.IsAllocated)
        {
            gcHandle.Free();
            // Resetting to a default handle makes a second `Dispose` on this same copy do nothing.
            gcHandle = new GCHandle();
        }
    }
}
