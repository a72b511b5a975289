/*
 * Base for cell matchers limited to a set of ranges: IsMatch accepts only cells inside at least
 * one range, then defers to the subclass test.
 */
using GemBox.Spreadsheet;
using System.Collections.Generic;
using System.Linq;

internal abstract class RangeCellMatcher : CellMatcherBase
{
    private readonly IList<CellRange> ranges;


    public RangeCellMatcher(IList<CellRange> ranges)
    {
        this.ranges = ranges;
    }


    protected IList<CellRange> GetRanges()
    {
        return this.ranges;
    }


    /// <summary>
    /// An empty range list matches no cell, and MatchesCell never runs for a cell outside every
    /// range.
    /// </summary>
    public bool IsMatch(ExcelCell cell)
    {
        if (!this.GetRanges().Any(cellRange => cellRange.ContainsPosition(cell.GetPosition())))
        {
            return false;
        }

        return this.MatchesCell(cell);
    }


    internal abstract void Prepare();


    protected abstract bool MatchesCell(ExcelCell cell);
}
