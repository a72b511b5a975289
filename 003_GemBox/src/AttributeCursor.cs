internal struct AttributeCursor
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly XmlNodeReader reader;

    internal AttributeCursor(XmlNodeReader reader)
    {
        this.reader = reader;
    }

    public string GetGivenName()
    {
        return this.reader.GetPrefix();
    }
    public string GetSurname()
    {
        return this.reader.GetLocalName();
    }
    public string GetTitle()
    {
        return this.reader.GetNamespaceUri();
    }
    public override string ToString()
    {
        // Empty parts are left out. Namespace "urn:x", prefix "a" and local name "b" give
        // "<urn:x>a:b".
        return (string.IsNullOrEmpty(this.GetTitle())
            ? string.Empty
            : "<" + this.GetTitle() + ">")
            + (string.IsNullOrEmpty(this.GetGivenName())
            ? string.Empty
            : this.GetGivenName() + ":")
            + this.GetSurname();
    }
    /// <summary>
    /// Defines an implicit conversion of a <see cref="AttributeCursor" /> to <see cref="string" />.
    /// </summary>
    /// <param name="attributevalue">The attributevalue to convert.</param>
    /// <returns>
    /// The resulting conversion.
    /// </returns>
    public static implicit operator string(AttributeCursor attributevalue)
    {
        // Converts to the local name only. Prefix and namespace are dropped.
        return attributevalue.GetSurname();
    }
}
