/// <summary>
/// Ten image formats numbered 0 to 9, with Jpeg first and so the default.
/// </summary>
internal enum ImageFormat3 : int
{
    Jpeg = 0,

    Png = 1,

    Tiff = 2,

    Gif = 3,

    Emf = 4,

    Wmf = 5,

    Bmp = 6,

    Exif = 7,

    Ico = 8,

    Svg = 9,
}
