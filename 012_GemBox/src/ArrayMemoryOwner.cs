/*
 * Wraps a caller-supplied array as owned memory whose span covers only its first length elements.
 * GetArrayObject returns that same array rather than a copy, and disposal takes no action, so the
 * array stays usable afterwards.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ArrayMemoryOwner<T> : MemoryOwnerBase<T>
  where T : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    /// <summary>
    /// length may be below buffer.Length; if it is negative or greater than buffer.Length, GetSpan
    /// throws.
    /// </summary>
    public ArrayMemoryOwner(T[] buffer, int length)
    {
        this.buffer = buffer;
        this.length = length;
    }

    public ArrayMemoryOwner(T[] buffer)
      : this(buffer, buffer.Length)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T[] Buffer
    {
        get
        {
            return this.buffer;
        }
    }

    public int GetLength()
    {
        return this.length;
    }

    public override Span<T> GetSpan()
    {
        return new Span<T>(this.Buffer, 0, this.GetLength());
    }

    protected override void Dispose(bool disposing)
    {
    }

    protected override object GetArrayObject()
    {
        return (object) this.Buffer;
    }
}
