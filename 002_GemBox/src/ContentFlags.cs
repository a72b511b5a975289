/// <summary>
/// Specifies how to save the graphics state.
/// </summary>
internal enum ContentFlags {

	/// <summary>
	/// None is 0, the default; Explicit is 1 and Implicit 2.
	/// </summary>
	None,

	Explicit,

	Implicit
}
