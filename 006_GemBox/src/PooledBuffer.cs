/*
 * Rents an array from the shared pool and exposes only its first length elements, since Rent may
 * return a larger array. The length must not exceed the array's size. Release returns the array
 * uncleared, and the buffer must not be used afterwards.
 */
using System;
using System.Buffers;

internal ref struct PooledBuffer<T>
{
    private readonly T[] array;
    private int length;

    public PooledBuffer(int length) : this()
    {
        SetLength(length);
        array = ArrayPool<T>.Shared.Rent(length);
    }

    public readonly int GetLength()
    {
        return length;
    }

    public void SetLength(int value)
    {
        length = value;
    }

    internal T[] GetArray()
    {
        return array;
    }

    public Span<T> AsSpan()
    {
        return array.AsSpan().Slice(0, GetLength());
    }

    public void Release()
    {
        ArrayPool<T>.Shared.Return(array, false);
    }
}
