/*
 * Trims a document content range by supplying the range-specific hooks of ElementVisitor2. These
 * hooks give the start and end offsets inside runs, remove the elements outside the kept indices,
 * and test for emptiness while cutting run text. The trimmed flag, set from the constructor's
 * cleanupEmptyRegions, makes an element with no children count as empty on the end side too.
 */
#region Using Directives

using GemBox.Document;

#endregion

internal class TextRange : ElementVisitor2
{
    bool trimmed;

    public TextRange(ContentRange range, bool cleanupEmptyRegions)
        : base(range)
    {
        SetTrimmed(cleanupEmptyRegions);
    }

    public bool GetTrimmed() => trimmed;
    public void SetTrimmed(bool value) => trimmed = value;

    /// <summary>
    /// Only the start side has an offset; one is added for an end run, so offset 3 becomes 4.
    /// </summary>
    protected override int AdjustStart(int numberOfRuns, bool atStart, int totalOffset, bool isEndRun)
    {
        if (!atStart)
            return 0;

        return totalOffset + (isEndRun ? 1 : 0);
    }

    /// <summary>
    /// int.MaxValue means keep to the end of the run. On the start side, the first entry of bjut()
    /// is used only when numberOfRuns is 0 and bjut() has at least two entries. On the end side the
    /// offset is used, one less for a start run (5 gives 4).
    /// </summary>
    protected override int AdjustEnd(int numberOfRuns, bool atStart, int totalOffset, bool isStartRun)
    {
        if (atStart)
        {
            if (numberOfRuns != 0 || bjut().Count <= 1)
                return int.MaxValue;

            return bjut()[0];
        }

        return totalOffset + (isStartRun ? -1 : 0);
    }

    /// <summary>
    /// Keeps elements first to last inclusive. The tail is removed first so the index first still
    /// points at the same element; removing the head first would shift it.
    /// </summary>
    protected override void RemoveOutsideRange(ElementCollection elems, int first, int last)
    {
        for (int i = elems.Count - 1; i > last; i--)
            elems.RemoveAt(i);

        for (int i = first - 1; i >= 0; i--)
            elems.RemoveAt(i);
    }

    /// <summary>
    /// A null index tests an element by its children from bjvg. For a run with an index, the start
    /// side keeps the text from index on and the end side keeps the text before it, then reports
    /// whether anything is left. An index of 0 or int.MaxValue decides at once and leaves the text
    /// untouched.
    /// </summary>
    protected override bool IsEmptyElement(Element e, int? index, bool atStart)
    {
        if (index == null)
            return ElementVisitor2.bjvg(e).Count == 0 && (atStart || GetTrimmed());

        if (atStart)
        {
            if (index == 0)
                return false;

            if (index != int.MaxValue)
            {
                var run = (Run)e;

                TrimRunText(run, index.Value, int.MaxValue);

                return string.IsNullOrEmpty(run.Text);
            }

            return true;
        }
        else
        {
            if (index == 0)
                return true;

            if (index != int.MaxValue)
            {
                var run = (Run)e;

                TrimRunText(run, 0, index.Value);

                return string.IsNullOrEmpty(run.Text);
            }

            return false;
        }
    }

    /// <summary>
    /// The end is cut first so endIndex counts from the original start: "abcdef" with start 2 and
    /// end 4 becomes "abcd", then "cd".
    /// </summary>
    protected override void TrimRunText(Run a, int startIndex, int endIndex)
    {
        if (endIndex != int.MaxValue)
            a.Text = a.Text.Substring(0, endIndex);

        a.Text = a.Text.Substring(startIndex);
    }
    /// <summary>
    /// Does nothing per element; all the work is in the hooks above.
    /// </summary>
    protected override void ProcessElement(Element a) { }
}
