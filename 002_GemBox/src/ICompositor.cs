/// <summary>
/// Provides an interface for resolving a border.
/// </summary>
internal interface ICompositor {

	/// <summary>
	/// Both arguments share the Side type, so swapping them compiles without error.
	/// </summary>
	BorderSpec GetBorder(Side ignored, Side side);
}
