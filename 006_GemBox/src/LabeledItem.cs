/// <summary>
/// Holds a fixed title with a settable label and depth, and returns the label and depth through the
/// ResolveLabel override.
/// </summary>
internal sealed class LabeledItem : ItemBase {
    private int depth;
    private string label;
    private string title;

    /// <summary>
    /// The title is only set here, while label stays null and depth zero until their setters run.
    /// </summary>
    internal LabeledItem(string title) {
        this.title = title;
    }
    public int GetDepth() {
        return depth;
    }
    public void SetDepth(int value) {
        depth = value;
    }
    public string GetLabel() {
        return label;
    }
    public void SetLabel(string value) {
        label = value;
    }
    public string GetTitle() {
        return title;
    }
    /// <summary>
    /// Only level is written, from depth; style, prefix and suffix keep what the caller passed, and
    /// the remaining arguments are ignored.
    /// </summary>
    protected override string ResolveLabel(bool flag, czm context, gfq format, ref fyr style, ref string prefix, ref string suffix, ref int level) {
        level = GetDepth();
        return GetLabel();
    }
}
