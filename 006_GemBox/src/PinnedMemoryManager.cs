using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal abstract class PinnedMemoryManager<T> : MemoryManager<T> where T : struct
{
    protected abstract object CreateBackingObject();

    protected PinnedMemoryManager()
    {
    }

    /// <summary>
    /// The backing object is pinned lazily on the first Pin, and later calls reuse the same handle
    /// until the last matching Unpin frees it.
    /// GCHandle.Alloc with Pinned throws for objects that are not blittable.
    /// </summary>
    public override MemoryHandle Pin(int elementIndex = 0)
    {
        if (!pinHandle.IsAllocated)
            pinHandle = GCHandle.Alloc(CreateBackingObject(), GCHandleType.Pinned);
        pinCount++;

        unsafe
        {
            // elementIndex is counted in T elements, not bytes. Passing this as the pinnable means
            // disposing the MemoryHandle calls Unpin here. The handle inside MemoryHandle stays
            // default, so this class owns the single GCHandle.
            return new MemoryHandle(Unsafe.Add<T>(pinHandle.AddrOfPinnedObject().ToPointer(), elementIndex), default(GCHandle), this);
        }
    }

    public override void Unpin()
    {
        // Calling this when nothing is pinned does nothing.
        if (pinHandle.IsAllocated && --pinCount <= 0)
        {
            pinCount = 0;
            pinHandle.Free();
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GCHandle pinHandle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int pinCount;
}
