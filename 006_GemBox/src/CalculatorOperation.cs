/// <summary>Specifies the type of function.</summary>
internal enum CalculatorOperation
{
	/// <summary>
	/// Unknown is 0, and members follow in order, so AbsoluteValue is 5 and LiteralValue is 17.
	/// Modulo is described as a hypotenuse, not a remainder, so the arguments 3 and 4 give 5.
	/// </summary>
	Unknown,
	/// <summary>Calculator function of multiplying and dividing.</summary>
	MultiplyDivide,
	/// <summary>Calculator function of adding and subtracting.</summary>
	AddSubtract,
	/// <summary>Calculator function of adding and dividing.</summary>
	AddDivide,
	/// <summary>Calculator function evaluating a ? b : c.</summary>
	IfElse,
	/// <summary>Calculator function of absolute value.</summary>
	AbsoluteValue,
	/// <summary>Calculator function of arc tangent.</summary>
	ArcTan,
	/// <summary>Calculator function of cosine arc tangent.</summary>
	CosineArcTan,
	/// <summary>Calculator function of cosine.</summary>
	Cosine,
	/// <summary>Calculator function of maximum value.</summary>
	MaximumValue,
	/// <summary>Calculator function of minimum value.</summary>
	MinimumValue,
	/// <summary>Calculator function of the square root of the sum of the squares of two arguments, i.e., if x and y are regarded as the sides of a right triangle, mod returns the length of its hypotenuse.</summary>
	Modulo,
	/// <summary>Calculator function that pins a number between two limits.</summary>
	PinTo,
	/// <summary>Calculator function of sine arc tangent.</summary>
	SineArcTan,
	/// <summary>Calculator function of sine.</summary>
	Sine,
	/// <summary>Calculator function of square root.</summary>
	SquareRoot,
	/// <summary>Calculator function of tangent.</summary>
	Tangent,
	/// <summary>Calculator function of literal value.</summary>
	LiteralValue
}
