/// <summary>
/// Defines horizontal alignment.
/// </summary>
internal enum TextAlign {

	/// <summary>
	/// Implies left alignment.
	/// </summary>
	Left,

	/// <summary>
	/// Implies right alignment.
	/// </summary>
	Right,

	/// <summary>
	/// Implies centered text.
	/// </summary>
	Center,

	/// <summary>
	/// Implies justified text.
	/// </summary>
	Justify
}
