/*
 * A list of ColumnValueList rows whose JoinWith concatenates each row's JoinColumnValues(a) text,
 * each followed by one fixed resource string.
 */
using System.Collections.Generic;

internal sealed class TextLineList : List<ColumnValueList>
{
	private TextLineList()
	{
	}

	public TextLineList(int a = 0) : base(a) { }

	public TextLineList(IEnumerable<ColumnValueList> a) : base(a) { }

	public string JoinWith(int a)
	{
		var mmm = string.Empty;
		foreach (var obj in this) mmm += obj.JoinColumnValues(a) + ResourceStrings.ResolveString(1898437200);
		return mmm;
	}
}
