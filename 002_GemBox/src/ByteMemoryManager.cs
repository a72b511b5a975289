/*
 * Exposes a byte Memory as a MemoryManager of an unmanaged element type by reinterpreting the same
 * bytes. Dispose and Unpin are empty, so the manager releases nothing.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class ByteMemoryManager<T0> : MemoryManager<T0> where T0 : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Memory<byte> memory;

    public ByteMemoryManager(Memory<byte> memory)
    {
        this.memory = memory;
    }

    protected override void Dispose(bool disposing)
    {
    }

    public override Span<T0> GetSpan()
    {
        // MemoryMarshal.Cast drops trailing bytes that do not fill a whole element. For example,
        // 10 bytes viewed as 4-byte elements give 2.
        return MemoryMarshal.Cast<byte, T0>(memory.Span);
    }

    public override MemoryHandle Pin(int elementIndex = 0)
    {
        // The element index becomes a byte offset, so with a 4-byte T0, index 3 pins from byte 12.
        return memory.Slice(elementIndex * Unsafe.SizeOf<T0>()).Pin();
    }

    public override void Unpin()
    {
    }
}
