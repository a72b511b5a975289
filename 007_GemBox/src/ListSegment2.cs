using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// A read-only view of count items of an ItemList, starting at offset. Indexes are not checked
/// against count, so only the source list bounds apply.
/// </summary>
internal readonly struct ListSegment2<T0> : IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable, IReadOnlyList<T0>, IReadOnlyCollection<T0>, IEquatable<ListSegment2<T0>>
{
	public struct Enumerator2 : IEnumerator<T0>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ItemList<T0> source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private T0 current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		/// <summary>
		/// end is exclusive: offset 2 with count 3 visits indexes 2, 3 and 4.
		/// </summary>
		internal Enumerator2(ListSegment2<T0> segment)
		{
			source = segment.source;
			start = segment.offset;
			end = segment.offset + segment.count;
			current = default(T0);
			index = start;
		}

		public T0 Current => current;

		public bool MoveNext()
		{
			// Past the end, Current goes back to default.
			if (index >= end)
			{
				current = default(T0);
				return false;
			}

			current = source[index];
			index++;
			return true;
		}

		object IEnumerator.Current => current;

		void IEnumerator.Reset()
		{
			current = default(T0);
			index = start;
		}

		void IDisposable.Dispose()
		{
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ItemList<T0> source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;

	internal ListSegment2(ItemList<T0> source, int offset, int count)
	{
		this.source = source;
		this.offset = offset;
		this.count = count;
	}

	public int Count => count;

	internal ItemList<T0> GetSource()
	{
		return source;
	}

	public T0 this[int index] => source[offset + index];

	/// <summary>
	/// start is relative to this segment, so slicing (1, 2) of a segment at offset 5 views source
	/// indexes 6 and 7.
	/// </summary>
	public ListSegment2<T0> Slice(int start, int length)
	{
		return new ListSegment2<T0>(source, offset + start, length);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is ListSegment2<T0> x))
		{
			return false;
		}

		return Equals(x);
	}

	public bool Equals(ListSegment2<T0> other)
	{
		return EqualsWith(other, EqualityComparer<T0>.Default);
	}

	/// <summary>
	/// Compares item by item, so segments over different sources or at different offsets are equal
	/// when their contents match.
	/// </summary>
	internal bool EqualsWith(ListSegment2<T0> other, IEqualityComparer<T0> comparer)
	{
		if (other.count != count)
		{
			return false;
		}

		for (int i = 0; i < count; i++)
		{
			if (!comparer.Equals(this[i], other[i]))
			{
				return false;
			}
		}

		return true;
	}

	public override int GetHashCode()
	{
		return ComputeHash(EqualityComparer<T0>.Default);
	}

	/// <summary>
	/// An empty segment always hashes to 0, matching the equality rule for empty segments.
	/// </summary>
	internal int ComputeHash(IEqualityComparer<T0> comparer)
	{
		if (count == 0)
		{
			return 0;
		}

		HashCode hash = default(HashCode);
		for (int i = 0; i < count; i++)
		{
			hash.Add(comparer.GetHashCode(this[i]));
		}

		return hash.ToHashCode();
	}

	internal void CopyTo(T0[] array, int index)
	{
		source.CopyRange(offset, array, index, count);
	}

	internal void CopyTo<TOutput, TContext>(TOutput[] array, int index, Func<T0, TContext, TOutput> selector, TContext context)
	{
		source.CopyRange(offset, array, index, count, selector, context);
	}

	internal T0[] ToArray()
	{
		return source.ToArray(offset, count);
	}

	internal TOutput[] ToArray<TOutput, TContext>(Func<T0, TContext, TOutput> selector, TContext context)
	{
		return source.ToArray(offset, count, selector, context);
	}

	internal bool Exists(Predicate<T0> predicate)
	{
		return !source.TrueForAll(offset, count, x => !predicate(x));
	}

	internal static string ToText(ListSegment2<char> segment)
	{
		return ItemList<char>.BuildString(segment.source, segment.offset, segment.count);
	}

	public Enumerator2 GetEnumerator()
	{
		return new Enumerator2(this);
	}

	bool ICollection<T0>.IsReadOnly => true;

	T0 IList<T0>.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	void IList<T0>.Insert(int index, T0 item)
	{
		throw new NotSupportedException();
	}

	void IList<T0>.RemoveAt(int index)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Searches the backing buffer only within this segment's range, so a match outside the segment
	/// is not found. The index found is shifted back by offset, so it is relative to the segment.
	/// </summary>
	int IList<T0>.IndexOf(T0 item)
	{
		int index = Array.IndexOf(source.GetBuffer(), item, offset, count);
		return index >= 0 ? index - offset : -1;
	}

	void ICollection<T0>.Add(T0 item)
	{
		throw new NotSupportedException();
	}

	bool ICollection<T0>.Remove(T0 item)
	{
		throw new NotSupportedException();
	}

	void ICollection<T0>.Clear()
	{
		throw new NotSupportedException();
	}

	bool ICollection<T0>.Contains(T0 item)
	{
		return Array.IndexOf(source.GetBuffer(), item, offset, count) >= 0;
	}

	void ICollection<T0>.CopyTo(T0[] array, int index)
	{
		Array.Copy(source.GetBuffer(), offset, array, index, count);
	}

	IEnumerator<T0> IEnumerable<T0>.GetEnumerator()
	{
		return GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
