/// <summary>
/// Color space kinds with explicit values, from Gray 0 to Pattern 5.
/// </summary>
internal enum ColorSpace
{
    Gray = 0,
    Indexed = 1,
    Rgb = 2,
    Cmyk = 3,
    Gradient = 4,
    Pattern = 5,
}
