/// <summary>
/// Bitmap compression kinds, where RLE24 at 100 stands apart from the contiguous run of values 0 to
/// 6.
/// </summary>
internal enum BitmapCompression2 : int
{
    RGB = 0,
    RLE8 = 1,
    RLE4 = 2,
    BitFields = 3,
    JPEG = 4,
    PNG = 5,
    BI_ALPHABITFIELDS = 6,
    RLE24 = 100,
}
