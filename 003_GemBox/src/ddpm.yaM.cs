using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a read-only segment of an array of objects that can be accessed by an index. Provides an enumerator.
/// </summary>
/// <typeparam name="T0">The type of elements.</typeparam>
internal readonly struct ValueSlice<T0> : IEnumerable<T0> where T0 : struct
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0[] values;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int offset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;
	
	/// <summary>
	/// Initializes a new instance of the structure by using the specified array.
	/// </summary>
	/// <param name="values">Array of elements from which the elements will be selected.</param>
	public ValueSlice(T0[] values) : this(values, 0, values.Length)
	{
	}

	/// <summary>
	/// Initializes a new instance of the structure by using the specified array and the index of the first element to be included and the number of elements.
	/// </summary>
	/// <param name="values">The buffer from which the first and following consecutive elements begin reading.</param>
	/// <param name="offset">The index of the first element to be included in the new instance.</param>
	/// <param name="count">The number of elements to include in the new instance.</param>
	public ValueSlice(T0[] values, int offset, int count)
	{
		this.values = values;
		this.offset = offset;
		this.count = count;
	}
	
	/// <summary>
	/// Creates an empty array.
	/// </summary>
	/// <returns>An empty array.</returns>
	public static ValueSlice<T0> Empty()
    {
		// Each call allocates a new zero-length array.
		return new ValueSlice<T0>(new T0[0]);
    }

	/// <summary>
	/// Gets the index of the first element of the array.
	/// </summary>
	public int GetOffset()
	{
		return this.offset;
	}

	/// <summary>
	/// Returns the number of elements in the array.
	/// </summary>
	public int GetLength()
	{
		return this.count;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Span<T0> AsSpan()
	{
		return new Span<T0>(this.values, this.GetOffset(), this.GetLength());
    }

	/// <summary>
	/// Gets a reference to the element at the specified index in the segment.
	/// </summary>
	/// <param name="index">The index of the element to get.</param>
	/// <returns>A reference to the element at the specified index.</returns>
	[IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ref T0 this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			// Indexes from the span start without a range check, so an index outside 0..count-1
			// reads or writes outside the slice. The returned ref allows writes despite the
			// read-only struct.
			return ref Unsafe.Add<T0>(ref MemoryMarshal.GetReference<T0>(this.AsSpan()), index);
		}
	}

	public static implicit operator ffl<T0>(ValueSlice<T0> value)
	{
		return new ffl<T0>(value.values, value.GetOffset(), value.GetLength());
	}

	public static implicit operator ValueSlice<T0>(T0[] value)
	{
		return new ValueSlice<T0>(value, 0, value.Length);
	}

	/// <summary>
	/// Copies the portion of current instance to another instance array of the same type and size.
	/// </summary>
	/// <param name="destination">Destination array segment.</param>
	public void CopyTo2(ValueSlice<T0> destination)
    {
		this.AsSpan().CopyTo(destination.AsSpan());
	}

	/// <summary>
	/// Fills the portion of current instance with a specified value.
	/// </summary>
	/// <param name="value">The value to assign to each element of the array range.</param>
	public void Fill2(T0 value)
    {
		this.AsSpan().Fill(value);
	}

	/// <summary>
	/// Retrieves a segment of values from current instance.
	/// </summary>
	/// <param name="offset">The index of the first element to be included in the new instance.</param>
	/// <param name="count">The number of elements to include in this segment.</param>
	/// <returns>Returns read-only array buffer segment.</returns>
	public ValueSlice<T0> Slice(int offset, int count)
	{
		// The offset is taken relative to this slice's offset, so slicing a slice stacks offsets.
		return new ValueSlice<T0>(this.values, this.offset + offset, count);
	}

	public IEnumerator<T0> GetEnumerator()
    {
		return new SliceEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
    {
		return new SliceEnumerator(this);
	}

	/// <summary>
	/// Iterates the slice's window of the array, so the index runs from offset to offset+count.
	/// </summary>
	internal struct SliceEnumerator : IEnumerator<T0>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0[] values;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int start;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		internal SliceEnumerator(ValueSlice<T0> array)
		{
			this.values = array.values;
			this.start = array.GetOffset();
			this.end = array.GetOffset() + array.GetLength();
			// Starts one before the first element, so the first MoveNext lands on it.
			this.index = array.GetOffset() - 1;
		}

		public T0 Current
		{
			get
			{
				if (this.index < this.start)
					ThrowNotStarted();
				if (this.index >= this.end)
					ThrowFinished();
				return this.values[this.index];
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
        {
			get
            {
				return this.Current;
            }
        }

		public bool MoveNext()
		{
			// The index stops at end, so repeated MoveNext calls after the end do not overflow.
			if (this.index < this.end) {
				this.index++;
				return this.index < this.end;
			}
			return false;
		}

		void IEnumerator.Reset()
		{
			this.index = this.start - 1;
		}

		public void Dispose()
		{
		}

		private static void ThrowNotStarted()
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535607170));
		}

		private static void ThrowFinished()
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535606400));
		}
	}
}
