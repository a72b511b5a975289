/// <summary>
/// Stores a name fixed at construction, plus a count and label that can change; Resolve hands back
/// the label and reports the count through its number argument.
/// </summary>
internal sealed class NamedRecord : RecordBase {
    private int count;
    private string label;
    private readonly string name;

    internal NamedRecord(string name) {
        this.name = name;
    }
    public int GetCount() {
        return count;
    }
    public void SetCount(int value) {
        count = value;
    }
    public string GetLabel() {
        return label;
    }
    public void SetLabel(string value) {
        label = value;
    }
    public string GetName() {
        return name;
    }
    protected override string Resolve(bool flag, RequestContext context, ParameterSet parameters, ref ErrorInfo error, ref string format, ref string text, ref int number) {
        // Only number is written; error, format and text keep the caller's values.
        number = GetCount();
        return GetLabel();
    }
}
