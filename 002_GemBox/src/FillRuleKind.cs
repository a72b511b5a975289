/// <summary>
/// Specifies how the interior of a <see cref="T:System.Drawing.Drawing2D.GraphicsPath"/>
/// object is determined.
/// </summary>
internal enum FillRuleKind {

	/// <summary>
	/// Specifies the alternate fill mode.
	/// </summary>
	EvenOdd,

	/// <summary>
	/// Specifies the winding fill mode.
	/// </summary>
	NonZero,

	/// <summary>
	/// Invalid mode.
	/// </summary>
	Positive,

	/// <summary>
	/// Invalid mode.
	/// </summary>
	Negative
}
