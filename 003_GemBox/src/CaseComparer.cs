/*
 * Holds one StringComparer for ordering SortEntry items. The constructor sets it and Comparer()
 * returns that same instance unchanged.
 */
using System;
using System.Collections.Generic;

internal sealed partial class CaseComparer : IComparer<SortEntry>
{
	private StringComparer comparer;

	public CaseComparer(StringComparer comparer)
	{
		SetComparer(comparer);
	}

	public StringComparer Comparer()
	{
		return comparer;
	}

	private void SetComparer(StringComparer value)
	{
		comparer = value;
	}
}
