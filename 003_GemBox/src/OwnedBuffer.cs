using System;

internal sealed class OwnedBuffer : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Buffers.IMemoryOwner<byte> memoryOwner;
    public OwnedBuffer()
    {
    }
    public void Dispose()
    {
        memoryOwner?.Dispose();
    }
}
