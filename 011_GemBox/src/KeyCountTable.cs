/// <summary>
/// StreamSection with caching turned on. Its InitializeMaps override runs the base setup first and
/// then creates two empty PdfString-to-int dictionaries, primary and secondary counts, which stay
/// null until that call. Four index fields start at -1. GetChildren returns the base result
/// unchanged, and the constructor only passes the stream, section info and document to the base.
/// </summary>
internal sealed class KeyCountTable : StreamSection {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<PdfString, int> primaryCounts;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<PdfString, int> secondaryCounts;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int firstIndex = -1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int secondIndex = -1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int thirdIndex = -1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int fourthIndex = -1;
    internal KeyCountTable(System.IO.Stream stream, SectionInfo info, Document4 document) : base(stream, info, document) {
    }
    protected override bool IsCachingEnabled() {
        return true;
    }
    protected override void InitializeMaps() {
        base.InitializeMaps();
        primaryCounts = new System.Collections.Generic.Dictionary<PdfString, int>();
        secondaryCounts = new System.Collections.Generic.Dictionary<PdfString, int>();
    }
    protected override Gradient[] GetChildren() {
        return base.GetChildren();
    }
}
