/// <summary>
/// Holds a text, its runs in position order, and a sorted list of source start positions, and
/// answers position queries against them. FindRun starts from the run found by the previous lookup,
/// kept in currentIndex, so nearby queries move the cursor only a few steps. SliceRunAt and
/// GetRunEndingAt use it to return runs trimmed at a position.
/// </summary>
internal sealed class TextRunList : System.Collections.Generic.IEnumerable<TextRun3> {
    internal TextRunList(string text, ParagraphFormat locale, TextRun3[] runs, int[] sourceStarts, BidiParagraph[] sources) {
        this.text = text;
        this.locale = locale;
        this.runs = runs;
        this.sourceStarts = sourceStarts;
        this.sources = sources;
    }
    /// <summary>Gets the full original text.</summary>
    public string GetText() {
        return text;
    }
    public ParagraphFormat GetLocale() {
        return locale;
    }
    public int GetRunCount() {
        return runs.Length;
    }
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TextRun3 this[int index] {
        get {
            return runs[index];
        }
    }
    /// <summary>
    /// Returns the run covering index with its front cut off so it begins at index. A run at 10
    /// with count 5 and index 12 gives a run at 12 with count 3.
    /// </summary>
    public TextRun3 SliceRunAt(int index) {
        TextRun3 run = FindRun(index);
        if (run.nbh() != index) {
            return new TextRun3(index, run.nbi() - (index - run.nbh()), run.nbj(), run.nbk(), run.nbl());
        }
        return run;
    }
    public TextRun3 GetRunEndingAt(int index) {
        // Finds the run holding the character just before index and cuts its tail so it ends at
        // index. Index 0 has no such character and yields a default run. A run at 10 with count 5
        // and index 13 gives count 3.
        int i = index - 1;
        if (i < 0) {
            return default(TextRun3);
        }
        TextRun3 run = FindRun(i);
        int length = index - run.nbh();
        if (run.nbi() != length) {
            return new TextRun3(run.nbh(), length, run.nbj(), run.nbk(), this);
        }
        return run;
    }
    public BidiParagraph FindSource(int index) {
        // Only exact start positions match: BinarySearch returns a negative value for any other
        // index, which yields null. The search needs sourceStarts in ascending order.
        int num = System.Array.BinarySearch<int>(sourceStarts, index);
        if (num < 0) {
            return null;
        }
        return sources[num];
    }
    private TextRun3 FindRun(int index) {
        TextRun3 run = runs[currentIndex];
        // Treats nbh() as a run's first position and nbh()+nbi() as one past its last. It steps
        // back while the run starts after index, then forward while the run ends at or before
        // index, stopping at the final run.
        while (run.nbh() > index) {
            currentIndex = currentIndex - 1;
            run = runs[currentIndex];
        }
        while (run.nbh() + run.nbi() <= index) {
            if (currentIndex + 1 >= runs.Length) {
                break;
            }
            currentIndex = currentIndex + 1;
            run = runs[currentIndex];
        }
        return run;
    }
    /// <summary>Returns whether the character that preceded the specified index was whitespace.</summary>
    public bool IsAfterSpace(int index) {
        if (index == 0) {
            return false;
        }
        return char.IsWhiteSpace(GetText()[index - 1]);
    }
    public RunEnumerator<TextRun3> GetRunEnumerator() {
        return new RunEnumerator<TextRun3>(runs, runs.Length);
    }
    System.Collections.Generic.IEnumerator<TextRun3> System.Collections.Generic.IEnumerable<TextRun3>.GetEnumerator() {
        return GetRunEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetRunEnumerator();
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TextRun3[] runs;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int[] sourceStarts;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BidiParagraph[] sources;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int currentIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string text;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ParagraphFormat locale;
}
