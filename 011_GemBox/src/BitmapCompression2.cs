/// <summary>
/// Bitmap compression kinds; RLE24 sits at 100, apart from the contiguous 0 to 6 run.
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
