/// <summary>
/// Holds a name fixed at construction plus a position and label that can be changed at any time,
/// and resolves its source by reporting the stored position and returning the stored label.
/// </summary>
internal sealed class ResolvedSource : ValidatedSetting {
    private int position;
    private string label;
    private readonly string name;

    internal ResolvedSource(string name) {
        this.name = name;
    }
    public int GetPosition() {
        return position;
    }
    public void SetPosition(int value) {
        position = value;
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
    /// <summary>
    /// Reads none of its inputs; kind, text and format pass through unchanged, and only
    /// resolvedPosition is overwritten.
    /// </summary>
    protected override string ResolveSource(bool validate, glq settings, bn document, ref epi kind, ref string text, ref string format, ref int resolvedPosition) {
        resolvedPosition = GetPosition();
        return GetLabel();
    }
}
