/// <summary>
/// Three integer-valued kinds numbered 0 to 2, with Fallback as the zero default.
/// </summary>
internal enum FontStretch : int
{
	Fallback = 0,
	Standard = 1,
	ColrLayer = 2,
}
