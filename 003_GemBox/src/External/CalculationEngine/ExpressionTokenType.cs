/*
 * Kinds of expression token: operator groups, group and array brackets, separators, literals,
 * identifiers and end.
 */
#pragma warning disable

namespace External.CalculationEngine
{
	internal enum ExpressionTokenType
	{
		OperatorAddSub,
		OperatorMulDiv,
		OperatorPowMod,
		OperatorCompare,
		OperatorConcat,
		GroupOpen,
		GroupClose,
		ArrayOpen,
		ArrayClose,
		ParameterSeparator,
		Literal,
		Identifier,
		ExpressionEnd,
	}
}
