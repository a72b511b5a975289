/*
 * Wraps a pinned GCHandle so a managed object, such as a byte array, stays at a fixed address
 * whose raw value can be handed on. Dispose releases the pin.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace GemBox.Imaging
{
    internal struct PinnedBuffer : IDisposable
    {
        private GCHandle handle;

        public PinnedBuffer(object value) : this(GCHandle.Alloc(value, GCHandleType.Pinned))
        {
        }

        private PinnedBuffer(GCHandle handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// The returned address is a byte offset into the array and stays valid only until the
        /// returned buffer is disposed.
        /// </summary>
        public static PinnedBuffer PinArray(byte[] array, int offset, out nint address)
        {
            var pin = new PinnedBuffer(array);
            address = pin.GetOffsetAddress(offset);

            return pin;
        }

        public nint GetAddress() => handle.AddrOfPinnedObject();

        public nint GetOffsetAddress(int offset)
        {
            IntPtr addr = GetAddress();
            if (offset != default)
                addr = new(addr.ToInt64() + offset);

            return addr;
        }

        public void Dispose()
        {
            if (handle.IsAllocated)
            {
                handle.Free();
                // Resetting the handle makes a second Dispose on the same instance a no-op.
                handle = default;
            }
        }
    }
}
