/*
 * Presents a pooled byte buffer as memory of an unmanaged element type through CastMemoryManager,
 * keeping the byte owner so it can be released.
 */
using System.Buffers;
using System.Diagnostics;

sealed class PooledMemoryOwner<T> : IMemoryOwner<T> where T : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly IMemoryOwner<byte> _owner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly CastMemoryManager<T> _manager;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool _disposed;

    public PooledMemoryOwner(IMemoryOwner<byte> a)
    {
        _owner = a;
        _manager = new CastMemoryManager<T>(a.Memory);
    }

    public System.Memory<T> Memory
    {
        get
        {
            return _manager.Memory;
        }
    }

    void Dispose(bool a)
    {
        // Only the first disposal releases the byte owner; later calls change nothing.
        if (_disposed == false)
        {
            if (a == true)
            {
                _owner.Dispose();
            }
            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
