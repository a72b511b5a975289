internal enum PathFillMode
{
	/// <summary>
	/// Specifies that odd numbers result in alternate shading.
	/// </summary>
	EvenOdd,
	/// <summary>
	/// Specifies that nonzero winding values result in solid shading.
	/// </summary>
	NonZero,
	/// <summary>
	/// Positive and Negative take the values 2 and 3, after EvenOdd and NonZero.
	/// </summary>
	Positive,
	Negative
}
