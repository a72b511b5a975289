/*
 * Wraps an existing IDictionary<Account, string> by reference, forwarding reads to it and gating
 * writes on a read-only flag fixed at construction. When read-only, the indexer setter, Add and
 * Clear throw NotSupportedException, while Remove returns false without touching the wrapped
 * dictionary. A null value is refused with ArgumentNullException. The non-generic indexer,
 * Contains, Add and Remove cast their object arguments and route through the generic members, so
 * the same checks apply through both interfaces.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.DictionaryDebugView<Account, string>))]
internal sealed class DictionaryWrapper : IDictionary<Account, string>, IDictionary {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDictionary<Account, string> dictionary;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isReadOnly;

	/// <summary>
	/// The dictionary is kept, not copied, so changes made through other references to it show
	/// through this wrapper.
	/// </summary>
	internal DictionaryWrapper(IDictionary<Account, string> dictionary, bool isReadOnly) {
        this.dictionary = dictionary;
        this.isReadOnly = isReadOnly;
    }

    public bool IsReadOnly {
        get {
            return this.isReadOnly;
        }
    }

	public int Count {
		get {
			return this.dictionary.Count;
		}
	}

    /// <summary>
    /// Keys and Values come straight from the wrapped dictionary, not through read-only views, so
    /// the flag does not govern them.
    /// </summary>
    public ICollection<Account> Keys {
        get {
            return this.dictionary.Keys;
        }
    }

    public ICollection<string> Values {
        get {
            return this.dictionary.Values;
        }
    }

	public string this[Account key] {
		get {
			return this.dictionary[key];
		}
		set {
			// The read-only check runs before the null check, so a read-only wrapper reports
			// NotSupportedException even for a null value.
			EnsureWritable();
			this.dictionary[key] = RequireValue(value);
		}
	}

    public bool TryGetValue(Account key, out string value) {
        return this.dictionary.TryGetValue(key, out value);
    }

	public bool ContainsKey(Account key) {
		return this.dictionary.ContainsKey(key);
	}

    public bool Contains(KeyValuePair<Account, string> item) {
        return this.dictionary.Contains(item);
    }

	public void Add(Account key, string value) {
		EnsureWritable();
		this.dictionary.Add(key, RequireValue(value));
	}

    /// <summary>
    /// Routing through Add(key, value) applies both the read-only and null checks to pairs as well.
    /// </summary>
    public void Add(KeyValuePair<Account, string> item) {
        this.Add(item.Key, item.Value);
    }

    /// <summary>
    /// Unlike Add and Clear, removal on a read-only wrapper returns false instead of throwing, and
    /// the short-circuit keeps the wrapped dictionary untouched.
    /// </summary>
    public bool Remove(Account key) {
        return !IsReadOnly && this.dictionary.Remove(key);
    }

    public bool Remove(KeyValuePair<Account, string> item) {
        return !IsReadOnly && this.dictionary.Remove(item);
    }

	public void Clear() {
		EnsureWritable();
		this.dictionary.Clear();
	}
	
	public void CopyTo(KeyValuePair<Account, string>[] array, int arrayIndex) {
        this.dictionary.CopyTo(array, arrayIndex);
    }

    public IEnumerator<KeyValuePair<Account, string>> GetEnumerator() {
        return this.dictionary.GetEnumerator();
    }

	private void EnsureWritable() {
		if (IsReadOnly)
			throw new NotSupportedException(StringTable.GetLabel(-535402667));
	}

	/// <summary>
	/// Returns the argument unchanged when it is not null, so it can wrap the value in the same
	/// expression that stores it.
	/// </summary>
	private static string RequireValue(string text) {
		return text ?? throw new ArgumentNullException(StringTable.GetLabel(-535394156));
	}

	object ICollection.SyncRoot {
        get { return null; }
    }

    bool ICollection.IsSynchronized {
        get { return false; }
    }

    /// <summary>
    /// Reports a fixed size exactly when the wrapper is read-only.
    /// </summary>
    bool IDictionary.IsFixedSize {
        get { return IsReadOnly; }
    }

    /// <summary>
    /// Requires the wrapped dictionary to also implement the non-generic IDictionary, or this cast
    /// throws InvalidCastException.
    /// </summary>
    ICollection IDictionary.Keys {
        get { return ((IDictionary) this.dictionary).Keys; }
    }

    ICollection IDictionary.Values {
        get { return ((IDictionary) this.dictionary).Values; }
    }

    object IDictionary.this[object key] {
        get {
            var k = key as Account;
            // The 'as' cast makes a null or non-Account key yield null instead of throwing; a
            // missing Account key still throws from the wrapped indexer.
            return k == null ? null : this[k];
        }
        // Direct casts here throw InvalidCastException for a wrong key or value type; a null value
        // passes the cast and is then refused by RequireValue.
        set { this[(Account) key] = (string) value; }
    }

    bool IDictionary.Contains(object key) {
        var k = key as Account;
        return k != null && this.ContainsKey(k);
    }

    void IDictionary.Add(object key, object value) {
        this.Add((Account) key, (string) value);
    }

    /// <summary>
    /// The result of Remove is discarded, so on a read-only wrapper this call silently does
    /// nothing.
    /// </summary>
    void IDictionary.Remove(object key) {
        this.Remove((Account) key);
    }

    void ICollection.CopyTo(Array array, int index) {
        ((IDictionary) this.dictionary).CopyTo(array, index);
    }

    IDictionaryEnumerator IDictionary.GetEnumerator() {
        return ((IDictionary) this.dictionary).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return ((IEnumerable) this.dictionary).GetEnumerator();
    }
}
