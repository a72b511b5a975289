/// <summary>
/// Image formats, with Unknown at 0 and the others numbered 1 to 11 in order.
/// </summary>
internal enum ImageFormat2
{
    Unknown = 0,
    Bmp,
    Gif,
    Icon,
    Jpeg,
    Png,
    Tiff,
    Wmp,
    Jpeg2000,
    Wmf,
    Emf,
    Svg
}
