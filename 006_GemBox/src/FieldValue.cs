/// <summary>
/// Immutable value that holds a field name, two field references, a boolean and an arbitrary
/// object; the constructor sets them once and each getter returns one unchanged.
/// </summary>
internal readonly struct FieldValue
{
    private readonly string fieldName;
    private readonly GemBox.Document.Field startField;
    private readonly GemBox.Document.Field separatorField;
    private readonly bool isSuppressed;
    private readonly object value;

    public FieldValue(string fieldName, GemBox.Document.Field startField, GemBox.Document.Field separatorField, bool isSuppressed, object value)
    {
        this.fieldName = fieldName;
        this.startField = startField;
        this.separatorField = separatorField;
        this.isSuppressed = isSuppressed;
        this.value = value;
    }

    /// <summary>
    /// Returns the stored fieldName as passed in, not any text read from the fields.
    /// </summary>
    public string GetText() => this.fieldName;

    public GemBox.Document.Field GetFirstField() => this.startField;

    public GemBox.Document.Field GetSecondField() => this.separatorField;

    /// <summary>
    /// Returns isSuppressed exactly as given to the constructor.
    /// </summary>
    public bool GetFlag() => this.isSuppressed;

    public object GetValue() => this.value;
}
