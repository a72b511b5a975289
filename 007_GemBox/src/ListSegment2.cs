/*
 * A read-only view of count items of an ItemList, starting at offset, that does not copy the
 * items. Indexing, slicing, enumeration, equality and hashing shift positions by offset, while
 * copying, searching and ToArray hand the range to the ItemList or its raw buffer. The mutating
 * IList and ICollection members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal readonly struct ListSegment2<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IReadOnlyList<T>, IReadOnlyCollection<T>, IEquatable<ListSegment2<T>>
{
	/// <summary>
	/// Walks source positions from start up to end, exclusive, using bounds copied when it is
	/// created; it has no version check, so it reads whatever the source holds at each step.
	/// </summary>
	public struct Enumerator2 : IEnumerator<T>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ItemList<T> source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private T current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		internal Enumerator2(ListSegment2<T> segment)
		{
			source = segment.source;
			start = segment.offset;
			end = segment.offset + segment.count;
			current = default(T);
			index = start;
		}

		public T Current => current;

		public bool MoveNext()
		{
			// Past the last item Current is reset to default, so reading it after the end gives
			// default(T), not the last item.
			if (index >= end)
			{
				current = default(T);
				return false;
			}

			current = source[index];
			index++;
			return true;
		}

		object IEnumerator.Current => current;

		void IEnumerator.Reset()
		{
			current = default(T);
			index = start;
		}

		void IDisposable.Dispose()
		{
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ItemList<T> source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;

	internal ListSegment2(ItemList<T> source, int offset, int count)
	{
		this.source = source;
		this.offset = offset;
		this.count = count;
	}

	public int Count => count;

	internal ItemList<T> GetSource()
	{
		return source;
	}

	/// <summary>
	/// The index is relative to the segment and is not checked against count, so callers must keep
	/// it below count: with offset 4 and count 3, this[1] reads source[5], but this[3] would read
	/// source[7].
	/// </summary>
	public T this[int index] => source[offset + index];

	public ListSegment2<T> Slice(int start, int length)
	{
		// Slice positions are relative to this segment: offset 4 with Slice(2, 3) gives offset 6
		// and count 3, that is source items 6 to 8; neither argument is checked.
		return new ListSegment2<T>(source, offset + start, length);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is ListSegment2<T> x))
		{
			return false;
		}

		return Equals(x);
	}

	public bool Equals(ListSegment2<T> other)
	{
		return EqualsWith(other, EqualityComparer<T>.Default);
	}

	internal bool EqualsWith(ListSegment2<T> other, IEqualityComparer<T> comparer)
	{
		// Equality compares the items in order, not the backing list or the offset, so equal runs
		// taken from different lists or positions are equal.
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
		return ComputeHash(EqualityComparer<T>.Default);
	}

	internal int ComputeHash(IEqualityComparer<T> comparer)
	{
		// An empty segment hashes to 0; otherwise the item hashes are combined in order, so
		// segments that are equal under the same comparer hash alike.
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

	internal void CopyTo(T[] array, int index)
	{
		source.CopyRange(offset, array, index, count);
	}

	internal void CopyTo<TOutput, TContext>(TOutput[] array, int index, Func<T, TContext, TOutput> selector, TContext context)
	{
		source.CopyRange(offset, array, index, count, selector, context);
	}

	internal T[] ToArray()
	{
		return source.ToArray(offset, count);
	}

	internal TOutput[] ToArray<TOutput, TContext>(Func<T, TContext, TOutput> selector, TContext context)
	{
		return source.ToArray(offset, count, selector, context);
	}

	internal bool Exists(Predicate<T> predicate)
	{
		// Exists is the negation of "no item matches", so an empty segment gives false.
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

	bool ICollection<T>.IsReadOnly => true;

	T IList<T>.this[int index]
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

	void IList<T>.Insert(int index, T item)
	{
		throw new NotSupportedException();
	}

	void IList<T>.RemoveAt(int index)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Searches the backing buffer only within this segment's range, so a match outside the segment
	/// is not found. The index found is shifted back by offset, so it is relative to the segment.
	/// </summary>
	int IList<T>.IndexOf(T item)
	{
		int index = Array.IndexOf(source.GetBuffer(), item, offset, count);
		return index >= 0 ? index - offset : -1;
	}

	void ICollection<T>.Add(T item)
	{
		throw new NotSupportedException();
	}

	bool ICollection<T>.Remove(T item)
	{
		throw new NotSupportedException();
	}

	void ICollection<T>.Clear()
	{
		throw new NotSupportedException();
	}

	bool ICollection<T>.Contains(T item)
	{
		// Searches the raw buffer with Array.IndexOf, which uses default equality for T, and looks
		// only within offset and count.
		return Array.IndexOf(source.GetBuffer(), item, offset, count) >= 0;
	}

	void ICollection<T>.CopyTo(T[] array, int index)
	{
		// Copies count items straight from the buffer; the target needs room from index onward, or
		// Array.Copy throws.
		Array.Copy(source.GetBuffer(), offset, array, index, count);
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
