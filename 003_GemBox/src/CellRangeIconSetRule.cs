/*
 * Chooses which conditional-formatting icon applies to a numeric or date cell in a set of ranges.
 * Prepare must run before GetIcon. It collects the numbers in the ranges, sorts them, and turns
 * each icon's threshold into a numeric cut-off, dropping thresholds that give no value. GetIcon
 * converts the cell to a double, with dates as OLE Automation values, and walks those cut-offs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

internal sealed class CellRangeIconSetRule : RangeCellMatcher
{
	private readonly IconSetCondition iconSet;
	private IList<double> thresholds;

	public CellRangeIconSetRule(IList<CellRange> ranges, IconSetCondition iconSet) : base(ranges)
	{
		this.iconSet = iconSet;
	}

	internal override void Prepare()
	{
		List<double> cellValues = ConditionalFormatEvaluator.CollectNumbers(GetRanges());

		// Sort the values.
		cellValues.Sort();

		thresholds = iconSet.Icons.Select(x => ConditionalFormatEvaluator.GetThreshold(cellValues, x.Value, GetRanges().First()[0])).Where(x => x.HasValue).Select(x => x.Value).ToList();
	}

	[SuppressMessage("ReSharper", "ParameterHidesMember")]
	protected override bool MatchesCell(ExcelCell changedCell)
	{
		// Only numbers and dates take part; any other cell value is ignored by this rule.
		return ConditionalFormatEvaluator.IsNumeric(changedCell.Value) || changedCell.Value is DateTime;
	}

	public SpreadsheetIcon? GetIcon(ExcelCell cell)
	{
		ConditionalIconCollection iconSetInnerConditions = iconSet.Icons;

		if (iconSetInnerConditions.Count == 0)
			return null;

		double value;

		if (ConditionalFormatEvaluator.IsNumeric(cell.Value))
			value = Convert.ToDouble(cell.Value, CultureInfo.InvariantCulture);

		else if (cell.Value is DateTime)
			value = ((DateTime) cell.Value).ToOADate();

		else
			return null;

		ConditionalIcon iconSetInnerCondition = iconSetInnerConditions[0];

		// With cut-offs [0, 33, 67] and Equal set on every icon, 10 stops at i = 1 and gets icon
		// 0, 50 stops at i = 2 and gets icon 1, and 80 passes every cut-off and gets the last
		// icon. A value equal to a cut-off passes it when Equal is set and stops below it
		// otherwise. With one or no cut-offs the loop is skipped and icon 0 is returned.
		for (int i = 1; i < thresholds.Count; i++)
		{
			if (iconSetInnerConditions[i].Equal && value < thresholds[i] || !iconSetInnerConditions[i].Equal && value <= thresholds[i])
			{
				iconSetInnerCondition = iconSetInnerConditions[i - 1];
				break;
			}

			if (i == thresholds.Count - 1)
				iconSetInnerCondition = iconSetInnerConditions[iconSetInnerConditions.Count - 1];
		}

		return iconSetInnerCondition.Icon;
	}
}
