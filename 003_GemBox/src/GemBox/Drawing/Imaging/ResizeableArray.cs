/*
 * Holds an ArraySegment over a pooled array that can grow or shrink. Resize reuses the current
 * array while it is large enough and otherwise rents a new one. The old array is returned to the
 * pool only when this instance owns it.
 */
using System;
using System.Buffers;

namespace GemBox.Drawing.Imaging;

internal class ResizeableArray<T> : IResizeableArray<T>
{
  /// <summary>
  /// When set, ReturnArray gives Value.Array back to ArrayPool, both when Resize replaces the array
  /// and on Dispose.
  /// </summary>
  private bool ownsArray;
  private bool disposed;

  public ArrayPool<T> ArrayPool { get; }
  public ArraySegment<T> Value { get; private set; }

  private ResizeableArray(ArrayPool<T> arrayPool, ArraySegment<T> value, bool ownsArray = false)
  {
    this.ownsArray = ownsArray;
    this.Value = value;
    this.ArrayPool = arrayPool;
  }
  
  /// <inheritdoc />
  public static IResizeableArray<T> Create(IArrayContainer<T> arrayContainer) =>
    Create(arrayContainer.Value, arrayContainer.ArrayPool);

  public static IResizeableArray<T> Create(int size = 0, ArrayPool<T>? arrayPool = null)
  {
    arrayPool ??= ArrayPool<T>.Shared;
    return Create(new ArraySegment<T>(arrayPool.Rent(size), 0, size), arrayPool, ownsArray: true);
  }
  
  public static IResizeableArray<T> Create(ArraySegment<T> value, ArrayPool<T>? arrayPool = null,
    bool ownsArray = false)
  {
    // Ownership is granted only when a pool was passed explicitly. Create(size) always passes one,
    // so arrays it rents are owned.
    return new ResizeableArray<T>(arrayPool ?? ArrayPool<T>.Shared, value, ownsArray && arrayPool != null);
  }

  private void ReturnArray()
  {
    // Return.

    if (this.ownsArray)
      ArrayPool.Return(this.Value.Array!);
  }

  /// <inheritdoc />
  public void Resize(int newSize, bool keepContents = false)
  {
    // Check.

    if (newSize == Value.Count)
      return;

    // Shrinking keeps the same array and offset and only shortens Count.
    if (newSize < Value.Count)
    {
      Value = new ArraySegment<T>(Value.Array!, Value.Offset, newSize);
    }
    else if (newSize <= Value.Array!.Length)
    {
      int oldOffset = Value.Offset;
      // Growing within the array resets the offset to 0. With keepContents the old elements move
      // down first; for example, offset 2 and count 3 move items 2..4 to 0..2. Copying in
      // ascending order is correct because items move to lower indices.
      if (keepContents && oldOffset > 0)
      {
        // Shift in previous contents to the beginning.

        int count = Value.Count;
        var array = Value.Array;
        for (int i = 0; i < count; i++)
          array[i] = array[i + oldOffset];
      }

      Value = new ArraySegment<T>(Value.Array, 0, newSize);
    }
    else
    {
      // Return.

      if (keepContents)
      {
        // Copy over the contents.

        var newArray = ArrayPool.Rent(newSize);
        // Array.Copy counts elements, so these copies are correct for any T.
        Array.Copy(Value.Array, Value.Offset, newArray, 0, Value.Count);
        
        // The old array is returned only after its contents have been copied.
        this.ReturnArray();
        Value = new ArraySegment<T>(newArray, 0, newSize);
      }
      else
      {
        this.ReturnArray();
        Value = new ArraySegment<T>(ArrayPool.Rent(newSize), 0, newSize);
      }
    }
  }

  /// <summary>
  /// Always produces a new owned, pooled array and copies the smaller of the two counts; for
  /// example, Clone(2) of five items copies two.
  /// </summary>
  public IResizeableArray<T> Clone(int? newSize = null) {
    // Create.

    var clone = Create(newSize ?? Value.Count, ArrayPool);

    // Copy.

    int copySize = Math.Min(Value.Count, clone.Value.Count);
    Array.Copy(Value.Array!, Value.Offset, clone.Value.Array!, 0, copySize);

    return clone;
  }

  /// <inheritdoc />
  public void Dispose()
  {
    // Check.

    if (!disposed)
    {
      // Cleanup.

      disposed = true;

      // Return.

      this.ReturnArray();
    }

    // The disposed flag stops a second Dispose from returning the same array twice.
    GC.SuppressFinalize(this);
  }
}
