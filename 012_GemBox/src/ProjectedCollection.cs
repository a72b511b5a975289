/*
 * Presents the FontSource items of an OwnedItemList as a read-only collection of TResult by
 * passing each item, together with a fixed state object, through the result selector. Projection
 * is lazy: each enumeration calls the selector again for every item, and nothing is cached. Count
 * is taken from the buffer without projecting anything, while Contains and CopyTo enumerate the
 * projected items. Add, Remove and Clear throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct ProjectedCollection<TSource, TResult>(OwnedItemList buffer, TSource state, Func<TSource, FontSource, TResult> resultSelector) :
	ICollection<TResult> where TSource : FontSource2 where TResult : FontFamily2, IEquatable<TResult>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly OwnedItemList __attrBuffer = buffer;


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TSource __state = state;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<TSource, FontSource, TResult> __resultSelector = resultSelector;
	public bool IsReadOnly => true;

	public int Count => __attrBuffer.Count;

	public IEnumerator<TResult> GetEnumerator() => new ProjectedEnumerator(__attrBuffer.GetEnumerator(), __state, __resultSelector);

	/// <summary>
	/// Scans linearly, comparing each freshly projected item with TResult's Equals, and returns
	/// false when the buffer is empty.
	/// </summary>
	public bool Contains(TResult item)
	{
		foreach (var item2 in this)
		{
			if (item2.Equals(item))
			{
				return true;
			}
		}
		return false;
	}

	public void CopyTo(TResult[] array, int arrayIndex)
	{
		ArgumentGuards.RequireNotNull(array, nameof(array));

		if (array.Rank != 1)
		{
			throw new ArgumentException(ExceptionMessages.NotOneDimensionalArray);
		}

		// arrayIndex must lie inside the array and leave room for Count items. With length 5 and
		// Count 3, index 2 passes (2+3=5) but index 3 throws (3+3=6).
		if (arrayIndex < 0 || arrayIndex >= array.Length || arrayIndex + Count > array.Length)
		{
			throw new ArgumentOutOfRangeException(ExceptionMessages.IndexOutOfRange);
		}

		foreach (var attr in this)
		{
			array[arrayIndex++] = attr;
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

	void ICollection<TResult>.Add(TResult item) => throw new NotSupportedException();
	bool ICollection<TResult>.Remove(TResult item) => throw new NotSupportedException();
	void ICollection<TResult>.Clear() => throw new NotSupportedException();

	private readonly struct ProjectedEnumerator(
		IEnumerator<FontSource> enumerator, TSource state, Func<TSource, FontSource, TResult> resultSelector
		) : IEnumerator<TResult>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEnumerator<FontSource> __enumerator = enumerator;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TSource __state = state;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<TSource, FontSource, TResult> __resultSelector = resultSelector;

		/// <summary>
		/// Each read of Current invokes the selector anew, so reading it twice projects the same
		/// item twice.
		/// </summary>
		public TResult Current => __resultSelector(__state, __enumerator.Current);

		public bool MoveNext() => __enumerator.MoveNext();

		public void Reset() => __enumerator.Reset();

		public void Dispose() => __enumerator.Dispose();

		object System.Collections.IEnumerator.Current => Current;
	}
}
