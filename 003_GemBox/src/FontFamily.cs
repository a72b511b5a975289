/// <summary>
/// Font family codes 0 to 5, with FF_DONTCARE as zero and so the default.
/// </summary>
internal enum FontFamily
{
    FF_DONTCARE = 0,
    FF_ROMAN = 1,
    FF_SWISS = 2,
    FF_MODERN = 3,
    FF_SCRIPT = 4,
    FF_DECORATIVE = 5
}
