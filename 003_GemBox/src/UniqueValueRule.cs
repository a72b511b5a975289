/*
 * Conditional-format rule that matches cells whose value is unique, or duplicated, across its
 * ranges. Prepare must run first: it walks the cells once, compares values as invariant-culture
 * strings and records every string seen more than once. MatchesCell then checks a cell's string
 * against that set, so empty cells never match and the number 5 and the text "5" count as the same
 * value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

internal sealed class UniqueValueRule : RangeCellMatcher
{
	public UniqueValueRule(IList<CellRange> ranges, UniqueOrDuplicateCondition condition) : base(ranges)
	{
		this.condition = condition;
	}

	internal override void Prepare()
	{
		HashSet<object> hashSet = new HashSet<object>();
		foreach (ExcelCell cell in ConditionalFormatEvaluator.EnumerateCells(this.GetRanges(), true))
		{
			object value = cell.Value;
			if (value != null)
			{
				value = Convert.ToString(value, CultureInfo.InvariantCulture);
				if (!hashSet.Add(value))
				{
					this.duplicateValues.Add(value);
				}
			}
		}
	}

	protected override bool MatchesCell(ExcelCell cell)
	{
		bool result;
		if (cell.ValueType == CellValueType.Null)
		{
			result = false;
		}
		else
		{
			string item = Convert.ToString(cell.Value, CultureInfo.InvariantCulture);
			if (this.condition.Duplicate)
			{
				result = this.duplicateValues.Contains(item);
			}
			else
			{
				result = !this.duplicateValues.Contains(item);
			}
		}
		return result;
	}

	private readonly UniqueOrDuplicateCondition condition;

	private readonly HashSet<object> duplicateValues = new HashSet<object>();
}
