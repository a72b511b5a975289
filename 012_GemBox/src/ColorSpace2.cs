/// <summary>
/// Image color space kinds; Undefined is 0, so an unset value reads as Undefined.
/// </summary>
internal enum ColorSpace2
{
    Undefined = 0,
    Grayscale = 1,
    Ycck = 2,
    Cmyk = 3,
    RGB = 4,
    YCbCr = 5,
}
