/// <summary>
/// Classic TIFF or BigTIFF, with classic as the zero default.
/// </summary>
internal enum TiffVariant
{
    Default = 0,
    BigTIFF = 1,
}
