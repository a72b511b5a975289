/*
 * Unary operators an expression can apply: plus, minus and percentage.
 */
#pragma warning disable

namespace External.CalculationEngine.Expressions
{
	internal enum UnaryOperation
	{
		Positive,
		Negative,
		Percentage
	};
}
