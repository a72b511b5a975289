/// <summary>
/// Lists blend modes; None is zero, then normal, lighten and darken variants.
/// </summary>
internal enum BlendMode
{
    None = 0,
    Normal = 1,
    Lighten = 2,
    LightenLess = 3,
    Darken = 4,
    DarkenLess = 5,
}
