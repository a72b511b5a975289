internal sealed partial class IndexedOption : OptionNode {
    internal IndexedOption(string text) {
        sfh = text;
    }

    public int Index() {
        return sff;
    }
    public void Index(int value) {
        sff = value;
    }

    public string Name() {
        return sfg;
    }
    public void Name(string value) {
        sfg = value;
    }

    public string Source() {
        return sfh;
    }

    /// <summary>
    /// The index is passed out through the font-size slot and the name is returned; no other out
    /// value is changed.
    /// </summary>
    protected override string __n59785de48beab022f8d8b25b(bool isSimplifiedExport, LayoutParams transformState, ResolveContext exportContext, ref ResolveState exportState, ref string fontName, ref string colorName, ref int fontSize) {
        fontSize = Index();
        return Name();
    }
}
