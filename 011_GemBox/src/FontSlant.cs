/// <summary>
/// Upright, oblique or italic face, with Normal as the default 0.
/// </summary>
internal enum FontSlant
{
    Normal,
    Oblique,
    Italic
}
