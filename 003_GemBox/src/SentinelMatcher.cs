/// <summary>
/// Matches only the exact ErrorValue.umz instance, compared by reference, not by value.
/// </summary>
internal sealed class SentinelMatcher : ColorTransformBase
{
	public SentinelMatcher()
	{
	}

	protected override bool ApplyFilter(Expression l)
	{
		return (object)l == (object)ErrorValue.umz;
	}
}
