/// <summary>
/// JPEG color spaces, with Undefined as the zero default before the five defined kinds.
/// </summary>
internal enum JpegColorSpace : int
{
    Undefined = 0,
    Grayscale = 1,
    Ycck = 2,
    Cmyk = 3,
    RGB = 4,
    YCbCr = 5,
}
