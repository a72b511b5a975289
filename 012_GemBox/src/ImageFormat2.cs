/// <summary>
/// Image formats numbered 0 to 11, with Unknown as zero and the default.
/// </summary>
internal enum ImageFormat2
{
    Unknown = 0,
    Bmp = 1,
    Gif = 2,
    Icon = 3,
    Jpeg = 4,
    Png = 5,
    Tiff = 6,
    Wmp = 7,
    Jpeg2000 = 8,
    Wmf = 9,
    Emf = 10,
    Svg = 11,
}
