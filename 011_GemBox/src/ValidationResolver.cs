/// <summary>
/// Stores the stack depth in count, then returns null for a non-empty stack and an empty string
/// otherwise.
/// </summary>
internal sealed class ValidationResolver : FunctionNodeBase
{
	protected override string ValidateStackState(bool strict, CalculatorState state, ValidationContext context, ref ValidationValue result, ref string name, ref string detail, ref int count)
	{
		count = state.StackDepth;
		if (count > 0)
		{
			return null;
		}

		return "";
	}
}
