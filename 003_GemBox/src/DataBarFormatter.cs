/*
 * Scales numeric and date cells in the given ranges into data-bar lengths for a DataBarCondition.
 * Prepare must run first: it collects and sorts the numbers in the ranges, fixes the minimum and
 * maximum, and decides where the zero axis sits. CreateDataBarInfo then maps one cell's value onto
 * that scale and returns the axis position, the bar length and whether the value is negative.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

#pragma warning disable 1591

internal sealed class DataBarFormatter : RangeCellMatcher
{
    private readonly DataBarCondition cond;
    private double minimumCellValue;
    private double maximumCellValue;
    private double? zeroPosition;

    public DataBarFormatter(IList<CellRange> ranges, DataBarCondition condition)
        : base(ranges)
    {
        this.cond = condition;
    }

    /// <summary>
    /// With no numbers in the ranges, this returns early and leaves the minimum, maximum and zero
    /// position unchanged.
    /// </summary>
    internal override void Prepare()
    {
        List<double> values = ConditionalFormatEvaluator.CollectNumbers(this.GetRanges());

        if (values.Count == 0)
            return;

        values.Sort();

        // A threshold that can't be resolved falls back to the smallest or largest sorted value.
        // The first cell of the first range is passed as the reference cell.
        this.minimumCellValue = ConditionalFormatEvaluator.GetThreshold(values, cond.Minimum.Value, this.GetRanges().First()[0]) ?? values[0];
        this.maximumCellValue = ConditionalFormatEvaluator.GetThreshold(values, cond.Maximum.Value, this.GetRanges().First()[0]) ?? values[values.Count - 1];

        switch (cond.BarStyle.AxisPosition)
        {
            case DataBarAxisPosition.Automatic:
                if (values[0] >= 0 || minimumCellValue >= 0)
                {
                    this.zeroPosition = 0;
                }
                else
                {
                    // special case when values include negative numbers and axis position is Automatic
                    this.zeroPosition = maximumCellValue <= 0 ? 1 : Math.Abs(minimumCellValue) / (maximumCellValue - minimumCellValue);
                }
                break;

            case DataBarAxisPosition.Midpoint:
                this.zeroPosition = 0.5;
                break;
        }
    }

    protected override bool MatchesCell(ExcelCell cell)
    {
        // Numbers are matched, and DateTime values are matched as well because they are scaled as
        // OLE Automation dates.
        return ConditionalFormatEvaluator.IsNumeric(cell.Value) || cell.Value is DateTime;
    }

    public DataBarInfo CreateDataBarInfo(ExcelCell cell)
    {
        double doubleValue;

        if (ConditionalFormatEvaluator.IsNumeric(cell.Value))
        {
            doubleValue = Convert.ToDouble(cell.Value, CultureInfo.InvariantCulture);
        }
        else if (cell.Value is DateTime)
        {
            doubleValue = ((DateTime) cell.Value).ToOADate();
        }
        else
        {
            return null;
        }

        bool negative = doubleValue < 0;

        bool equalMinAndMax = Math.Abs(this.maximumCellValue - this.minimumCellValue) < Double.Epsilon;

        // A null zeroPosition compares as false here, so it takes the same path as zero.
        if (this.zeroPosition > 0)
        {
            // special case when negative values are needed (zero position greater than 0)
            double max = Math.Max(Math.Abs(this.minimumCellValue), Math.Abs(this.maximumCellValue));

            if (doubleValue < this.minimumCellValue)
            {
                // the smallest value of the range
                doubleValue = this.minimumCellValue;
            }

            if (doubleValue > this.maximumCellValue)
            {
                // the biggest value of the range
                doubleValue = this.maximumCellValue;
            }

            double length;

            if (cond.BarStyle.AxisPosition == DataBarAxisPosition.Midpoint)
            {
                // Midpoint length is half the value's share of the larger absolute bound. Example:
                // minimum -10, maximum 40 and value -10 give 10 / 40 * 0.5 = 0.125.
                length = Math.Min(Math.Abs(doubleValue) / max, 1) * .5;
            }
            else if (equalMinAndMax)
            {
                length = Math.Abs(1 - this.zeroPosition.Value);
            }
            else
            {
                // Example: minimum -20, maximum 60 and axis 0.25. A value of 40 gives 0.75 - 0.25
                // = 0.5, and a value of -20 gives |0 - 0.25| = 0.25.
                length = Math.Abs(Math.Min((doubleValue - this.minimumCellValue) / (this.maximumCellValue - this.minimumCellValue), 1) - this.zeroPosition.Value);
            }

            return new DataBarInfo(this.zeroPosition.GetValueOrDefault(), length, negative, cond.BarStyle);
        }

        {
            double length;

            if (doubleValue < this.minimumCellValue)
            {
                length = 0;
            }
            else if (equalMinAndMax)
            {
                length = 1;
            }
            else
            {
                // Example: minimum 10, maximum 50 and value 30 give 0.5. The result is held within
                // 0 to 1. The equal-bounds case above avoids dividing by zero.
                length = Math.Max(0, Math.Min((doubleValue - this.minimumCellValue) / (this.maximumCellValue - this.minimumCellValue), 1));
            }

            return new DataBarInfo(this.zeroPosition.GetValueOrDefault(), length, negative, cond.BarStyle);
        }
    }
}
