/// <summary>
/// Readonly struct for two static entries, each found by an integer code and holding a name and
/// description taken from StringTable.avjf. FindByCode scans GetAll, and equality compares all
/// three fields by value, so GetHashCode combines the same fields to keep equal entries hashing
/// alike.
/// </summary>
internal readonly struct LookupEntry
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Code;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Description;

    private LookupEntry(string name, int code, string description)
    {
        Name = name;
        Code = code;
        Description = description;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static LookupEntry Primary = 
        new LookupEntry(StringTable.avjf(247378067), 1, StringTable.avjf(247378705));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static LookupEntry Secondary = 
        new LookupEntry(StringTable.avjf(247378057), 24, StringTable.avjf(247378782));
    
    /// <summary>
    /// Linear scan over GetAll that returns the first entry with a matching code, so 1 gives
    /// Primary and 24 gives Secondary; any other code throws LookupFailedException.
    /// </summary>
    public static LookupEntry FindByCode(int code)
    {
        foreach (var entry in LookupEntry.GetAll())
        {
            if (entry.Code == code)
            {
                return entry;
            }
        }

        throw new LookupFailedException(StringTable.avjf(247378850));
    }

    public static System.Collections.Generic.IEnumerable<LookupEntry> GetAll()
    {
        // Yields the current values of the static fields, Primary first.
        yield return LookupEntry.Primary;
        yield return LookupEntry.Secondary;
    }

    public static bool operator ==(LookupEntry a, LookupEntry b)
    {
        // Non-short-circuit & evaluates all three comparisons; string == compares contents, so
        // separately built entries with equal fields count as equal.
        return a.Name == b.Name & a.Code == b.Code & a.Description == b.Description;
    }

    public static bool operator !=(LookupEntry a, LookupEntry b)
    {
        return !(a == b);
    }

    public bool IsSameAs(LookupEntry other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        if (obj is LookupEntry)
        {
            var other = (LookupEntry)obj;
            return this.IsSameAs(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Null strings count as 0; for example, a null Name and Description with Code 1 gives
        // (0*397 ^ 1)*397 ^ 0 = 397.
        return (((this.Name != null ? this.Name.GetHashCode() : 0) * 397) ^ this.Code) * 397 ^ (this.Description != null ? this.Description.GetHashCode() : 0);
    }
}
