using System;
using System.Buffers;
using System.Diagnostics;

/// <summary>
/// Provides a <see cref="Span{T}"/> over an array rented from <see cref="ArrayPool{T}.Shared"/>.
/// </summary>
/// <typeparam name="T">The type of the <see cref="Span{T}"/> items.</typeparam>
internal ref struct PooledBuffer<T>
{
    /// <summary>
    /// The rented array backing the <see cref="Span{T}"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T[] array;

    /// <summary>
    /// The used length of the rented array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int length;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="length">The length of <see cref="Span{T}"/> to rent from the <see cref="ArrayPool{T}.Shared"/>.</param>
    public PooledBuffer(int length)
    {
        // A struct constructor must assign every field before an instance method such as SetLength
        // may be called.
        this = default;
        SetLength(length);
        // The pool may return a longer array. The requested length is kept separately, and AsSpan
        // exposes only that many items.
        this.array = ArrayPool<T>.Shared.Rent(length);
    }

    /// <summary>
    /// Gets the length of the used region.
    /// </summary>
    public readonly int GetLength()
    {
        return this.length;
    }

    /// <summary>
    /// Sets the length of the used region.
    /// </summary>
    /// <param name="length">The length of the used region.</param>
    public void SetLength(int length)
    {
        this.length = length;
    }

    /// <summary>
    /// Gets the underlying rented array.
    /// </summary>
    /// <returns>The underlying rented array.</returns>
    internal T[] GetArray()
    {
        return this.array;
    }

    /// <summary>
    /// Gets the used region of the rented array as a <see cref="Span{T}"/>.
    /// </summary>
    /// <returns>The used region of the rented array.</returns>
    public Span<T> AsSpan()
    {
        // SetLength does not check against the array. A length beyond the rented array makes
        // AsSpan throw ArgumentOutOfRangeException.
        return this.array.AsSpan(0, this.GetLength());
    }

    /// <summary>
    /// Returns the rented array to the <see cref="ArrayPool{T}.Shared"/>.
    /// </summary>
    public void Return()
    {
        // Copies of this struct share the same array, so only one of them may return it, and only
        // once.
        ArrayPool<T>.Shared.Return(this.array);
    }
}
