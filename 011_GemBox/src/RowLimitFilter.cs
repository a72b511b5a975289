/// <summary>
/// Passes ybr out through i and returns null when it is positive, else an error message.
/// </summary>
internal sealed class RowLimitFilter : FilterBase
{
	public RowLimitFilter()
	{
	}

	protected override string ValidateRowCount(bool flag, QueryOptions o, QueryScope s, ref PagingState a, ref string text, ref string t, ref int i)
	{
		i = o.ybr;
		if (i > 0)
		{
			return null;
		}
		return ErrorMessages.gep(1852114184);
	}
}
