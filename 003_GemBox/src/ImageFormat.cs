/// <summary>
/// Image file formats, with Unknown as zero, so unset values read as Unknown.
/// </summary>
internal enum ImageFormat
{
    Unknown,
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
    Svg,
}
