/*
 * Caches values created on demand behind a read-only dictionary view, using two maps: a main map
 * that GetOrAdd checks without a lock, and a pending map that receives new values under a lock on
 * that map. When the miss counter reaches thresholdModulo, or when any interface member reads the
 * cache, IncrementOrDispose rebuilds the main map from both maps and clears the pending one. If
 * the combined count reaches disposeOnResizeDictionaryThreshold, the rebuild keeps only
 * sizeReducedTo entries and disposes the rest or passes them to the dispose action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

sealed class BoundedCache<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary
{
	/// <summary>
	/// When items is not null, it is copied into a new main map, and a duplicate key throws. When
	/// items is null, the main map starts as the shared empty instance, which is never written
	/// because new values go to the pending map.
	/// </summary>
	public BoundedCache(int thresholdModulo, int size, int disposeOnResizeDictionaryThreshold, int lazyCapacity, IEnumerable<KeyValuePair<TKey, TValue>> items, IEqualityComparer<TKey> comparer, Action<TValue> action = null)
	{
		this.thresholdModulo = thresholdModulo;
		sizeReducedTo = size;
		this.disposeOnResizeDictionaryThreshold = disposeOnResizeDictionaryThreshold;

		if (items != null)
		{
			dictionary = new Dictionary<TKey, TValue>(comparer);

			foreach (var item in items)
				dictionary.Add(item.Key, item.Value);
		}
		else
			dictionary = emptyReadOnlyDictionary;

		lazyDictionary = new Dictionary<TKey, TValue>(lazyCapacity, comparer);

		disposeAction = action;
		shouldCallDisposeAction = disposeAction != null;
	}

	/// <summary>
	/// When TValue implements IDisposable, evicted values are disposed and the dispose action is
	/// never called for them.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly bool shouldBeDisposedOnResize = typeof(IDisposable).IsAssignableFrom(typeof(TValue));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Dictionary<TKey, TValue> emptyReadOnlyDictionary = new Dictionary<TKey, TValue>();

	public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
	{
		return GetOrAdd(key, (k, v) => valueFactory(k), false);
	}

	/// <summary>
	/// The delegate's bool result is ignored, so whatever it leaves in the out value, including
	/// default, is cached.
	/// </summary>
	public TValue GetOrAdd(TKey key, TryGetDelegate valueFactory)
	{
		return GetOrAdd(key, (k, v) => { valueFactory(k, out var vl); return vl; }, false);
	}

	/// <summary>
	/// A hit in the main map returns without locking. On a miss, both maps are checked again under
	/// the lock, and the factory runs while the lock is held. A key enters the pending map only
	/// when it is absent from the main map, and the main map is replaced only under the same lock,
	/// so the two maps never share a key.
	/// </summary>
	public TValue GetOrAdd<TArg>(TKey key, Func<TKey, TArg, TValue> valueFactory, TArg factoryArgument)
	{
		if (!dictionary.TryGetValue(key, out var value))
			lock (lazyDictionary)
			{
				if (!dictionary.TryGetValue(key, out value) && !lazyDictionary.TryGetValue(key, out value))
					lazyDictionary.Add(key, value = valueFactory(key, factoryArgument));

				// Counts every miss on the main map, even one answered by the pending map; with
				// thresholdModulo 4, the fourth miss triggers a rebuild.
				disposeThresholdCounter++;
				if (disposeThresholdCounter >= thresholdModulo)
					IncrementOrDispose();
			}

		return value;
	}

	void ValueFactoryLock()
	{
		lock (lazyDictionary)
		{
			IncrementOrDispose();
		}
	}

	/// <summary>
	/// Callers hold the lazyDictionary lock. When the pending map is empty, nothing happens and the
	/// counter is not reset.
	/// </summary>
	void IncrementOrDispose()
	{
		if (lazyDictionary.Count > 0)
		{
			disposeThresholdCounter = 0;
			Dictionary<TKey, TValue> tempDictionary;

			int expectedMaxCount = dictionary.Count + lazyDictionary.Count;
			// With a threshold of 100, a main map of 10 entries plus 5 pending gives 15, so all 15
			// entries are copied into a new map that uses the pending map's comparer.
			if (expectedMaxCount < disposeOnResizeDictionaryThreshold)
			{
				tempDictionary = new Dictionary<TKey, TValue>(expectedMaxCount, lazyDictionary.Comparer);

				foreach (var item in dictionary)
					tempDictionary.Add(item.Key, item.Value);

				foreach (var item in lazyDictionary)
					tempDictionary.Add(item.Key, item.Value);
			}
			else
			{
				// Entries are kept in enumeration order, main map first. With sizeReducedTo 3, a
				// main map of 2 and 4 pending, the 2 main entries and the first pending entry are
				// kept, and the other 3 pending entries are evicted.
				int fromLast = sizeReducedTo;
				tempDictionary = new Dictionary<TKey, TValue>(fromLast, lazyDictionary.Comparer);

				foreach (var item in dictionary)
				{
					if (fromLast > 0)
					{
						tempDictionary.Add(item.Key, item.Value);
						fromLast--;
					}
					else
					{
						// An evicted value is disposed if it is IDisposable, otherwise passed to
						// the action; with neither, this loop stops, and the pending loop stops at
						// its first entry because the quota remains zero.
						if (shouldBeDisposedOnResize)
							((IDisposable)item.Value).Dispose();
						else if (!shouldCallDisposeAction)
							break;
						else
							disposeAction(item.Value);
					}
				}

				foreach (var item in lazyDictionary)
				{
					if (fromLast > 0)
					{
						tempDictionary.Add(item.Key, item.Value);
						fromLast--;
					}
					else
					{
						if (shouldBeDisposedOnResize)
							((IDisposable)item.Value).Dispose();
						else if (!shouldCallDisposeAction)
							break;
						else
							disposeAction(item.Value);
					}
				}
			}

			dictionary = tempDictionary;
			lazyDictionary.Clear();
		}
	}

	/// <summary>
	/// Folds pending values into the main map under the lock and then returns the live main map, so
	/// interface reads see every cached value.
	/// </summary>
	private Dictionary<TKey, TValue> GetReadOnlyDictionary()
	{
		ValueFactoryLock();
		return dictionary;
	}

	public delegate bool TryGetDelegate(TKey key, out TValue value);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool shouldCallDisposeAction;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int thresholdModulo;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int sizeReducedTo;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int disposeOnResizeDictionaryThreshold;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Dictionary<TKey, TValue> lazyDictionary;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Action<TValue> disposeAction;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Dictionary<TKey, TValue> dictionary;

	/// <summary>
	/// Read and written only under the lazyDictionary lock.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int disposeThresholdCounter;

	#region Explicit interface

	/// <summary>
	/// Every read member goes through GetReadOnlyDictionary, so reading Count or enumerating can
	/// trigger a rebuild that trims and disposes entries.
	/// </summary>
	int ICollection<KeyValuePair<TKey, TValue>>.Count => GetReadOnlyDictionary().Count;
	int ICollection.Count => GetReadOnlyDictionary().Count;
	bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => true;
	bool IDictionary.IsReadOnly => true;
	bool IDictionary.IsFixedSize => false;
	bool ICollection.IsSynchronized => ((ICollection)GetReadOnlyDictionary()).IsSynchronized;
	object ICollection.SyncRoot => ((ICollection)GetReadOnlyDictionary()).SyncRoot;

	ICollection<TKey> IDictionary<TKey, TValue>.Keys => GetReadOnlyDictionary().Keys;
	ICollection IDictionary.Keys => ((IDictionary)GetReadOnlyDictionary()).Keys;

	ICollection<TValue> IDictionary<TKey, TValue>.Values => GetReadOnlyDictionary().Values;
	ICollection IDictionary.Values => ((IDictionary)GetReadOnlyDictionary()).Values;

	TValue IDictionary<TKey, TValue>.this[TKey key] { get => GetReadOnlyDictionary()[key]; set => throw new NotSupportedException(); }
	object IDictionary.this[object key] { get => ((IDictionary)GetReadOnlyDictionary())[key]; set => throw new NotSupportedException(); }

	bool IDictionary<TKey, TValue>.ContainsKey(TKey key)
	{
		return GetReadOnlyDictionary().ContainsKey(key);
	}

	bool IDictionary.Contains(object key)
	{
		return ((IDictionary)GetReadOnlyDictionary()).Contains(key);
	}

	bool IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value)
	{
		return GetReadOnlyDictionary().TryGetValue(key, out value);
	}

	bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
	{
		return ((ICollection<KeyValuePair<TKey, TValue>>)GetReadOnlyDictionary()).Contains(item);
	}

	void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
	{
		((ICollection<KeyValuePair<TKey, TValue>>)GetReadOnlyDictionary()).CopyTo(array, arrayIndex);
	}

	void ICollection.CopyTo(Array array, int index)
	{
		((ICollection)GetReadOnlyDictionary()).CopyTo(array, index);
	}

	IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
	{
		return ((IEnumerable<KeyValuePair<TKey, TValue>>)GetReadOnlyDictionary()).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)GetReadOnlyDictionary()).GetEnumerator();
	}

	IDictionaryEnumerator IDictionary.GetEnumerator()
	{
		return ((IDictionary)GetReadOnlyDictionary()).GetEnumerator();
	}

	/// <summary>
	/// All mutating members throw NotSupportedException; values enter the cache only through
	/// GetOrAdd.
	/// </summary>
	void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
	{
		throw new NotSupportedException();
	}

	void IDictionary.Add(object key, object value)
	{
		throw new NotSupportedException();
	}

	void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
	{
		throw new NotSupportedException();
	}

	bool IDictionary<TKey, TValue>.Remove(TKey key)
	{
		throw new NotSupportedException();
	}

	void IDictionary.Remove(object key)
	{
		throw new NotSupportedException();
	}

	bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
	{
		throw new NotSupportedException();
	}

	void ICollection<KeyValuePair<TKey, TValue>>.Clear()
	{
		throw new NotSupportedException();
	}

	void IDictionary.Clear()
	{
		throw new NotSupportedException();
	}
	#endregion
}
