/*
 * Tracks merged table cells as the cells of a table are read one by one, turning merge flags into
 * RowSpan and ColumnSpan on the origin cells. Vertical merge origins are kept per starting column
 * index and survive Reset. Reset clears the horizontal origin and the column index, which fits the
 * start of each row. For each cell, MergeCell is called before AdvanceColumn, which moves the
 * index by the cell's column span. When a cell extends an origin, its borders are copied or
 * reconciled onto that origin.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class MergedCellTracker
{
    /// <summary>
    /// Grid column of the current cell, advanced by column spans: a span-2 cell at column 0 moves
    /// it to 2.
    /// </summary>
    private int cellIndex;

    public MergedCellTracker()
    {
        single = new Dictionary<int, TableCell>();
    }

    /// <summary>
    /// Returns true when the cell continues a vertical merge tracked at this column, or a
    /// horizontal merge that has a current origin. Vertical flags are read only when the cell is
    /// not a horizontal continuation, and horizontal flags only when it is not a vertical
    /// continuation.
    /// </summary>
    public bool MergeCell(
        CellMergeInfo properties, TableCellFormat cellFormat, Func<TableCell> tableCellCreator)
    {
        if (properties.GetHorizontalMerge() != MergeState.Continue)
        {
            switch (properties.GetVerticalMerge())
            {
                case MergeState.Continue when single.TryGetValue(cellIndex, out var tableCell):
                    ++tableCell.RowSpan;
                    if (cellFormat != null)
                    {
                        // The absorbed cell's bottom border becomes the origin's bottom; the left
                        // and right borders are reconciled.
                        AssignBorder(
                            tableCell.CellFormat.Borders, cellFormat.Borders, SingleBorderType.Bottom, SingleBorderType.Left,
                            SingleBorderType.Right);
                    }

                    break;
                case MergeState.Restart:
                    single[cellIndex] = tableCellCreator();
                    break;
                default:
                    // No merge, or a continuation with no tracked origin, ends tracking for this
                    // column.
                    single.Remove(cellIndex);
                    break;
            }
        }

        if (properties.GetVerticalMerge() != MergeState.Continue)
        {
            switch (properties.GetHorizontalMerge())
            {
                case MergeState.Continue when multi != null:
                    ++multi.ColumnSpan;
                    if (cellFormat != null)
                    {
                        AssignBorder(
                            multi.CellFormat.Borders,
                            cellFormat.Borders,
                            SingleBorderType.Right, SingleBorderType.Top, SingleBorderType.Bottom);
                    }

                    break;
                case MergeState.Restart:
                    multi = tableCellCreator();
                    break;
                default:
                    multi = null;
                    break;
            }

            // A wide cell adds its extra columns. Continuing with span 3 raises the origin's
            // ColumnSpan by 1 above and by 2 here, 3 in total.
            if (properties.GetColumnSpan() > 1)
            {
                if (properties.GetHorizontalMerge() == MergeState.Continue && multi != null)
                {
                    multi.ColumnSpan += properties.GetColumnSpan() - 1;
                    if (cellFormat != null)
                    {
                        AssignBorder(
                            multi.CellFormat.Borders, cellFormat.Borders,
                            SingleBorderType.Right, SingleBorderType.Top, SingleBorderType.Bottom);
                    }
                }
                else
                {
                    tableCellCreator().ColumnSpan = properties.GetColumnSpan();
                }
            }
        }

        return properties.GetVerticalMerge() == MergeState.Continue && single.ContainsKey(cellIndex) ||
               properties.GetHorizontalMerge() == MergeState.Continue && multi != null;
    }

    public void AdvanceColumn(CellMergeInfo properties) => cellIndex += properties.GetColumnSpan();

    public void Reset()
    {
        multi = null;
        cellIndex = 0;
    }

    /// <summary>
    /// Copies the first border outright and reconciles the other two.
    /// </summary>
    private static void AssignBorder(
        MultipleBorders destination,
        MultipleBorders source,
        SingleBorderType type,
        SingleBorderType otherType,
        SingleBorderType yetAnotherType)
    {
        destination.SetBorder(type, source.GetBorder(type));
        InnerAssignBorder(destination, source, otherType);
        InnerAssignBorder(destination, source, yetAnotherType);
    }

    private static void InnerAssignBorder(MultipleBorders destination, MultipleBorders source, SingleBorderType type)
    {
        var sourceBorder = source.GetBorder(type);
        var destinationBorder = destination.GetBorder(type);

        // Equal borders, or a destination already set to None, are kept. A None source is copied.
        // Any other difference clears the border to null; for example, a single border on one side
        // and a double on the other gives null.
        if (sourceBorder == destinationBorder)
            return;

        if (destinationBorder != null &&
            destinationBorder.Value.Style == BorderStyle.None)
            return;

        if (sourceBorder != null &&
            sourceBorder.Value.Style == BorderStyle.None)
            destination.SetBorder(type, sourceBorder);
        else
            destination.SetBorder(type, null);
    }
}
