/// <summary>
/// Blend modes with explicit values; None is zero, so default(BlendMode) is None.
/// </summary>
internal enum BlendMode
{
	None = 0,
	Normal = 1,
	Lighten = 2,
	LightenLess = 3,
	Darken = 4,
	DarkenLess = 5
}
