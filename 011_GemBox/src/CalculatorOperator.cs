/// <summary>
/// Specifies the type of the math function.
/// </summary>
internal enum CalculatorOperator
{
	/// <summary>
	/// Zero is the default for an unset or unrecognised operator.
	/// </summary>
	Unknown = 0,

	MultiplyDivide = 1,

	AddSubtract = 2,

	AddDivide = 3,

	IfElse = 4,

	AbsoluteValue = 5,

	ArcTan = 6,

	CosineArcTan = 7,

	Cosine = 8,

	MaximumValue = 9,

	MinimumValue = 10,

	Modulo = 11,

	PinTo = 12,

	SineArcTan = 13,

	Sine = 14,

	SquareRoot = 15,

	Tangent = 16,

	LiteralValue = 17
}
