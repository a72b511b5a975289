internal sealed partial class NamedItem {

    #region Constructors

    public NamedItem() {
    }

    #endregion


    #region Methods

    internal NameDefinition GetContent() {
        return definition;
    }

    internal void SetContent(NameDefinition value) {
        // Keeps the text in step with the definition; passing null clears both.
        definition = value;
        text = value?.ybj();
    }

    internal string GetText() {
        return ResolveText();
    }

    internal void SetText(string value) {
        WriteText(adfc(value));
    }

    internal string ResolveText() {
        // The definition's text wins whenever a definition is set; the stored text is used only
        // without one.
        return definition?.ybj() ?? text;
    }

    internal void WriteText(string value) {
        text = value;

        // The new text is pushed into the definition too, so both sources agree.
        if (definition != null)
            definition.ybk(text);
    }

    internal NamedItem CloneRange(Workbook source, Workbook target) {
        var clone = new NamedItem();
        // The definition is copied for the target workbook, the text is copied as is, and a
        // missing definition stays null.
        clone.definition = definition?.ybp(true, source, target);
        clone.text = text;
        return clone;
    }

    #endregion


    #region Instance fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private NameDefinition definition;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string text;

    #endregion
}
