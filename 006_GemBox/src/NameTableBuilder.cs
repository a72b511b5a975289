/*
 * A two-way table between OID value strings and friendly names, held in two dictionaries that
 * lookups read in either direction. Add requires both keys to be new, because Dictionary.Add
 * throws on a duplicate. AddPair enforces this only for the friendly name and passes the reverse
 * entry to StringExtensions.cvgv. Enumeration and count follow the value-keyed dictionary, and
 * FormatOid renders an Oid as text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class NameTableBuilder : IEnumerable<Oid>
{
    #region Instance fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<string, string> friendlyNamesByValue = [];

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<string, string> valuesByFriendlyName = [];

    #endregion

    #region Instance methods

    #region Public

    /// <summary>
    /// Counts entries keyed by value only.
    /// </summary>
    public int GetCount() => friendlyNamesByValue.Count;
    public void Add(string value, string friendlyName)
    {
        // If the value is new but the friendly name already exists, the value entry stays while
        // the exception propagates.
        friendlyNamesByValue.Add(value, friendlyName);
        valuesByFriendlyName.Add(friendlyName, value);
    }

    public NameTableBuilder AddPair(string friendlyName, string value)
    {
        valuesByFriendlyName.Add(friendlyName, value);
        StringExtensions.cvgv(friendlyNamesByValue, value, friendlyName);
        return this;
    }

    /// <summary>
    /// Returns the same instance, so AddPair calls can be chained and closed with Finish.
    /// </summary>
    public NameTableBuilder Finish() => this;

    public Oid? GetOidByValue(string value) => friendlyNamesByValue.TryGetValue(value, out string? friendlyName) ? new Oid(value, friendlyName) : null;
    /// <summary>
    /// The friendly name comes from friendlyNamesByValue, whose indexer throws KeyNotFoundException
    /// if the value has no entry there.
    /// </summary>
    public Oid? GetOidByFriendlyName(string friendlyName) => valuesByFriendlyName.TryGetValue(friendlyName, out string? value) ? new Oid(value, friendlyNamesByValue[value]) : null;
    public string? GetFriendlyNameByValue(string value) => friendlyNamesByValue.TryGetValue(value, out string? friendlyName) ? friendlyName : null;
    public string? GetValueByFriendlyName(string friendlyName) => valuesByFriendlyName.TryGetValue(friendlyName, out string? value) ? value : null;

    [return: NotNull] 
    public IEnumerator<Oid> GetEnumerator()
    {
        // Builds a new Oid for each entry, in the dictionary's enumeration order.
        foreach (KeyValuePair<string, string> entry in friendlyNamesByValue)
            yield return new Oid(entry.Key, entry.Value);
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    #endregion

    #region Static

    [return: NotNull]
    public static string FormatOid(Oid? oid)
    {
        if (oid == null)
            return string.Empty;

        string value = oid.Value;
        string? friendlyName = oid.FriendlyName;

        // A null Oid gives an empty string. A missing friendly name, or one equal to the value,
        // gives the value alone. Otherwise the friendly name follows the value between two
        // resource strings.
        return string.IsNullOrEmpty(friendlyName) || friendlyName == value ? value : value + ResourceStrings.GetString(-1865205970) + friendlyName + ResourceStrings.GetString(-1865221033);
    }

    #endregion

    #endregion
}
