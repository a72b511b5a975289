/*
 * A list of SegmentList items that joins them into one string, formatting each item with the given
 * format and following every item, the last one included, with the same separator.
 */
using System.Collections.Generic;

internal sealed class PathSegmentList : List<SegmentList>
{
	private PathSegmentList()
	{
	}

	public PathSegmentList(int capacity = 0) : base(capacity)
	{
	}

	public PathSegmentList(IEnumerable<SegmentList> items) : base(items)
	{
	}

	public string JoinItems(int format)
	{
		string result = string.Empty;
		foreach (SegmentList item in this)
		{
			result = result + item.JoinFormatted(format) + StringTable.GetString(-1060706939);
		}
		return result;
	}
}
