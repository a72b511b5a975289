/// <summary>
/// JPEG colour transforms.
/// </summary>
internal enum JpegColorTransform
{
    /// <summary>
    /// Undefined is 0, so an unset transform is not YCbCr.
    /// </summary>
    Undefined = 0,
    Grayscale = 1,
    Ycck = 2,
    Cmyk = 3,
    RGB = 4,
    YCbCr = 5
}
