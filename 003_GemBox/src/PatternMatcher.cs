/*
 * A lookup subtable that finds the rule set for the item at a given index through a coverage
 * loader. It then applies the lookup records of the first rule whose backtrack sequence both fits
 * and matches.
 */
using GemBox.Spreadsheet;

internal sealed class PatternMatcher : LookupSubtable
{
	private readonly ItemLoader coverage;

	private readonly RecordArray[] ruleSets;

	#region Constructors

	private PatternMatcher(ItemLoader directoryEntry, RecordArray[] rules, LookupFlags dxfData) : base(dxfData)
	{
		this.coverage = directoryEntry;
		this.ruleSets = rules;
	}

	public static PatternMatcher Create(ByteReader reader, long streamMemoryStartOffset, LookupFlags dxfData)
	{
		var rules = TableParsers.ReadLookupRecords(reader, streamMemoryStartOffset, out var directoryEntry);
		return new PatternMatcher(directoryEntry, rules, dxfData);
	}
	#endregion

	public override bool Apply(SheetDataBase sheet, MatchState range, RuleCollection rowData, FourCharTag conditionalFormattingNameId, int rowIndex, int cellIndex)
	{
		// An id of zero never matches any rule.
		var xFormat = rowData[rowIndex].GetId();
		if (xFormat == 0)
		{
			return false;
		}

		// A negative index means the id is not covered.
		var neutralXfIndex = this.coverage.Load(xFormat);
		if (neutralXfIndex <= -1)
		{
			return false;
		}

		var appliedRule = this.ruleSets[neutralXfIndex];
		var context = new MatchContext(sheet, rowData, rowIndex, this.GetFlags());
		foreach (var potentialRule in appliedRule.GetItems())
		{
			var positionOflastTokenInPrevPtg = cellIndex - 1;
			// The backtrack length must be at most cellIndex - 1; with cellIndex 3, rules with up
			// to two backtrack entries qualify. Only the first qualifying rule that matches is
			// applied, and its result is returned.
			if (potentialRule.GetBacktrack().Length <= positionOflastTokenInPrevPtg && RuleMatcher.MatchBacktrack(context, 1, potentialRule.GetBacktrack()))
			{
				return RuleMatcher.ApplyLookups(sheet, range, conditionalFormattingNameId, this.GetFlags(), potentialRule.GetLookupRecords(), rowData, rowIndex, cellIndex);
			}
		}

		return false;
	}
}
