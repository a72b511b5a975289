/*
 * Pins an object with a GCHandle so its address stays fixed while native code uses it, and Dispose
 * releases the pin.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal struct PinnedBuffer : IDisposable {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GCHandle handle;

    public PinnedBuffer(object target) : this(GCHandle.Alloc(target, GCHandleType.Pinned)) {
    }

    private PinnedBuffer(GCHandle handle) {
        this.handle = handle;
    }

    /// <summary>
    /// The caller owns the returned struct and must dispose it; after that, the address it gave out
    /// is no longer valid.
    /// </summary>
    public static PinnedBuffer PinBuffer(byte[] buffer, int offset, out IntPtr address) {
        PinnedBuffer pinned = new PinnedBuffer(buffer);
        address = pinned.GetOffsetAddress(offset);
        return pinned;
    }

    public IntPtr GetAddress() {
        return this.handle.AddrOfPinnedObject();
    }

    /// <summary>
    /// The offset is added in bytes to the pinned object's address.
    /// </summary>
    public IntPtr GetOffsetAddress(int offset) {
        IntPtr address = this.GetAddress();
        if (offset != 0) {
            address = new IntPtr(address.ToInt64() + offset);
        }
        return address;
    }

    /// <summary>
    /// Resetting the handle makes a second Dispose on the same variable do nothing. A copy of the
    /// struct still holds the old handle, so only one copy should be disposed.
    /// </summary>
    public void Dispose() {
        if (this.handle.IsAllocated) {
            this.handle.Free();
            this.handle = default(GCHandle);
        }
    }
}
