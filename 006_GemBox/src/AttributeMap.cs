/*
 * A string-keyed map of object values that passes every IDictionary member straight to one private
 * Dictionary, so it behaves exactly like that dictionary. Only code in the same assembly can
 * create it.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class AttributeMap : IDictionary<string, object>
{
	/// <summary>
	/// Hidden from the debugger so the variables view shows the map's own members rather than the
	/// inner dictionary.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, object> items = new Dictionary<string, object>();

	internal AttributeMap()
	{
	}

	/// <summary>
	/// Reading a missing key throws KeyNotFoundException. Setting a key adds it, or overwrites the
	/// value already stored under it.
	/// </summary>
	public object this[string key] { get => items[key]; set => items[key] = value; }

	public int Count => items.Count;

	public bool IsReadOnly => ((ICollection<KeyValuePair<string, object>>)items).IsReadOnly;

	public ICollection<string> Keys => ((IDictionary<string, object>)items).Keys;

	public ICollection<object> Values => ((IDictionary<string, object>)items).Values;

	public void Add(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)items).Add(item);

	/// <summary>
	/// A duplicate key throws ArgumentException rather than replacing the old value.
	/// </summary>
	public void Add(string key, object value) => items.Add(key, value);

	public void Clear() => items.Clear();

	public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)items).Contains(item);

	public bool ContainsKey(string key) => items.ContainsKey(key);

	public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)items).CopyTo(array, arrayIndex);

	public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => ((IEnumerable<KeyValuePair<string, object>>)items).GetEnumerator();

	public bool Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)items).Remove(item);

	public bool Remove(string key) => items.Remove(key);

	public bool TryGetValue(string key, out object value) => items.TryGetValue(key, out value);

	/// <summary>
	/// The non-generic enumerator yields the same key/value pairs as the generic one.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<KeyValuePair<string, object>>)items).GetEnumerator();
}
