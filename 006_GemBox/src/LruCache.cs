/// <summary>
/// Read-mostly cache. Readers look up current without a lock, and misses go through the locked
/// pending dictionary. A flush publishes a freshly merged dictionary by swapping the reference. A
/// published dictionary is never modified afterwards, which is what lets lookups skip the lock.
/// </summary>
internal sealed class LruCache<TKey, TValue> : System.Collections.Generic.IDictionary<TKey, TValue>, System.Collections.IDictionary
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int cachingThreshold, cachingLimit, maxCapacity;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly System.Collections.Generic.Dictionary<TKey, TValue> EmptyValues = new System.Collections.Generic.Dictionary<TKey, TValue>();
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Action<TValue> cachingReturn;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool hasCachingReturn;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly bool IsDisposableValue = typeof(System.IDisposable).IsAssignableFrom(typeof(TValue));
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Collections.Generic.Dictionary<TKey, TValue> current;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<TKey, TValue> pending;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int requestCount;
	public LruCache(int cachingThreshold, int cachingLimit, int maxCapacity, int cacheCapacity, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>> initialValues, System.Collections.Generic.IEqualityComparer<TKey> comparer, System.Action<TValue> cachingReturn = default)
	{
		this.cachingThreshold = cachingThreshold;
		this.cachingLimit = cachingLimit;
		this.maxCapacity = maxCapacity;
		if (initialValues != null)
		{
			var initialDictionary = new System.Collections.Generic.Dictionary<TKey, TValue>(comparer);
			foreach (var pair in initialValues)
			{
				// Add is used, so a duplicate key in initialValues throws.
				initialDictionary.Add(pair.Key, pair.Value);
			}
			this.current = initialDictionary;
		}
		else
		{
			// The comparer does not matter while the dictionary is empty. The first flush builds
			// its dictionary with pending's comparer.
			this.current = EmptyValues;
		}
		this.pending = new System.Collections.Generic.Dictionary<TKey, TValue>(cacheCapacity, comparer);
		this.cachingReturn = cachingReturn;
		this.hasCachingReturn = this.cachingReturn != null;
	}
	/// <inheritdoc />
	System.Collections.Generic.ICollection<TKey> System.Collections.Generic.IDictionary<TKey, TValue>.Keys => GetSnapshot().Keys;
	/// <inheritdoc />
	System.Collections.ICollection System.Collections.IDictionary.Keys => ((System.Collections.IDictionary)GetSnapshot()).Keys;
	/// <inheritdoc />
	System.Collections.Generic.ICollection<TValue> System.Collections.Generic.IDictionary<TKey, TValue>.Values => GetSnapshot().Values;
	/// <inheritdoc />
	System.Collections.ICollection System.Collections.IDictionary.Values => ((System.Collections.IDictionary)GetSnapshot()).Values;
	/// <inheritdoc />
	TValue System.Collections.Generic.IDictionary<TKey, TValue>.this[TKey key] { get => GetSnapshot()[key]; set => throw new System.NotSupportedException(); }
	/// <inheritdoc />
	object System.Collections.IDictionary.this[object key] { get => ((System.Collections.IDictionary)GetSnapshot())[key]; set => throw new System.NotSupportedException(); }
	/// <inheritdoc />
	int System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Count => GetSnapshot().Count;
	/// <inheritdoc />
	int System.Collections.ICollection.Count => GetSnapshot().Count;
	/// <inheritdoc />
	bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.IsReadOnly => true;
	/// <inheritdoc />
	bool System.Collections.IDictionary.IsReadOnly => true;
	/// <inheritdoc />
	bool System.Collections.IDictionary.IsFixedSize => false;
	/// <inheritdoc />
	bool System.Collections.ICollection.IsSynchronized => ((System.Collections.ICollection)GetSnapshot()).IsSynchronized;
	/// <inheritdoc />
	object System.Collections.ICollection.SyncRoot => ((System.Collections.ICollection)GetSnapshot()).SyncRoot;
	/// <inheritdoc />
	bool System.Collections.Generic.IDictionary<TKey, TValue>.ContainsKey(TKey key)
	{
		return GetSnapshot().ContainsKey(key);
	}
	/// <inheritdoc />
	bool System.Collections.IDictionary.Contains(object key)
	{
		return ((System.Collections.IDictionary)GetSnapshot()).Contains(key);
	}
	/// <inheritdoc />
	bool System.Collections.Generic.IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value)
	{
		return GetSnapshot().TryGetValue(key, out value);
	}
	/// <inheritdoc />
	System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>>.GetEnumerator()
	{
		return GetSnapshot().GetEnumerator();
	}
	/// <inheritdoc />
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return ((System.Collections.IEnumerable)GetSnapshot()).GetEnumerator();
	}
	/// <inheritdoc />
	System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
	{
		return ((System.Collections.IDictionary)GetSnapshot()).GetEnumerator();
	}
	/// <summary>
	/// The cache is filled only through the GetOrAdd methods, and every mutating interface member
	/// throws NotSupportedException.
	/// </summary>
	void System.Collections.Generic.IDictionary<TKey, TValue>.Add(TKey key, TValue value)
	{
		throw new System.NotSupportedException();
	}
	void System.Collections.IDictionary.Add(object key, object value)
	{
		throw new System.NotSupportedException();
	}
	bool System.Collections.Generic.IDictionary<TKey, TValue>.Remove(TKey key)
	{
		throw new System.NotSupportedException();
	}
	void System.Collections.IDictionary.Remove(object key)
	{
		throw new System.NotSupportedException();
	}
	void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Add(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
	{
		throw new System.NotSupportedException();
	}
	void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Clear()
	{
		throw new System.NotSupportedException();
	}
	void System.Collections.IDictionary.Clear()
	{
		throw new System.NotSupportedException();
	}
	bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Contains(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
	{
		return ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>)GetSnapshot()).Contains(item);
	}
	void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.CopyTo(System.Collections.Generic.KeyValuePair<TKey, TValue>[] array, int arrayIndex)
	{
		((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>)GetSnapshot()).CopyTo(array, arrayIndex);
	}
	void System.Collections.ICollection.CopyTo(System.Array array, int index)
	{
		((System.Collections.ICollection)GetSnapshot()).CopyTo(array, index);
	}
	bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>.Remove(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
	{
		throw new System.NotSupportedException();
	}
	/// <summary>
	/// Flushes first so every interface view includes values still pending. The returned dictionary
	/// is not changed later, so enumerating it is unaffected by concurrent adds.
	/// </summary>
	private System.Collections.Generic.Dictionary<TKey, TValue> GetSnapshot()
	{
		Flush();
		return current;
	}
	public TValue GetOrAdd(TKey key, System.Func<TKey, TValue> valueFactory)
	{
		System.Func<TKey, TValue> _valueFactory = valueFactory;
		// The wrapper ignores its argument; false only fills the TArg slot.
		return this.GetOrAddWithArgument(key, (_key, _arg) => { return _valueFactory(_key); }, false);
	}
	public TValue GetOrAddFromLookup(TKey key, ValueLookup valueFactory)
	{
		var _valueFactory = valueFactory;
		// The lookup's bool result is not consulted. Whatever it writes to value is cached,
		// including default.
		return this.GetOrAddWithArgument(key, (_key, _arg) => { TValue _value; _valueFactory(_key, out _value); return _value; }, false);
	}
	public delegate bool ValueLookup(TKey key, out TValue value);
	public TValue GetOrAddWithArgument<TArg>(TKey key, System.Func<TKey, TArg, TValue> valueFactory, TArg factoryArgument)
	{
		// Lock-free fast path. A hit here never touches requestCount.
		if (!current.TryGetValue(key, out TValue currentValue))
		{
			lock (pending)
			{
				// Re-checks current under the lock, because another thread may have flushed
				// between the first lookup and taking the lock.
				if (!current.TryGetValue(key, out currentValue) && !pending.TryGetValue(key, out currentValue))
				{
					// The factory runs while the lock is held. At most one value is created per
					// key until a flush, and a slow factory blocks every other miss.
					pending.Add(key, currentValue = valueFactory(key, factoryArgument));
				}
				// Counts every request that missed current, including ones answered from pending.
				// For example, with cachingThreshold 3 the third such request merges pending into
				// current.
				++requestCount;
				if (requestCount >= cachingThreshold)
				{
					FlushPending();
				}
			}
		}
		return currentValue;
	}
	private void Flush()
	{
		lock (pending)
		{
			FlushPending();
		}
	}
	private void FlushPending()
	{
		// With nothing to merge, current and requestCount are left as they are.
		if (pending.Count > 0)
		{
			requestCount = 0;
			System.Collections.Generic.Dictionary<TKey, TValue> _dictionary;
			int capacity = current.Count + pending.Count;
			// Below maxCapacity everything is kept. Keys cannot collide, since a key only enters
			// pending after missing in current under the same lock.
			if (capacity < maxCapacity)
			{
				_dictionary = new System.Collections.Generic.Dictionary<TKey, TValue>(capacity, pending.Comparer);
				foreach (var pair in current)
				{
					_dictionary.Add(pair.Key, pair.Value);
				}
				foreach (var pair in pending)
				{
					_dictionary.Add(pair.Key, pair.Value);
				}
			}
			else
			{
				// At or above maxCapacity, only the first cachingLimit entries survive, current's
				// before pending's, in dictionary enumeration order. For example, cachingLimit 100
				// with 150 current and 20 pending keeps 100 from current and drops the other 70.
				capacity = cachingLimit;
				_dictionary = new System.Collections.Generic.Dictionary<TKey, TValue>(capacity, pending.Comparer);
				foreach (var pair in current)
				{
					if (capacity > 0)
					{
						_dictionary.Add(pair.Key, pair.Value);
						--capacity;
					}
					else if (IsDisposableValue)
					{
						((System.IDisposable)pair.Value).Dispose();
					}
					else if (hasCachingReturn)
					{
						this.cachingReturn(pair.Value);
					}
					else
					{
						// Without disposal or cachingReturn there is nothing to do with the rest,
						// so the loop stops. The pending loop then stops at once too, since
						// capacity is already 0.
						break;
					}
				}
				foreach (var pair in pending)
				{
					if (capacity > 0)
					{
						_dictionary.Add(pair.Key, pair.Value);
						--capacity;
					}
					else if (IsDisposableValue)
					{
						((System.IDisposable)pair.Value).Dispose();
					}
					else if (hasCachingReturn)
					{
						this.cachingReturn(pair.Value);
					}
					else
					{
						break;
					}
				}
			}
			// The reference swap hands the complete new dictionary to lock-free readers in one
			// step.
			current = _dictionary;
			pending.Clear();
		}
	}
}
