using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Layout element for one table cell; spans default to 1 and child items widen the accumulated
/// layout result.
/// </summary>
internal sealed class TableCellElement : LineBreakBase<ITableItem>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BorderEdgeSet borders;

    private int rowSpan;

    private int columnSpan;

    private ParagraphAlignment2 alignment;

    /// <summary>
    /// Initializes a new instance of the <see cref="TableCellElement"/> class.
    /// </summary>
    /// <param name="bounds">The cell bounds.</param>
    public TableCellElement(Bounds bounds)
    {
        // Spans start at 1 because a cell always covers at least its own row and column.
        this.SetBounds(bounds);
        this.SetColumnSpan(1);
        this.SetRowSpan(1);
    }

    // Ignored borders context values.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly BorderEdge[] IgnoredBorderEdges = new[]
        { BorderEdge.Top, BorderEdge.Left, BorderEdge.Bottom, BorderEdge.Right, BorderEdge.DiagonalDown, BorderEdge.DiagonalUp };

    /// <summary>
    /// Gets the row span of the cell.
    /// </summary>
    /// <returns>The row span of the cell.</returns>
    public int GetRowSpan()
    {
        return this.rowSpan;
    }

    /// <summary>
    /// Sets the row span of the cell.
    /// </summary>
    /// <param name="newRowSpan">The new row span of the cell.</param>
    public void SetRowSpan(int newRowSpan)
    {
        this.rowSpan = newRowSpan;
    }

    /// <summary>
    /// Gets the column span of the cell.
    /// </summary>
    /// <returns>The column span of the cell.</returns>
    public int GetColumnSpan()
    {
        return this.columnSpan;
    }

    /// <summary>
    /// Sets the column span of the cell.
    /// </summary>
    /// <param name="newColumnSpan">The new column span of the cell.</param>
    public void SetColumnSpan(int newColumnSpan)
    {
        this.columnSpan = newColumnSpan;
    }

    /// <summary>
    /// Gets the cell alignment.
    /// </summary>
    /// <returns>The cell alignment.</returns>
    public ParagraphAlignment2 GetAlignment()
    {
        return this.alignment;
    }

    /// <summary>
    /// Sets the cell alignment.
    /// </summary>
    /// <param name="cellAlignment">The cell alignment.</param>
    public void SetAlignment(ParagraphAlignment2 cellAlignment)
    {
        this.alignment = cellAlignment;
    }

    /// <summary>
    /// Gets the kind of the element.
    /// </summary>
    public override MarkerKind Kind
    {
        get { return MarkerKind.TableCell; }
    }

    /// <summary>
    /// Gets the rounded width of the cell.
    /// </summary>
    /// <returns>The rounded width of the cell.</returns>
    public double GetRoundedWidth()
    {
        // For example, a width of 72.5 rounds to 72 under the default to-even rounding.
        return Math.Round(this.GetTabs().GetWidth());
    }

    /// <summary>
    /// Gets the set of ignored borders.
    /// </summary>
    /// <returns>The set of ignored borders.</returns>
    public BorderEdgeSet GetBorders()
    {
        // Created lazily on first request and then shared, so edits to the returned set persist on
        // this cell.
        if (this.borders == null)
            this.borders = new BorderEdgeSet(IgnoredBorderEdges);
        return this.borders;
    }

    /// <summary>
    /// Adds a child item to the cell and extends the layout result by its bounds.
    /// </summary>
    /// <param name="item">The item to add.</param>
    /// <returns>Always true.</returns>
    public bool AddChild(ITableItem item)
    {
        // The first child sets the layout result outright; later children grow it by union, so it
        // stays the smallest box covering all children.
        this.SetLayoutResult(this.GetItems().Count <= 0 ? item.GetTabs() : this.GetLayoutResult().Union(item.GetTabs()));

        this.GetItems().Add(item);
        return true;
    }

    /// <summary>
    /// Updates the cell alignment from the cell bounds and the layout result.
    /// </summary>
    public void UpdateAlignment()
    {
        // Only valid after children are added, since it reads the layout result they build.
        this.SetAlignment(ComputeAlignment(this.GetTabs().GetLeft(), this.GetTabs().GetBottom(), this.GetLayoutResult().GetLeft(), this.GetLayoutResult().GetBottom()));
    }

    protected override IEnumerable<IParagraphStyle> GetCandidates()
    {
        foreach (var item in this.GetItems())
            if (item is IParagraphStyle style)
                yield return style;
    }

    private static ParagraphAlignment2 ComputeAlignment(double l1, double b1, double l2, double b2)
    {
        // One millimeter in points.
        const double precision = 2.834645669291339;
        // Left gap between cell and content, compared with the bottom gap; for example 10 against
        // 2 points differs by more than the 1 mm tolerance and yields End.
        var posCompareResult = l2 - l1;
        var heightCompareResult = b1 - b2;

        // Gaps within about 2.83 points of each other count as equal.
        int posResult = FloatCompare.Compare(posCompareResult, heightCompareResult, precision);
        if (posResult == 0)
            return ParagraphAlignment2.Center;

        if (posResult < 0)
            return ParagraphAlignment2.Start;

        return ParagraphAlignment2.End;
    }
}
