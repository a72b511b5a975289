using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

/// <summary>
/// Conditional format rule that matches the top or bottom N values, or N percent, of the numbers in
/// its ranges.
/// </summary>
internal sealed class TopBottomRankRule : RangeCellMatcher
{
	private readonly TopOrBottomRankedCondition rule;
	private readonly List<double> values = new List<double>();

	public TopBottomRankRule(IList<CellRange> appliesTo, TopOrBottomRankedCondition rule) : base(appliesTo)
	{
		this.rule = rule;
	}

	internal override void Prepare()
	{
		foreach (double item in ConditionalFormatEvaluator.CollectNumbers(this.GetRanges()))
		{
			values.Add(item);
		}
		// Must be sorted for the BinarySearch in MatchesCell to work.
		values.Sort();
	}

	protected override bool MatchesCell(ExcelCell cell)
	{
		object value = cell.Value;
		if (!ConditionalFormatEvaluator.IsNumeric(value) && !(value is System.DateTime))
			return false; // Doesn't pass if it's not a datetime and is nonnumerical

		double value_double = ConditionalFormatEvaluator.ToDouble(value);
		// Let's find the value in question
		int position = values.BinarySearch(value_double);
		if (this.rule.Bottom)
		{
			// Equal values share one rank. Bottom uses the first duplicate and top the last, so
			// ties at the cutoff all match.
			while (position > 0 && values[position - 1] == value_double)
			{
				position--;
			}
		}
		else
		{
			while (position < values.Count - 1 && values[position + 1] == value_double)
			{
				position++;
			}
		}
		// Let's figure out what is our rank cutoff
		int rank;
		if (this.rule.Percent)
		{
			// Ten values at 25 percent gives floor(2.5) = 2.
			rank = (int)Math.Floor(values.Count * (this.rule.Rank / 100.0));
			// If this results in rank 0, then no value would be fulfilled, so let's default to 1
			if (rank == 0)
				rank = 1;
		}
		else
			rank = this.rule.Rank;

		if (this.rule.Bottom)
			return position < rank;
		else
			return position >= values.Count - rank;

	}
}
