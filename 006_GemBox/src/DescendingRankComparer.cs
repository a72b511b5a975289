/*
 * Sorts Segment3 values by Run.Metrics.Rank with the largest rank first, because it compares y's
 * rank against x's.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal struct DescendingRankComparer : IComparer<Segment3>
{
	public int Compare(Segment3 x, Segment3 y) {
		// With ranks x = 5 and y = 2, the call is 2.CompareTo(5), which gives -1, so x sorts ahead
		// of y.
		long rank = y.Run.Metrics.Rank;
		return rank.CompareTo(x.Run.Metrics.Rank);
	}
}
