/*
 * Holds an optional memory owner and disposes it if one is set. With none set, Dispose does
 * nothing.
 */
using System.Buffers;
using System.Diagnostics;

sealed class MemoryOwnerHolder : System.IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IMemoryOwner<byte> owner;

    public MemoryOwnerHolder()
    {
    }

    public void Dispose() => owner?.Dispose();
}
