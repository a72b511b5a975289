/*
 * Reports whether any range the evaluator reads shares a cell with any range it writes. Both lists
 * are grouped by each range's First() value. Only groups with the same key on both sides are
 * compared, pair by pair, and the search ends at the first overlapping pair.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class OverlapChecker
{
	public static bool HasOverlap(CellEvaluator evaluator)
	{
		IDictionary<int, System.Collections.Generic.List<BorderSet>> readRanges = ToColumnDictionary(evaluator.GetReadRanges());
		IDictionary<int, System.Collections.Generic.List<BorderSet>> writtenRanges = ToColumnDictionary(evaluator.GetWrittenRanges());
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<BorderSet>> columnEntry in readRanges)
		{
			int num;
			System.Collections.Generic.List<BorderSet> groupRange;
			StringHelper.cuzm(columnEntry, out num, out groupRange);
			if (writtenRanges.TryGetValue(num, out var value) && AnyIntersect(groupRange, value))
			{
				return true;
			}
		}
		return false;
	}

	private static System.Collections.Generic.IDictionary<int, System.Collections.Generic.List<BorderSet>> ToColumnDictionary(System.Collections.Generic.IList<BorderSet> ranges)
	{
       // GroupBy yields one group per distinct First() value and keeps input order inside each
       // list, so ToDictionary never meets a duplicate key.
       return ranges
	         .GroupBy(range => range.First())
	         .ToDictionary(group => group.Key, group => group.ToList());
	}

	private static bool AnyIntersect(System.Collections.Generic.List<BorderSet> cellRanges1, System.Collections.Generic.List<BorderSet> cellRanges2)
	{
		foreach (BorderSet item in cellRanges1)
		{
			foreach (BorderSet item2 in cellRanges2)
			{
				if (RangesOverlap(item, item2))
				{
					return true;
				}
			}
		}
		return false;
	}

	private static bool RangesOverlap(BorderSet cr1, BorderSet cr2)
	{
		// Second and Third act as start bounds and Fourth and Fifth as end bounds, all inclusive.
		// A range ending at 2 and one starting at 2 on the same axis still overlap, because 2 < 2
		// is false. Only a gap on either axis rules out an overlap.
		if ((cr1.Fourth() < cr2.Second()
		 || cr1.Fifth() < cr2.Third()) 
		  || (cr1.Second() > cr2.Fourth()
		   || cr1.Third() > cr2.Fifth()))
		{
			return false;
		}
		// Also true when the first range starts at or before the second in both axes and reaches
		// its start corner, so such an arrangement is reported as an overlap.
		if (cr1.Second() <= cr2.Second() && cr1.Third() <= cr2.Third() && cr1.Fourth() >= cr2.Second() && cr1.Fifth() >= cr2.Third())
		{
			return true;
		}
		return true;
	}
}
