using System;
using System.Buffers;
using System.Diagnostics;

/// <summary>
/// Provides memory management on memory owned by someone else.
/// </summary>
internal sealed class ByteMemoryManager<T> : MemoryManager<T> where T : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Memory<byte> memory;

    public ByteMemoryManager(Memory<byte> memory)
    {
        this.memory = memory;
    }

    /// <summary>
    /// The memory belongs to the caller, so there is nothing to release or unpin.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    }

    public override void Unpin()
    {
    }
}
