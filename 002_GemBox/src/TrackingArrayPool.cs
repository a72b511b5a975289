using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// An ArrayPool where all <see cref="Rent"/>ed arrays are <see cref="ArrayPool{T}.Return"/>ed on <see cref="Dispose"/>.
/// </summary>
internal sealed class TrackingArrayPool<T> : ArrayPool<T>, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayPool<T> _arrayPool;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<T[]> _localPooledArrays = new List<T[]>();

    public TrackingArrayPool() : this(Shared)
    {
    }

    /// <param name="arrayPool">Base pool.</param>
    public TrackingArrayPool(ArrayPool<T> arrayPool)
    {
        _arrayPool = arrayPool;
    }
    
    public override T[] Rent(int size)
    {
        var pooledArray = _arrayPool.Rent(size);
        _localPooledArrays.Add(pooledArray);
        return pooledArray;
    }

    /// <summary>
    /// Ignored, so a rented array stays tracked and usable until Dispose, whatever clearArray says.
    /// </summary>
    public override void Return(T[] pooledArray, bool clearArray = false)
    {
        // nothing as we will return them all in Dispose.
    }

    /// <summary>
    /// Returns every rented array uncleared, then empties the list so a second Dispose returns
    /// nothing twice. No rented array may be used afterwards.
    /// </summary>
    public void Dispose()
    {
        foreach (var pooledArray in _localPooledArrays)
            _arrayPool.Return(pooledArray, false);

        _localPooledArrays.Clear();
    }
}
