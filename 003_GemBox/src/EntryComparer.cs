/*
 * Orders worksheet items for sorting. Nulls come first, then items are grouped by owner hash code,
 * then ordered by context through CellValueComparer, and ties are broken by title ignoring case.
 */
using System;
using System.Collections.Generic;

internal sealed class EntryComparer : IComparer<WorksheetItem>
{
	private static readonly EntryComparer instance = new EntryComparer();

	public static EntryComparer GetInstance()
	{
		return instance;
	}

	public int Compare(WorksheetItem x, WorksheetItem y)
	{
		if (x == null)
		{
			if (y != null)
				return -1;
			return 0;
		}
		if (y == null)
			return 1;

		// Owners are compared by reference, and different owners are ordered only by their hash
		// codes.
		if ((object)x.GetOwner() != (object)y.GetOwner())
			return x.GetOwner().GetHashCode().CompareTo(y.GetOwner().GetHashCode());

		int result = CellValueComparer.GetInstance().Compare(x.GetContext(), y.GetContext());
		if (result == 0)
		{
			string xTitle = x.GetTitle();
			string yTitle = y.GetTitle();
			if (xTitle == null)
			{
				if (yTitle != null)
					return -1;
				return 0;
			}
			if (yTitle == null)
				return 1;
			// The comparison is ordinal and ignores case, so "abc" sorts before "ABD" and "Sheet"
			// equals "SHEET".
			result = string.Compare(xTitle, yTitle, StringComparison.OrdinalIgnoreCase);
		}
		return result;
	}
}
