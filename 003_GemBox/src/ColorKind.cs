/// <summary>
/// Tells how a color is given; Empty is zero, so default means no color.
/// </summary>
internal enum ColorKind : int
{
    Empty = 0,
    Auto = 1,
    Indexed = 2,
    Rgb = 3,
    Theme = 4,
}
