/// <summary>
/// Font family classes numbered in sequence, from FF_DONTCARE at 0 to FF_DECORATIVE at 5.
/// </summary>
internal enum FontFamily2 : int {
	FF_DONTCARE = 0,
	FF_ROMAN = 1,
	FF_SWISS = 2,
	FF_MODERN = 3,
	FF_SCRIPT = 4,
	FF_DECORATIVE = 5,
}
