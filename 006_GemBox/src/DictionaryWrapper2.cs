/*
 * Wraps a dictionary from CultureKey to string and exposes it through both the generic and the
 * non-generic dictionary interfaces, forwarding reads to the wrapped instance. When built as
 * read-only, Add, Clear and the indexer setter throw NotSupportedException, and Remove returns
 * false without touching the source. Writable paths reject null values with ArgumentNullException
 * before storing. Only a reference to the source is kept, so changes made to the source elsewhere
 * show through this wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(DictionaryDebugView<CultureKey, string>))]
internal sealed class DictionaryWrapper2 : IDictionary<CultureKey, string>, IDictionary
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDictionary<CultureKey, string> mta;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool mtb;

    /// <summary>
    /// The source is stored by reference, and the read-only flag is fixed for the wrapper's
    /// lifetime.
    /// </summary>
    internal DictionaryWrapper2(IDictionary<CultureKey, string> source, bool isReadOnly)
    {
        mta = source;
        mtb = isReadOnly;
    }

    /// <inheritdoc/>
    public bool IsReadOnly => mtb;

    /// <inheritdoc/>
    public int Count => mta.Count;

    /// <inheritdoc/>
    public ICollection<CultureKey> Keys => mta.Keys;

    /// <inheritdoc/>
    public ICollection<string> Values => mta.Values;

    /// <inheritdoc/>
    public string this[CultureKey key]
    {
        get => mta[key];
        set
        {
            StaticCheckIsReadOnly();
            // The read-only check runs first, so on a read-only wrapper a null value raises
            // NotSupportedException rather than ArgumentNullException.
            mta[key] = StaticRequireValue(value);
        }
    }

    /// <inheritdoc/>
    public bool TryGetValue(CultureKey key, out string value) => mta.TryGetValue(key, out value);

    /// <inheritdoc/>
    public bool ContainsKey(CultureKey key) => mta.ContainsKey(key);

    /// <inheritdoc/>
    public bool Contains(KeyValuePair<CultureKey, string> item) => mta.Contains(item);

    /// <inheritdoc/>
    public void Add(CultureKey key, string value)
    {
        StaticCheckIsReadOnly();
        mta.Add(key, StaticRequireValue(value));
    }

    /// <inheritdoc/>
    public void Add(KeyValuePair<CultureKey, string> item) => ((IDictionary<CultureKey, string>)this).Add(item.Key, item.Value);

    /// <inheritdoc/>
    public bool Remove(CultureKey key) => !IsReadOnly && mta.Remove(key);

    /// <inheritdoc/>
    public bool Remove(KeyValuePair<CultureKey, string> item) => !IsReadOnly && ((ICollection<KeyValuePair<CultureKey, string>>)mta).Remove(item);

    /// <inheritdoc/>
    public void Clear()
    {
        StaticCheckIsReadOnly();
        mta.Clear();
    }

    /// <inheritdoc/>
    public void CopyTo(KeyValuePair<CultureKey, string>[] array, int arrayIndex) => mta.CopyTo(array, arrayIndex);

    /// <inheritdoc/>
    public IEnumerator<KeyValuePair<CultureKey, string>> GetEnumerator() => mta.GetEnumerator();

    private void StaticCheckIsReadOnly()
    {
        if (IsReadOnly)
            throw new NotSupportedException(ResourceStrings.GetString(-1865142676));
    }

    /// <summary>
    /// Every write path goes through this null guard, including the non-generic indexer and Add
    /// after their casts.
    /// </summary>
    private static string StaticRequireValue(string value) =>
        value ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865151031));

    /// <summary>
    /// No synchronization object is offered: SyncRoot is null and IsSynchronized is false.
    /// </summary>
    object ICollection.SyncRoot => null;

    bool ICollection.IsSynchronized => false;

    /// <summary>
    /// Reports a fixed size exactly when read-only, since Add and Remove are refused then.
    /// </summary>
    bool IDictionary.IsFixedSize => IsReadOnly;

    ICollection IDictionary.Keys => ((IDictionary)mta).Keys;

    ICollection IDictionary.Values => ((IDictionary)mta).Values;

    object IDictionary.this[object key]
    {
        // A key of any other type reads as null instead of throwing.
        get => key is CultureKey cultureKey ? this[cultureKey] : null;
        // Casts key and value directly, so a key that is not a CultureKey or a non-string value
        // throws InvalidCastException before the read-only and null checks run.
        set => this[(CultureKey)key] = (string)value;
    }

    bool IDictionary.Contains(object key) => key is CultureKey cultureKey && ContainsKey(cultureKey);

    void IDictionary.Add(object key, object value) => Add((CultureKey)key, (string)value);

    /// <summary>
    /// The bool result is dropped, so on a read-only wrapper the removal is silently skipped.
    /// </summary>
    void IDictionary.Remove(object key) => Remove((CultureKey)key);

    /// <summary>
    /// These non-generic members cast the source to IDictionary, so a source that does not
    /// implement it throws InvalidCastException here.
    /// </summary>
    void ICollection.CopyTo(Array array, int index) => ((IDictionary)mta).CopyTo(array, index);

    IDictionaryEnumerator IDictionary.GetEnumerator() => ((IDictionary)mta).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)mta).GetEnumerator();
}
