/*
 * A read-only IList view whose count and items come from two delegates that are called on every
 * access, so it always reflects the source's current state without holding items of its own. Every
 * mutating member, and the indexer setter, throws NotSupportedException. Enumeration, CopyTo and
 * IndexOf all read through the same delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class DelegateReadOnlyList<T0> : IList<T0> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<int, T0> itemGetter;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<int> countGetter;
	public DelegateReadOnlyList(Func<int, T0> itemGetter, Func<int> countGetter) {
		this.itemGetter = itemGetter;
		this.countGetter = countGetter;
	}
	public int Count {
		get {
			return countGetter();
		}
	}
	public bool IsReadOnly {
		get {
			return true;
		}
	}
	public T0 this[int index] {
		get {
			return itemGetter(index);
		}
		set {
			throw new NotSupportedException();
		}
	}
	public IEnumerator<T0> GetEnumerator() {
		// Count is re-evaluated on each step, so a source that grows or shrinks during enumeration
		// changes where the loop stops.
		for (int i = 0; i < Count; i++) {
			yield return this[i];
		}
	}
	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
	public int IndexOf(T0 item) {
		// Search is delegated to EnumerableExtensions.bavf over this view. Contains treats any
		// non-negative result as found.
		return EnumerableExtensions.bavf<T0>(this, item);
	}
	public bool Contains(T0 item) {
		return IndexOf(item) >= 0;
	}
	public void CopyTo(T0[] array, int arrayIndex) {
		// There is no bounds check of its own. The array must have room for Count items from
		// arrayIndex, or the array access throws.
		for (int i = 0, count = Count; i < count; i++) {
			array[arrayIndex + i] = this[i];
		}
	}
	public void Insert(int index, T0 item) {
		throw new NotSupportedException();
	}
	public void Add(T0 item) {
		throw new NotSupportedException();
	}
	public void RemoveAt(int index) {
		throw new NotSupportedException();
	}
	public bool Remove(T0 item) {
		throw new NotSupportedException();
	}
	public void Clear() {
		throw new NotSupportedException();
	}
}
