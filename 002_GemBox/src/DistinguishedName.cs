/// <summary>
/// Wraps the raw encoded bytes of an X.500 distinguished name and decodes them through
/// X500DistinguishedName only when text is asked for. Equality and the cached hash code go by the
/// raw bytes, so two names that print alike but are encoded differently are not equal.
/// </summary>
internal sealed class DistinguishedName : System.IEquatable<DistinguishedName> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] rawData;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<int> hashCode;

    public DistinguishedName(byte[] rawData)
    {
        this.rawData = rawData;
    }

    public int GetRawLength()
    {
        return rawData.Length;
    }

    public string GetName()
    {
        if (name == null)
        {
            // Decoded once and kept; later calls return the stored string.
            name = new System.Security.Cryptography.X509Certificates.X500DistinguishedName(rawData).Name;
        }

        return name;
    }

    public string FindComponent(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return GetName();
        }

        // Each call decodes afresh in the multi-line form, splits it on btg.aaoo, and takes the
        // first part that starts with the key plus the resolved separator; Substring(key.Length +
        // 1) drops the key and one more character. With no match, the result is null.
        return System.Linq.Enumerable.FirstOrDefault<string>((System.Collections.Generic.IEnumerable<string>)new System.Security.Cryptography.X509Certificates.X500DistinguishedName(rawData).Format(true).Split(btg.aaoo, System.StringSplitOptions.RemoveEmptyEntries), new System.Func<string, bool>((string component) => {
            return component.StartsWith(key + ResourceStrings.ResolveString(1898346185), System.StringComparison.Ordinal);
        }))?.Substring(key.Length + 1);
    }

    public bool Equals(DistinguishedName other)
    {
        if (other == null)
        {
            return false;
        }

        return ByteArrayHelpers.ArrayEquals(rawData, other.rawData);
    }

    public override bool Equals(object obj)
    {
        DistinguishedName other = obj as DistinguishedName;
        return other != null && Equals(other);
    }

    public override int GetHashCode()
    {
        if (!hashCode.HasValue)
        {
            // Computed over all raw bytes on first use and reused after that.
            hashCode = new System.Nullable<int>(ByteArrayHelpers.ComputeHash(rawData, 0, rawData.Length));
        }

        return hashCode.GetValueOrDefault();
    }

    public override string ToString()
    {
        return GetName();
    }
}
