/// <summary>
/// Specifies the font type.
/// </summary>
internal enum FontSlot
{
	/// <summary>
	/// Specifies that the font applies to Latin text.
	/// </summary>
	Ascii,
	/// <summary>
	/// Specifies that the font applies to East Asian text.
	/// </summary>
	EastAsian,
	/// <summary>
	/// Specifies that the font applies to Latin or symbolic text.
	/// </summary>
	HAnsi,
	/// <summary>
	/// Specifies that the font applies to complex script text.
	/// </summary>
	ComplexScript
}
