/// <summary>
/// Lists blend modes where None is zero and Normal is one, so default means None.
/// </summary>
internal enum BlendMode5 : int
{
    None = 0,
    Normal = 1,
    Lighten = 2,
    LightenLess = 3,
    Darken = 4,
    DarkenLess = 5,
}
