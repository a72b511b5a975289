/*
 * Views a byte buffer as unmanaged T elements over the same bytes without copying; it owns
 * nothing, so disposal and unpinning do nothing.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable

internal sealed class CastMemoryManager<T> : MemoryManager<T>
    where T : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Memory<byte> memory;

    public CastMemoryManager(Memory<byte> memory)
    {
        this.memory = memory;
    }

    protected override void Dispose(bool disposing)
    {
    }

    public override Span<T> GetSpan()
    {
        return MemoryMarshal.Cast<byte, T>(this.memory.Span);
    }

    public override MemoryHandle Pin(int elementIndex = 0)
    {
        // elementIndex counts T elements, so it is scaled to bytes; for a 4-byte T, index 3 pins
        // from byte 12.
        return this.memory.Slice(elementIndex * Unsafe.SizeOf<T>()).Pin();
    }

    public override void Unpin()
    {
    }
}
