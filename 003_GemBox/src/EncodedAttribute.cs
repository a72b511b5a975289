/// <summary>
/// Pairs a string tag with a list of encoded byte arrays, built either from ready-made bytes or by
/// encoding one value through a ProtectionProvider. GetOid turns the tag into an Oid, and
/// DecodeValue turns one entry back into a typed value. Equality compares the tag plus every byte
/// of every entry.
/// </summary>
internal readonly struct EncodedAttribute : System.IEquatable<EncodedAttribute>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tag;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.IList<byte[]> values;

    /// <summary>
    /// Keeps the given array as the list without copying it, so later changes to those arrays show
    /// through this struct.
    /// </summary>
    public EncodedAttribute(string ntClass, byte[][] ntValues)
    {
        this.tag = ntClass;
        this.values = ntValues;
    }

    /// <summary>
    /// Encodes the single value and wraps the result as a one-entry list.
    /// </summary>
    public EncodedAttribute(string ntClass, object ntValue, ProtectionProvider provider)
        : this(ntClass, new byte[][] { provider.Encode(ntValue, true) })
    {
    }

    /// <summary>
    /// Gets the tag converted to an OID.
    /// </summary>
    /// <returns>The OID or <see langword="null" />.</returns>
    public System.Security.Cryptography.Oid GetOid()
        => this.tag == null
            ? null
            : Oids.Default2.Lookup(this.tag) ?? new System.Security.Cryptography.Oid(this.tag, this.tag);

    /// <summary>
    /// Gets list of values.
    /// </summary>
    /// <returns>List of values.</returns>
    public System.Collections.Generic.IList<byte[]> GetRawData()
        => this.values;

    /// <summary>
    /// Gets the value as expected type from list of values at index.
    /// </summary>
    /// <param name="index">Index of values.</param>
    /// <param name="parser">Parser.</param>
    /// <returns>Typed value.</returns>
    public T DecodeValue<T>(int index, ProtectionProvider parser)
        => (T)parser.Decode(this.GetRawData()[index], typeof(T));

    #region IEquatable implementation

    /// <summary>
    /// Compares the tags by string value first, then the entry counts, then each pair of arrays
    /// byte by byte; a length mismatch at any index ends the comparison early.
    /// </summary>
    public bool Equals(EncodedAttribute other)
    {
        if (this.tag != other.tag)
            return false;

        if (this.GetRawData().Count != other.GetRawData().Count)
            return false;

        for (int i = 0; i < this.GetRawData().Count; i++)
        {
            var v1 = this.GetRawData()[i];
            var v2 = other.GetRawData()[i];

            if (v1.Length != v2.Length)
                return false;

            for (int j = 0; j < v1.Length; j++)
                if (v1[j] != v2[j])
                    return false;
        }

        return true;
    }

    public override bool Equals(object obj)
        => obj is EncodedAttribute && this.Equals((EncodedAttribute)obj);

    #endregion

    #region Overriden methods

    /// <summary>
    /// Hashes only the tag, which stays consistent with Equals because equal attributes always have
    /// equal tags.
    /// </summary>
    public override int GetHashCode()
        => HashCodeExtensions.SafeHashCode(this.tag);

    public override string ToString()
        => LookupBuilder.FormatOid(this.GetOid());

    #endregion
}
