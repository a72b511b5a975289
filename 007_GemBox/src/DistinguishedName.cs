using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

#pragma warning disable SA1649
/// <summary>
/// Represents the X500 distinguished name.
/// </summary>
internal sealed class DistinguishedName : global::System.IEquatable<DistinguishedName>
{
    /// <summary>
    /// The data.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] data;

    /// <summary>
    /// The name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string name;

    /// <summary>
    /// The hash code.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int? hashCode;

    /// <summary>
    /// Initializes a new instance of the <see cref="DistinguishedName" /> class.
    /// </summary>
    /// <param name="data">The value.</param>
    public DistinguishedName(byte[] data)
    {
        // The encoded bytes are kept by reference; equality and hashing depend on them not
        // changing afterwards.
        this.data = data;
    }

    /// <summary>
    /// Gets the size, in bytes, of the X500 distinguished name data.
    /// </summary>
    /// <returns>The size, in bytes, of the X500 distinguished name data.</returns>
    public int GetLength()
    {
        // Throws NullReferenceException when constructed with null data.
        return data.Length;
    }

    /// <summary>
    /// Gets the distinguished name from an X500 certificate name.
    /// </summary>
    /// <returns>A string that represents the X500 distinguished name.</returns>
    public string GetName()
    {
        // The decoded name is cached on first use, so decoding happens at most once per instance.
        if (name == null)
        {
            name = new System.Security.Cryptography.X509Certificates.X500DistinguishedName(data).Name;
        }

        return name;
    }

    /// <summary>
    /// Gets the distinguished name with the specified <paramref name="prefix"/> name fragment.
    /// </summary>
    /// <param name="prefix">The name fragment.</param>
    /// <returns>A <see cref="System.String"/> that represents the X500 sub-distinguished name.</returns>
    public string GetNamePart(string prefix)
    {
        DistinguishedName.PrefixMatcher matcher = new DistinguishedName.PrefixMatcher();
        matcher.Prefix = prefix;
        // A null or empty prefix returns the whole name instead of searching.
        if (string.IsNullOrEmpty(matcher.Prefix))
        {
            return GetName();
        }

        // Formats one component per line, keeps the first line that starts with the prefix and its
        // separator, and drops those prefix characters; null when none matches.
        return new System.Security.Cryptography.X509Certificates.X500DistinguishedName(data).Format(true)
                   .Split(CharacterSets.NewlineChars, System.StringSplitOptions.RemoveEmptyEntries)
                   .FirstOrDefault(matcher.Matches)?.Substring(matcher.Prefix.Length + 1);
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns><c>true</c> if the current object is equal to the <paramref name="other"/> parameter; otherwise <c>false</c>.</returns>
    public bool Equals(DistinguishedName other)
    {
        if (other == null)
        {
            return false;
        }

        // Equality compares the encoded bytes, so names that differ only in encoding are not
        // equal.
        return ByteUtils.ArrayEquals(data, other.data);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">An object to compare with this object.</param>
    /// <returns><c>true</c> if the specified object is equal to the current object; otherwise <c>false</c>.</returns>
    public override bool Equals(object obj)
    {
        DistinguishedName other = obj as DistinguishedName;
        return (other != null && Equals(other));
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>A hash code for the current <see cref="DistinguishedName"/>.</returns>
    public override int GetHashCode()
    {
        if (!hashCode.HasValue)
        {
            // The hash is cached on first use, consistent with Equals since both read the same
            // bytes.
            hashCode = ByteUtils.HashBytes(data, 0, data.Length);
        }

        return hashCode.GetValueOrDefault();
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
        return GetName();
    }

    /// <summary>
    /// Holds the prefix for the FirstOrDefault predicate in GetNamePart.
    /// </summary>
    private sealed class PrefixMatcher
    {
        /// <summary>
        /// The name fragment.
        /// </summary>
        public string Prefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixMatcher" /> class.
        /// </summary>
        public PrefixMatcher()
        {
        }

        /// <summary>
        /// Determines whether the specified line starts with the name fragment.
        /// </summary>
        /// <param name="line">The value.</param>
        /// <returns>A value indicating whether the condition is satisfied.</returns>
        internal bool Matches(string line)
        {
            // Ordinal comparison makes the prefix match case-sensitive and culture-independent.
            return line.StartsWith(Prefix + StringPool.GetString(-1530269366), System.StringComparison.Ordinal);
        }
    }
}
