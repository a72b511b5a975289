/// <summary>
/// Specifies what happens to a formula when it is evaluated at run time.
/// </summary>
internal enum ExpressionOperation {

	/// <summary>
	/// Unknown.
	/// </summary>
	Unknown,

	/// <summary>
	/// The first three formula parameters are used in the equation a = (b * c) / d.
	/// </summary>
	MultiplyDivide,

	/// <summary>
	/// The first three formula parameters are used in the equation a = b + c - d.
	/// </summary>
	AddSubtract,

	/// <summary>
	/// The first three formula parameters are used in the equation a = (b + c) / d.
	/// </summary>
	AddDivide,

	/// <summary>
	/// The first three parameters are used in the equation a = b > 0 ? c : d.
	/// </summary>
	IfElse,

	/// <summary>
	/// The first parameter is used in the equation a = |b|.
	/// </summary>
	AbsoluteValue,

	/// <summary>
	/// The first parameter is used in the equation a = atan2(b, 1).
	/// </summary>
	ArcTan,

	/// <summary>
	/// The first parameter is used in the equation a = cos(atan2(b, 1)).
	/// </summary>
	CosineArcTan,

	/// <summary>
	/// The first parameter is used in the equation a = cos(b).
	/// </summary>
	Cosine,

	/// <summary>
	/// The first two parameters are used in the equation a = max(b, c).
	/// </summary>
	MaximumValue,

	/// <summary>
	/// The first two parameters are used in the equation a = min(b, c).
	/// </summary>
	MinimumValue,

	/// <summary>
	/// The first three parameters are used in the equation a = mod(b, c, d).
	/// </summary>
	Modulo,

	/// <summary>
	/// The first three formula parameters are used in the equation a = min(c, max(b, d)).
	/// </summary>
	PinTo,

	/// <summary>
	/// The first parameter is used in the equation a = sin(atan2(b, 1)).
	/// </summary>
	SineArcTan,

	/// <summary>
	/// The first parameter is used in the equation a = sin(b).
	/// </summary>
	Sine,

	/// <summary>
	/// The first parameter is used in the equation a = sqrt(b).
	/// </summary>
	SquareRoot,

	/// <summary>
	/// The first parameter is used in the equation a = tan(b).
	/// </summary>
	Tangent,

	/// <summary>
	/// The first parameter is used in the equation a = b.
	/// </summary>
	LiteralValue
}
