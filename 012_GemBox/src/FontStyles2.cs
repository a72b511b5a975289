/// <summary>
/// Four font styles, where BoldItalic's 3 equals Bold's 1 plus Italic's 2.
/// </summary>
internal enum FontStyles2
{
    Regular = 0,
    Bold = 1,
    Italic = 2,
    BoldItalic = 3,
}
