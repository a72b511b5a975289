internal partial struct PageLayout3
{
    /// <summary>
    /// Every field here is hidden from debugger variable windows by this attribute, and all are
    /// readonly, so a layout keeps its values once constructed.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly double OriginX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly double OriginY;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int SheetIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly System.Collections.ObjectModel.ReadOnlyCollection<DataPoint4> Items;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly bool IsVisible;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly bool IsLocked;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Interval Scheme;

    /// <summary>
    /// Copies each argument into its matching member; items must not be null, because the copy
    /// below enumerates it.
    /// </summary>
    public PageLayout3(Cell firstCell, Cell lastCell, double originX, double originY, int sheetIndex, Interval scheme, System.Collections.Generic.IList<DataPoint4> items, bool isVisible, BreakElement pageBreak, bool isLocked)
    {
        this.FirstCell = firstCell;
        this.LastCell = lastCell;
        this.OriginX = originX;
        this.OriginY = originY;
        this.SheetIndex = sheetIndex;
        this.Scheme = scheme;
        // ToArray takes a snapshot, so later edits to the caller's list do not reach Items, and
        // the read-only wrapper blocks edits made through Items itself.
        this.Items = new System.Collections.ObjectModel.ReadOnlyCollection<DataPoint4>(System.Linq.Enumerable.ToArray(items));
        this.IsVisible = isVisible;
        this.PageBreak = pageBreak;
        this.IsLocked = isLocked;
    }
}
