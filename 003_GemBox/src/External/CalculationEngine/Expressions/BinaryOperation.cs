/*
 * Binary operators; comparisons take 0 to 5, arithmetic starts at 10 and concatenation is 20.
 */
#pragma warning disable

namespace External.CalculationEngine.Expressions
{
	internal enum BinaryOperation
	{
		Equal,
		NotEqual,
		Greater,
		GreaterOrEqual,
		Less,
		LessOrEqual,
		Add = 10,
		Subtract,
		Multiply,
		Divide,
		Modulo,
		Power,
		Concat = 20,
	}
}
