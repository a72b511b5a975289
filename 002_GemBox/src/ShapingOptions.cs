/// <summary>
/// Specifies the lookup phase performed by a lookup.
/// </summary>
internal enum ShapingOptions : int
{
	/// <summary>
	/// Lookup performed before glyph positioning lookups.
	/// </summary>
	PreGPos = 0,
	/// <summary>
	/// Lookup performed after glyph positioning lookups.
	/// </summary>
	PostGpos = 1,
	/// <summary>
	/// No next lookup phase is performed.
	/// </summary>
	None = 2,
}
