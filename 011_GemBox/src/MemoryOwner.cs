/*
 * Wraps an array segment, usually rented from an ArrayPool, and records whether that array has to
 * go back to the pool. The Create overloads either rent a new array or wrap an existing one.
 * Resize shrinks the segment in place, widens it inside the same array, or swaps in a larger
 * rental. Clone copies into a new rental, and Dispose returns a rented array once and then empties
 * the segment.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed class MemoryOwner<T> : BufferLease<T>, IPooledBytesOwner<T>, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isRented;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isDisposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayPool<T> pool;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ArraySegment<T> arraySegment;

    private MemoryOwner(ArrayPool<T> pool, ArraySegment<T> array, bool isRented = false)
    {
        this.isRented = isRented;
        this.arraySegment = array;
        this.pool = pool;
    }

    public ArrayPool<T> GetPool()
    {
        return pool;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ArraySegment<T> Segment
    {
        get { return arraySegment; }
        private set { arraySegment = value; }
    }

    public static BufferLease<T> Create(IPooledBytesOwner<T> owner)
    {
        // The wrapper is created as not rented, so disposing it never returns the other owner's
        // array.
        return Create(owner.Data, owner.GetPool(), false);
    }

    public static BufferLease<T> Create(int minimumBufferSize, ArrayPool<T> pool, bool clearArray)
    {
        if (pool == null)
            pool = ArrayPool<T>.Shared;

        // Rent can return an array longer than requested, so the segment is cut to exactly
        // minimumBufferSize.
        var array = new ArraySegment<T>(pool.Rent(minimumBufferSize), 0, minimumBufferSize);

        if (clearArray)
            System.Array.Clear(array.Array, 0, minimumBufferSize);

        return Create(array, pool, true);
    }

    public static BufferLease<T> Create(T[] array, int offset, int count, ArrayPool<T> pool, bool isRented)
    {
        // A caller-supplied array counts as rented only when a pool was passed; with pool null the
        // Shared pool is stored, but the array is never returned to it.
        return new MemoryOwner<T>(pool ?? ArrayPool<T>.Shared, new ArraySegment<T>(array, offset, count), isRented && pool != null);
    }

    public static BufferLease<T> Create(ArraySegment<T> arraySegment, ArrayPool<T> pool, bool isRented)
    {
        return new MemoryOwner<T>(pool ?? ArrayPool<T>.Shared, arraySegment, isRented && pool != null);
    }


    private void ReturnData()
    {
        if (this.isRented)
            pool.Return(this.arraySegment.Array);
    }

    public void Resize(int newSize, bool clearArray = false)
    {
        // Four cases: same size does nothing; smaller trims the count; a size that still fits the
        // backing array widens in place; anything larger rents a new array. Example: offset 0,
        // count 100, array length 128: size 120 reuses the array, size 200 rents.
        if (newSize == this.arraySegment.Count)
            return;

        if (newSize < this.arraySegment.Count)
            this.arraySegment = new ArraySegment<T>(this.arraySegment.Array, this.arraySegment.Offset, newSize);
        else if (newSize <= this.arraySegment.Array.Length)
        {
            var offset = this.arraySegment.Offset;

            // The widened segment always starts at index 0. Only when clearArray is set and the
            // old segment started later are its elements moved down to index 0.
            if (clearArray && offset > 0)
            {
                var array = this.arraySegment.Array;
                var count = this.arraySegment.Count;

                for (var i = 0; i < count; i++)
                    array[i] = array[i + offset];
            }

            this.arraySegment = new ArraySegment<T>(this.arraySegment.Array, 0, newSize);
        }
        else if (clearArray)
        {
            var newArray = this.pool.Rent(newSize);

            // Array.Copy works in elements, so the count is right for any T.
            System.Array.Copy(this.arraySegment.Array, this.arraySegment.Offset, newArray, 0, this.arraySegment.Count);

            // The old array is returned only after the copy, so it is not handed to another renter
            // while it is still being read.
            ReturnData();

            this.isRented = true;
            this.arraySegment = new ArraySegment<T>(newArray, 0, newSize);
        }
        else
        {
            // In this branch the old contents are not copied into the new array.
            ReturnData();

            this.isRented = true;
            this.arraySegment = new ArraySegment<T>(this.pool.Rent(newSize), 0, newSize);
        }
    }

    public BufferLease<T> Clone(int? newSize = null)
    {
        // The new buffer is rented without clearing, so any part not covered by the copy may hold
        // leftover data until the clear below.
        var newOwner = MemoryOwner<T>.Create(newSize ?? this.arraySegment.Count, this.pool, false);

        var copyCount = Math.Min(this.arraySegment.Count, newOwner.Data.Count);
        Array.Copy(this.arraySegment.Array, this.arraySegment.Offset, newOwner.Data.Array, 0, copyCount);

        // With newSize null or not larger than the current count, the copy already filled the
        // whole new segment. Example: count 10, newSize 5 copies 5 items and returns.
        if (!(newSize > this.arraySegment.Count))
            return newOwner;

        // Example: count 10, newSize 16 copies 10 items and zeroes slots 10 to 15.
        Array.Clear(newOwner.Data.Array, this.arraySegment.Count, (int)newSize - this.arraySegment.Count);
        return newOwner;
    }

    public void Dispose()
    {
        // The isDisposed guard makes sure a rented array is returned once, however many times
        // Dispose is called.
        if (!this.isDisposed)
        {
            this.isDisposed = true;

            ReturnData();

            this.arraySegment = new ArraySegment<T>();
        }

        GC.SuppressFinalize(this);
    }
}
