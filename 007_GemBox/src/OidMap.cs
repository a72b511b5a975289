/// <summary>
/// Two-way map between OID values and friendly names, kept as two dictionaries so lookups work from
/// either side. Enumeration builds Oid objects from the value-to-name side. Add inserts into both
/// sides with Dictionary.Add. AddEntry returns the map for chaining, and Build ends the chain by
/// returning the same instance.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class OidMap : System.Collections.Generic.IEnumerable<System.Security.Cryptography.Oid>, System.Collections.IEnumerable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<string, string> namesByValue = new System.Collections.Generic.Dictionary<string, string>();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<string, string> valuesByName = new System.Collections.Generic.Dictionary<string, string>();
    public int Count()
    {
        return namesByValue.Count;
    }
    public void Add(string value, string name)
    {
        // Throws ArgumentException if value is already a key, or, at the second Add, if name is.
        namesByValue.Add(value, name);
        valuesByName.Add(name, value);
    }
    public OidMap AddEntry(string name, string value)
    {
        // A duplicate name throws here; the value side is written through CharUtilities.faa, not
        // Dictionary.Add.
        valuesByName.Add(name, value);
        CharUtilities.faa<string, string>(namesByValue, value, name);
        return this;
    }
    public OidMap Build()
    {
        return this;
    }
    /// <summary>
    /// An unknown value returns null instead of throwing, and each hit builds a new Oid.
    /// </summary>
    public System.Security.Cryptography.Oid GetOidByValue(string value)
    {
        string name;
        if (!namesByValue.TryGetValue(value, out name))
        {
            return null;
        }
        return new System.Security.Cryptography.Oid(value, name);
    }
    public System.Security.Cryptography.Oid GetOidByName(string name)
    {
        string value;
        if (!valuesByName.TryGetValue(name, out value))
        {
            return null;
        }
        // Indexes namesByValue directly, so every value stored against a name must also be a key
        // there.
        return new System.Security.Cryptography.Oid(value, namesByValue[value]);
    }
    public string GetNameByValue(string value)
    {
        string name;
        if (!namesByValue.TryGetValue(value, out name))
        {
            return null;
        }
        return name;
    }
    public string GetValueByName(string name)
    {
        string value;
        if (!valuesByName.TryGetValue(name, out value))
        {
            return null;
        }
        return value;
    }
    /// <summary>
    /// Order follows the value-side dictionary's enumeration.
    /// </summary>
    public System.Collections.Generic.IEnumerator<System.Security.Cryptography.Oid> GetEnumerator()
    {
        foreach (System.Collections.Generic.KeyValuePair<string, string> entry in namesByValue)
        {
            yield return new System.Security.Cryptography.Oid(entry.Key, entry.Value);
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    /// <summary>
    /// Null gives an empty string. The friendly name is wrapped in pooled delimiters after the
    /// value only when it is non-empty and differs from the value; otherwise the bare value is
    /// returned.
    /// </summary>
    public static string FormatOid(System.Security.Cryptography.Oid oid)
    {
        if (oid == null)
        {
            return string.Empty;
        }
        string text = oid.Value;
        string friendlyName = oid.FriendlyName;
        if (!string.IsNullOrEmpty(friendlyName) && friendlyName != text)
        {
            text = text + StringPool.GetString(-1530268029) + friendlyName + StringPool.GetString(-1530268012);
        }
        return text;
    }
}
