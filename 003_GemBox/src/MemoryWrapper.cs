/*
 * Presents a byte Memory as a MemoryManager of T0. Dispose and Unpin do nothing, so releasing or
 * unpinning through the wrapper leaves the underlying memory untouched.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed class MemoryWrapper<T0> : MemoryManager<T0> where T0 : unmanaged {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Memory<byte> memory;
    public MemoryWrapper(Memory<byte> memory) {
        this.memory = memory;
    }
    protected override void Dispose(bool disposing) {
    }
    public override void Unpin() {
    }
}
