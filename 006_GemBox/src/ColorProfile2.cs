/// <summary>
/// Chooses whether a color profile is cleared or preserved.
/// </summary>
internal enum ColorProfile2
{
	Clear,
	Preserve
}
