/*
 * Exposes a Memory<byte> as memory of an unmanaged T by reinterpreting its bytes. The wrapper owns
 * nothing, so Dispose and Unpin do nothing.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class MemoryWrapper<T> : MemoryManager<T> where T : unmanaged {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Memory<byte> memory;

    public MemoryWrapper(Memory<byte> memory) {
        this.memory = memory;
    }

    protected override void Dispose(bool disposing) {}

    public override Span<T> GetSpan() {
        // Cast yields byteLength / sizeof(T) elements and drops any leftover bytes. For example,
        // 10 bytes with a 4-byte T give 2 elements.
        return MemoryMarshal.Cast<byte, T>(memory.Span);
    }

    public override MemoryHandle Pin(int elementIndex = 0) {
        // The element index is turned into a byte offset before pinning the underlying bytes.
        return memory.Slice(elementIndex * Unsafe.SizeOf<T>()).Pin();
    }

    public override void Unpin() {}
}
