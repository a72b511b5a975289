using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// A read-mostly dictionary that collects new entries in a locked side dictionary. The side entries
/// are merged into a fresh main dictionary every thresholdModulo lookups that miss the main one.
/// Readers never take the lock on a hit.
/// </summary>
sealed class BoundedCache<T0, T1> : IDictionary<T0, T1>, IDictionary
{
	public BoundedCache(int thresholdModulo, int size, int disposeOnResizeDictionaryThreshold, int lazyCapacity, IEnumerable<KeyValuePair<T0, T1>> items, IEqualityComparer<T0> comparer, Action<T1> action = null)
	{
		this.thresholdModulo = thresholdModulo;
		sizeReducedTo = size;
		this.disposeOnResizeDictionaryThreshold = disposeOnResizeDictionaryThreshold;

		if (items != null)
		{
			dictionary = new Dictionary<T0, T1>(comparer);

			foreach (var item in items)
				dictionary.Add(item.Key, item.Value);
		}
		else
			dictionary = emptyReadOnlyDictionary;

		lazyDictionary = new Dictionary<T0, T1>(lazyCapacity, comparer);

		disposeAction = action;
		shouldCallDisposeAction = disposeAction != null;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly bool shouldBeDisposedOnResize = typeof(IDisposable).IsAssignableFrom(typeof(T1));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Dictionary<T0, T1> emptyReadOnlyDictionary = new Dictionary<T0, T1>();

	public T1 GetOrAdd(T0 key, Func<T0, T1> valueFactory)
	{
		return GetOrAdd(key, (k, v) => valueFactory(k), false);
	}

	public T1 GetOrAdd(T0 key, TryGetDelegate valueFactory)
	{
		return GetOrAdd(key, (k, v) => { valueFactory(k, out var vl); return vl; }, false);
	}

	public T1 GetOrAdd<TArg>(T0 key, Func<T0, TArg, T1> valueFactory, TArg factoryArgument)
	{
		// Double-checked lookup: first without the lock, then again under it, so that concurrent
		// callers create a value for a key at most once.
		if (!dictionary.TryGetValue(key, out var value))
			lock (lazyDictionary)
			{
				if (!dictionary.TryGetValue(key, out value) && !lazyDictionary.TryGetValue(key, out value))
					lazyDictionary.Add(key, value = valueFactory(key, factoryArgument));

				// The counter advances only on misses in the main dictionary, and these always run
				// under the lock.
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

	void IncrementOrDispose()
	{
		// The merge builds a new dictionary and swaps the reference in. Lock-free readers
		// therefore see either the old map or the new one, never one being changed.
		if (lazyDictionary.Count > 0)
		{
			disposeThresholdCounter = 0;
			Dictionary<T0, T1> tempDictionary;

			int expectedMaxCount = dictionary.Count + lazyDictionary.Count;
			if (expectedMaxCount < disposeOnResizeDictionaryThreshold)
			{
				tempDictionary = new Dictionary<T0, T1>(expectedMaxCount, lazyDictionary.Comparer);

				foreach (var item in dictionary)
					tempDictionary.Add(item.Key, item.Value);

				foreach (var item in lazyDictionary)
					tempDictionary.Add(item.Key, item.Value);
			}
			else
			{
				// Over the threshold, only the first sizeReducedTo entries in enumeration order
				// are kept. Main entries come before side entries, so the oldest tend to survive.
				int fromLast = sizeReducedTo;
				tempDictionary = new Dictionary<T0, T1>(fromLast, lazyDictionary.Comparer);

				foreach (var item in dictionary)
				{
					if (fromLast > 0)
					{
						tempDictionary.Add(item.Key, item.Value);
						fromLast--;
					}
					else
					{
						// Entries that are dropped are disposed if the value type is IDisposable,
						// or passed to the action if there is one. With neither, the loop stops
						// early, since nothing is left to do.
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

	private Dictionary<T0, T1> GetReadOnlyDictionary()
	{
		// Before exposing the map, any pending side entries are merged, so views see every value
		// added.
		ValueFactoryLock();
		return dictionary;
	}

	public delegate bool TryGetDelegate(T0 key, out T1 value);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool shouldCallDisposeAction;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int thresholdModulo;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int sizeReducedTo;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int disposeOnResizeDictionaryThreshold;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Dictionary<T0, T1> lazyDictionary;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Action<T1> disposeAction;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Dictionary<T0, T1> dictionary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int disposeThresholdCounter;

	#region Explicit interface

	int ICollection<KeyValuePair<T0, T1>>.Count => GetReadOnlyDictionary().Count;
	int ICollection.Count => GetReadOnlyDictionary().Count;
	bool ICollection<KeyValuePair<T0, T1>>.IsReadOnly => true;
	bool IDictionary.IsReadOnly => true;
	bool IDictionary.IsFixedSize => false;
	bool ICollection.IsSynchronized => ((ICollection)GetReadOnlyDictionary()).IsSynchronized;
	object ICollection.SyncRoot => ((ICollection)GetReadOnlyDictionary()).SyncRoot;

	ICollection<T0> IDictionary<T0, T1>.Keys => GetReadOnlyDictionary().Keys;
	ICollection IDictionary.Keys => ((IDictionary)GetReadOnlyDictionary()).Keys;

	ICollection<T1> IDictionary<T0, T1>.Values => GetReadOnlyDictionary().Values;
	ICollection IDictionary.Values => ((IDictionary)GetReadOnlyDictionary()).Values;

	/// <summary>
	/// The cache is read-only through its interfaces. Values are added only through GetOrAdd.
	/// </summary>
	T1 IDictionary<T0, T1>.this[T0 key] { get => GetReadOnlyDictionary()[key]; set => throw new NotSupportedException(); }
	object IDictionary.this[object key] { get => ((IDictionary)GetReadOnlyDictionary())[key]; set => throw new NotSupportedException(); }

	bool IDictionary<T0, T1>.ContainsKey(T0 key)
	{
		return GetReadOnlyDictionary().ContainsKey(key);
	}

	bool IDictionary.Contains(object key)
	{
		return ((IDictionary)GetReadOnlyDictionary()).Contains(key);
	}

	bool IDictionary<T0, T1>.TryGetValue(T0 key, out T1 value)
	{
		return GetReadOnlyDictionary().TryGetValue(key, out value);
	}

	bool ICollection<KeyValuePair<T0, T1>>.Contains(KeyValuePair<T0, T1> item)
	{
		return ((ICollection<KeyValuePair<T0, T1>>)GetReadOnlyDictionary()).Contains(item);
	}

	void ICollection<KeyValuePair<T0, T1>>.CopyTo(KeyValuePair<T0, T1>[] array, int arrayIndex)
	{
		((ICollection<KeyValuePair<T0, T1>>)GetReadOnlyDictionary()).CopyTo(array, arrayIndex);
	}

	void ICollection.CopyTo(Array array, int index)
	{
		((ICollection)GetReadOnlyDictionary()).CopyTo(array, index);
	}

	IEnumerator<KeyValuePair<T0, T1>> IEnumerable<KeyValuePair<T0, T1>>.GetEnumerator()
	{
		return ((IEnumerable<KeyValuePair<T0, T1>>)GetReadOnlyDictionary()).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)GetReadOnlyDictionary()).GetEnumerator();
	}

	IDictionaryEnumerator IDictionary.GetEnumerator()
	{
		return ((IDictionary)GetReadOnlyDictionary()).GetEnumerator();
	}

	void IDictionary<T0, T1>.Add(T0 key, T1 value)
	{
		throw new NotSupportedException();
	}

	void IDictionary.Add(object key, object value)
	{
		throw new NotSupportedException();
	}

	void ICollection<KeyValuePair<T0, T1>>.Add(KeyValuePair<T0, T1> item)
	{
		throw new NotSupportedException();
	}

	bool IDictionary<T0, T1>.Remove(T0 key)
	{
		throw new NotSupportedException();
	}

	void IDictionary.Remove(object key)
	{
		throw new NotSupportedException();
	}

	bool ICollection<KeyValuePair<T0, T1>>.Remove(KeyValuePair<T0, T1> item)
	{
		throw new NotSupportedException();
	}

	void ICollection<KeyValuePair<T0, T1>>.Clear()
	{
		throw new NotSupportedException();
	}

	void IDictionary.Clear()
	{
		throw new NotSupportedException();
	}
	#endregion
}
