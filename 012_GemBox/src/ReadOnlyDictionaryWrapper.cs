/*
 * Wraps an IDictionary<ColorSpec, string> with a read-only flag and implements both the generic
 * and non-generic dictionary interfaces. Reads, counts and enumeration go straight to the wrapped
 * dictionary, which is held by reference, so its later changes show through. When read-only, the
 * indexer setter, Add and Clear throw NotSupportedException, while both Remove overloads return
 * false instead. Null values are rejected with ArgumentNullException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(DictionaryDebugView<ColorSpec, string>))]
internal sealed class ReadOnlyDictionaryWrapper : IDictionary<ColorSpec, string>, ICollection<KeyValuePair<ColorSpec, string>>, IEnumerable<KeyValuePair<ColorSpec, string>>, IEnumerable, IDictionary, ICollection
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDictionary<ColorSpec, string> inner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool readOnly;

	/// <summary>
	/// A read-only wrapper reports a fixed size, and a writable one does not.
	/// </summary>
	bool IDictionary.IsFixedSize => IsReadOnly;

	/// <summary>
	/// The non-generic Keys, Values, CopyTo and enumerator cast the wrapped dictionary to
	/// IDictionary. A wrapped object that does not implement it makes these throw
	/// InvalidCastException.
	/// </summary>
	ICollection IDictionary.Keys => ((IDictionary)inner).Keys;

	ICollection IDictionary.Values => ((IDictionary)inner).Values;

	object? IDictionary.this[object key]
	{
		get
		{
			// A key of the wrong type returns null rather than throwing. A missing ColorSpec key
			// goes to the wrapped indexer.
			if (!(key is ColorSpec colorSpec))
			{
				return null;
			}
			return this[colorSpec];
		}
		set
		{
			// Wrong key or value types throw InvalidCastException. A null value passes the cast
			// but is rejected by ValidateValue.
			this[(ColorSpec)key] = (string)value;
		}
	}

	/// <summary>
	/// Reports no synchronization object and no thread safety.
	/// </summary>
	object ICollection.SyncRoot => null;

	bool ICollection.IsSynchronized => false;

	public bool IsReadOnly => readOnly;

	public int Count => inner.Count;

	public ICollection<ColorSpec> Keys => inner.Keys;

	public ICollection<string> Values => inner.Values;

	public string this[[DisallowNull] ColorSpec key]
	{
		get
		{
			return inner[key];
		}
		set
		{
			ThrowIfReadOnly();
			// The read-only check runs before value validation, so a read-only wrapper throws
			// NotSupportedException even for a null value.
			inner[key] = ValidateValue(value);
		}
	}

	internal ReadOnlyDictionaryWrapper(IDictionary<ColorSpec, string> dictionary, bool isReadOnly)
	{
		inner = dictionary;
		readOnly = isReadOnly;
	}

	public bool TryGetValue([DisallowNull] ColorSpec key, [MaybeNullWhen(false)] out string value)
	{
		return inner.TryGetValue(key, out value);
	}

	public bool ContainsKey([DisallowNull] ColorSpec key)
	{
		return inner.ContainsKey(key);
	}

	bool IDictionary.Contains(object key)
	{
		if (!(key is ColorSpec key2))
		{
			return false;
		}
		return ContainsKey(key2);
	}

	public bool Contains(KeyValuePair<ColorSpec, string> item)
	{
		return inner.Contains(item);
	}

	public void Add([DisallowNull] ColorSpec key, string value)
	{
		ThrowIfReadOnly();
		inner.Add(key, ValidateValue(value));
	}

	public void Add(KeyValuePair<ColorSpec, string> item)
	{
		// Routes through Add, so the read-only and null checks apply here too.
		Add(item.Key, item.Value);
	}

	void IDictionary.Add(object key, object value)
	{
		Add((ColorSpec)key, (string)value);
	}

	public bool Remove([DisallowNull] ColorSpec key)
	{
		// Returns false when read-only instead of throwing, unlike Add and Clear.
		if (!IsReadOnly)
		{
			return inner.Remove(key);
		}
		return false;
	}

	void IDictionary.Remove(object key)
	{
		Remove((ColorSpec)key);
	}

	public bool Remove(KeyValuePair<ColorSpec, string> item)
	{
		if (!IsReadOnly)
		{
			return inner.Remove(item);
		}
		return false;
	}

	public void Clear()
	{
		ThrowIfReadOnly();
		inner.Clear();
	}

	void ICollection.CopyTo(Array array, int index)
	{
		((IDictionary)inner).CopyTo(array, index);
	}

	public void CopyTo(KeyValuePair<ColorSpec, string>[]? array, int arrayIndex)
	{
		inner.CopyTo(array, arrayIndex);
	}

	public IEnumerator<KeyValuePair<ColorSpec, string>> GetEnumerator()
	{
		return inner.GetEnumerator();
	}

	IDictionaryEnumerator IDictionary.GetEnumerator()
	{
		return ((IDictionary)inner).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)inner).GetEnumerator();
	}

	private void ThrowIfReadOnly()
	{
		if (IsReadOnly)
		{
			throw new NotSupportedException(StringResources.GetString(1104275907));
		}
	}

	private static string ValidateValue(string? value)
	{
		// Rejects null values, so the wrapped dictionary never holds a null string through this
		// wrapper.
		return value ?? throw new ArgumentNullException(StringResources.GetString(1104249925));
	}
}
