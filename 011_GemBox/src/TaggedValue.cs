/// <summary>
/// Pairs a value with an optional Adjustment tag and stores the tag's code when constructed.
/// ToString prints the value and, when a tag is present, appends a string from StringTable followed
/// by the tag's own text.
/// </summary>
internal readonly struct TaggedValue<T> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly T Value;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Adjustment Tag;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Adjustment TagCode;
    public TaggedValue(T value, Adjustment tag) {
        Value = value;
        Tag = tag;
        // A null tag leaves TagCode null, because the null-conditional call skips GetTagCode.
        TagCode = (Tag?.GetTagCode());
    }

    public override string ToString() {
        string text;
        string valueText = Value.ToString();
        text = valueText;
        // Without a tag, the result is just the value's text.
        if (Tag is not null) {
            text = text + (StringTable.GetString(-1060796921) + Tag.ToString());
        }
        return text;
    }
}
