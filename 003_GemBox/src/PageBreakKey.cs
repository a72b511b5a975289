/// <summary>
/// Equality key that pairs a row height or column width with whether a page break sits at that
/// index, so rows or columns with the same size and break state compare equal.
/// </summary>
internal sealed class PageBreakKey
{
    public CellLength Dimension;
    public bool HasPageBreak;

    public PageBreakKey()
    { }

    private PageBreakKey(CellLength a, bool b)
    {
        Dimension = a;
        HasPageBreak = b;
    }

    public PageBreakKey(GemBox.Spreadsheet.ExcelRow a) : this(new CellLength((double)a.Height, 6), a.crcd().HorizontalPageBreaks.csvb(a.Index)) { }
    public PageBreakKey(GemBox.Spreadsheet.ExcelColumn a) : this(new CellLength((double)a.Width, 8), a.crcd().VerticalPageBreaks.csvb(a.Index)) { }

    /// <summary>
    /// The hash combines the same two fields that Equals compares, so equal keys hash alike.
    /// </summary>
    public override int GetHashCode() => HashBuilder.Combine(HashCodeExtensions.SafeHashCode(Dimension), HasPageBreak.GetHashCode());

    public override bool Equals(object a)
    {
        PageBreakKey b = a as PageBreakKey;
        return b != null && object.Equals(Dimension, b.Dimension) && HasPageBreak == b.HasPageBreak;
    }
}
