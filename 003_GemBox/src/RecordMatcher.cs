/// <summary>
/// Accepts an expression only when it is a NumberValue.
/// </summary>
internal sealed class RecordMatcher : ColorTransformBase
{
	protected override bool ApplyFilter(Expression expression)
	{
		return expression is NumberValue;
	}
}
