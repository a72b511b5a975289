/// <summary>Specifies the PDF color space.</summary>
internal enum ColorModel
{
	/// <summary>
	/// Gray is 0, and Indexed through Pattern follow as 1 to 5.
	/// </summary>
	Gray,
	Indexed,
	Rgb,
	Cmyk,
	Gradient,
	Pattern
}
