/// <summary>
/// An immutable pair of a PDF value and its name. The string constructor parses the name into a
/// BinarySequence before storing it.
/// </summary>
internal struct NamedValue
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BinarySequence name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfValue value;

    public NamedValue(BinarySequence itemName, PdfValue value)
    {
        name = itemName;
        this.value = value;
    }

    public NamedValue(string itemName, PdfValue value) : this(BinarySequence.Parse(itemName), value)
    {
    }

    public readonly BinarySequence GetName() => name;

    public readonly PdfValue GetValue() => value;

    /// <summary>
    /// Joins the name, a separator from the string table and the value's DebuggerDisplayValue into
    /// one display string.
    /// </summary>
    public override string ToString() => GetName().ToString() + StringTable.bvwc(-1060707010) + GetValue().DebuggerDisplayValue;
}
