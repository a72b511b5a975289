/// <summary>
/// Bundles a name, two GemBox Document fields, a boolean and an arbitrary object into one immutable
/// value, fixed at construction and read back only through the getter methods.
/// </summary>
internal readonly struct FieldReference {
    private readonly string name;
    private readonly GemBox.Document.Field firstField;
    private readonly GemBox.Document.Field secondField;
    private readonly bool flag;
    private readonly object value;

    /// <summary>
    /// Stores each argument as given, with no checks, so null names, fields or values pass straight
    /// through to the getters.
    /// </summary>
    public FieldReference(string name, GemBox.Document.Field firstField, GemBox.Document.Field secondField, bool flag, object value)
    {
        this.name = name;
        this.firstField = firstField;
        this.secondField = secondField;
        this.flag = flag;
        this.value = value;
    }

    public string GetName() => name;
    public GemBox.Document.Field GetFirstField() => firstField;
    public GemBox.Document.Field GetSecondField() => secondField;
    public bool GetFlag() => flag;
    public object GetValue() => value;
}
