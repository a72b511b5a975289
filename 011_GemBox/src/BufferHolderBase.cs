/*
 * Holds an optional pooled byte buffer that the holder owns and disposes on Dispose; subclasses
 * can override DisposeCore to release more.
 */
using System;
using System.Buffers;

internal abstract class BufferHolderBase : IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IMemoryOwner<byte> buffer;

    protected BufferHolderBase()
    {
    }

    public IMemoryOwner<byte>? GetBuffer() => buffer;

    public void SetBuffer(IMemoryOwner<byte>? a) => buffer = a;

    /// <summary>
    /// Runs at most once because of the disposed flag; the buffer is released only when a is true,
    /// as it is when called from Dispose.
    /// </summary>
    protected virtual void DisposeCore(bool a)
    {
        if (disposed)
        {
            return;
        }

        if (a)
        {
            GetBuffer()?.Dispose();
        }

        disposed = true;
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
