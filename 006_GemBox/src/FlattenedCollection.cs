/*
 * Presents the items the factory produces for each element of an outer sequence as one flat,
 * read-only collection, without storing them. Every member walks the sequence again through
 * GetEnumerator, which calls the factory for each outer element in order, so Count, Contains and
 * CopyTo each cost a full pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct FlattenedCollection<T0, T1> : ICollection<T1> where T0 : DocumentObject where T1 : IItem, IEquatable<T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEnumerable<T0> innerCollection;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<T0, IEnumerable<T1>> collectionFactory;

	internal FlattenedCollection(IEnumerable<T0> innerCollection, Func<T0, IEnumerable<T1>> collectionFactory)
	{
		this.innerCollection = innerCollection;
		this.collectionFactory = collectionFactory;
	}

	/// <summary>
	/// Add, Remove and Clear throw NotSupportedException, so the view can only be read.
	/// </summary>
	public bool IsReadOnly => true;

	public int Count
	{
		// Counts by enumerating every item: outer elements yielding 2 and 3 items give 5.
		get {
			int result = 0;
			using (var enumerator = this.GetEnumerator())
				while (enumerator.MoveNext()) result++;
			return result;
		}
	}

	public IEnumerator<T1> GetEnumerator()
	{
		foreach (var item0 in this.innerCollection)
			foreach (var item1 in this.collectionFactory(item0))
				yield return item1;
	}

	public bool Contains(T1 item)
	{
		foreach (var i in this)
			if (i.Equals(item)) return true;

		return false;
	}

	public void CopyTo(T1[] array, int arrayIndex)
	{
		ArgumentValidator.ThrowIfNull(array, nameof(array));

		if (array.Rank != 1)
			throw new ArgumentException("'array' has to be a single-dimensional.");

		// Count runs the factory again here, so the copy loop below relies on it producing the
		// same items; a start index plus count past the array end is rejected before anything is
		// written.
		if (arrayIndex < 0 || arrayIndex >= array.Length || arrayIndex + this.Count > array.Length)
			throw new ArgumentOutOfRangeException(nameof(arrayIndex));

		foreach (var item in this)
			array[arrayIndex++] = item;
	}

	IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	void ICollection<T1>.Add(T1 item) => throw new NotSupportedException();
	bool ICollection<T1>.Remove(T1 item) => throw new NotSupportedException();
	void ICollection<T1>.Clear() => throw new NotSupportedException();
}
