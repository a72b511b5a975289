using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// A buffer which is backed by an array segment, optionally rented from an <see cref="ArrayPool{T}"/>.
/// The buffer supports resizing.
/// </summary>
/// <typeparam name="T">The type of the elements in the buffer.</typeparam>
internal sealed class BufferFactory<T> : MemoryBuffer<T>, PixelBuffer<T>, IDisposable
{
    /// <summary>
    /// True when this instance owns Segment.Array and must give it back to the pool on Resize or
    /// Dispose.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool returnToPool;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayPool<T> pool;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ArraySegment<T> segment;

    #region constructors

    private BufferFactory(ArrayPool<T> arrayPool, ArraySegment<T> buffer, bool returnToArrayPool = false)
    {
        this.returnToPool = returnToArrayPool;
        this.Segment = buffer;
        this.pool = arrayPool;
    }

    #endregion

    /// <summary>
    /// The pool is never null, because every creation path substitutes ArrayPool&lt;T&gt;.Shared
    /// for null.
    /// </summary>
    [SpecialName]
    public ArrayPool<T> GetPool()
    {
        return this.pool;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ArraySegment<T> Segment
    {
        get => this.segment;
        private set => segment = value;
    }

    /// <summary>
    /// Instantiates a <see cref="BufferFactory{T}"/> instance based on
    /// the segment and pool of the specified buffer.
    /// </summary>
    /// <param name="buffer">The buffer that specifies the settings.</param>
    /// <returns>
    /// A buffer sharing the segment and pool of the specified buffer.
    /// </returns>
    public static MemoryBuffer<T> Wrap(PixelBuffer<T> buffer)
    {
        // The wrapper never returns the array to the pool, so returning it stays the job of the
        // buffer that owns it.
        return BufferFactory<T>.Wrap(buffer.Segment, buffer.GetPool(), false);
    }

    /// <summary>
    /// Instantiates a <see cref="BufferFactory{T}"/> instance over a rented array.
    /// </summary>
    /// <param name="size">The number of items of type `<typeparamref name="T"/>` that the instance is able to fit.</param>
    /// <param name="arrayPool">The <see cref="ArrayPool{T}"/> to use when renting or returning arrays.</param>
    /// <param name="clearArray">Indicates whether the rented array should be cleared.</param>
    /// <returns>
    /// A buffer backed by a segment of a rented array sized to hold <paramref name="size"/> items.
    /// </returns>
    public static MemoryBuffer<T> Rent3(int size, ArrayPool<T> arrayPool, bool clearArray)
    {
        arrayPool ??= ArrayPool<T>.Shared;

        // Create a new array segment over a rented array.
        var arrayBuffer = new ArraySegment<T>(arrayPool.Rent(size), 0, size);

        // Clear the array if necessary.
        if (clearArray)
        {
            // Only the first size items are cleared; any extra length the pool hands out keeps its
            // old contents.
            Array.Clear(arrayBuffer.Array!, 0, size);
        }

        // After ??= the pool is non-null, so this buffer always owns the rented array.
        return BufferFactory<T>.Wrap(arrayBuffer, arrayPool, returnToArrayPool: true);
    }

    /// <summary>
    /// Instantiates a <see cref="BufferFactory{T}"/> instance.
    /// </summary>
    /// <param name="array">An array containing the data.</param>
    /// <param name="offset">The offset of the buffer in the specified array.</param>
    /// <param name="count">The element count of the buffer in the specified array.</param>
    /// <param name="arrayPool">The <see cref="ArrayPool{T}"/> to use when renting or returning arrays.</param>
    /// <param name="returnToArrayPool">Indicates whether the segment's array should be returned to the array pool on disposal.</param>
    /// <returns>An instance of type <see cref="BufferFactory{T}"/>.</returns>
    public static MemoryBuffer<T> Wrap(T[] array, int offset, int count, ArrayPool<T> arrayPool, bool returnToArrayPool)
    {
        // With a null pool, a caller's array is never put into Shared, even when returnToArrayPool
        // is true.
        return new BufferFactory<T>(
            // Ensure that a non-null instance of type ArrayPool<T> is available.
            arrayPool ?? ArrayPool<T>.Shared,
            new ArraySegment<T>(array, offset, count),
            // Return the array to the array pool only if a pool was given.
            returnToArrayPool && arrayPool is not null
        );
    }

    /// <summary>
    /// Instantiates a <see cref="BufferFactory{T}"/> instance.
    /// </summary>
    /// <param name="arraySegment">An instance of type <see cref="ArraySegment{T}"/> containing the data.</param>
    /// <param name="arrayPool">The <see cref="ArrayPool{T}"/> to use when renting or returning arrays.</param>
    /// <param name="returnToArrayPool">Indicates whether the segment's array should be returned to the array pool on disposal.</param>
    /// <returns>An instance of type <see cref="BufferFactory{T}"/>.</returns>
    public static MemoryBuffer<T> Wrap(ArraySegment<T> arraySegment, ArrayPool<T> arrayPool, bool returnToArrayPool)
    {
        return new BufferFactory<T>(
            // Ensure that a non-null instance of type ArrayPool<T> is available.
            arrayPool ?? ArrayPool<T>.Shared,
            arraySegment,
            // Return the array to the array pool only if a pool was given.
            returnToArrayPool && arrayPool is not null
        );
    }

    /// <summary>
    /// Returns the array to the <see cref="ArrayPool{T}"/> if desired.
    /// </summary>
    private void ReturnArray()
    {
        // After this call the old array may be handed out again, so Segment must be replaced
        // before it is used.
        if (this.returnToPool)
        {
            this.GetPool().Return(Segment.Array!);
        }
    }

    #region actions (resize, copy)

    /// <summary>
    /// Resizes the buffer.
    /// </summary>
    /// <param name="newSize">The number of items of type `<typeparamref name="T"/>` that the instance should be able to fit.</param>
    /// <param name="copyContent">Indicates whether the old content of the instance should be preserved.</param>
    public void Resize(int newSize, bool copyContent = false)
    {
        // If the new size doesn't vary from the current one . . .
        if (newSize == Segment.Count)
        {
            // . . . don't do anything.
            return;
        }

        // If the new size is less than the current one . . .
        if (newSize < Segment.Count)
        {
            // . . . make do with the current array and decrease the segment's count to the specified new size.
            Segment = new ArraySegment<T>(Segment.Array!, Segment.Offset, newSize);
            // Shrinking keeps the array and offset; items past newSize stay in the array.
            return;
        }

        // If the new size fits into the current array . . .
        if (newSize <= Segment.Array!.Length)
        {
            // If the contents of the resized instance should be copied . . .
            if (copyContent && Segment.Offset > 0)
            {
                // Move the contents of the segment to the beginning of the array.
                System.Array.Copy(Segment.Array, Segment.Offset, Segment.Array, 0, Segment.Count);
            }

            // Keep the array and set the segment's count to the specified new size.
            Segment = new ArraySegment<T>(Segment.Array!, 0, newSize);
            // The offset resets to 0 here. Without copyContent the data is not moved: with offset
            // 4, count 4 and Resize(10), the old items remain at indexes 4..7 of the new segment.
            return;
        }

        /* The following code is only executed when the new size is greater
            than the array's length. */

        // If the contents of the resized instance should be copied . . .
        if (copyContent)
        {
            // . . . get another array from the array pool . . .
            var newArray = GetPool().Rent(newSize);

            // . . . copy the actual content to the beginning of the new array . . .
            System.Array.Copy(Segment.Array, Segment.Offset, newArray, 0, Segment.Count);

            // . . . return the old array to the array pool (if desired) . . .
            ReturnArray();

            // . . . set the flag (that instructs the instance to return its array to the array pool) to true . . .
            returnToPool = true;

            // . . . and create a new segment around the new array which contains the specified amount of items.
            Segment = new ArraySegment<T>(newArray, 0, newSize);

            // The new array is always owned from here on. A buffer that only wrapped someone
            // else's array leaves the old array alone but returns the new one.
            return;
        }

        // Return the old array to the array pool (if desired).
        ReturnArray();

        // Set the flag (that instructs the instance to return its array to the array pool) to true.
        returnToPool = true;

        // Create a new segment around the new array (including the specified amount of items).
        Segment = new ArraySegment<T>(GetPool().Rent(newSize), 0, newSize);
    }

    /// <summary>
    /// Clones the <see cref="BufferFactory{T}"/> instance.
    /// </summary>
    /// <param name="size">The number of items of type `<typeparamref name="T"/>` that the cloned instance has the capacity for.</param>
    /// <returns>A clone of the current instance.</returns>
    public MemoryBuffer<T> Rent2(int? size = null)
    {
        // Create a new buffer.
        var instance = BufferFactory<T>.Rent3(size ?? Segment.Count, GetPool(), false);

        // Get the minimum of the source's length and the clone's length.
        var count = Math.Min(Segment.Count, instance.Segment.Count);

        // Copy the content.
        System.Array.Copy(Segment.Array!, Segment.Offset, instance.Segment.Array!, 0, count);

        // If the size of the clone is greater than the one of the source . . .
        if (size > Segment.Count)
        {
            // . . . clear the respective part of the array.
            Array.Clear(instance.Segment.Array!, Segment.Count, size.Value - Segment.Count);
        }

        // Return the instance.
        return instance;
    }

    #endregion

    /// <summary>
    /// Dispose may be called repeatedly; the segment is reset, so Count is 0 afterwards.
    /// </summary>
    public void Dispose()
    {
        if (!this.disposed)
        {
            // The flag is set before returning the array so that a second call cannot return it
            // twice.
            this.disposed = true;

            // Return the array to the array pool (if desired).
            this.ReturnArray();

            // Reset the segment.
            Segment = default;
        }

        System.GC.SuppressFinalize(this);
    }
}
