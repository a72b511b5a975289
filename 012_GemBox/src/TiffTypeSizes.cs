/// <summary>
/// Maps a TIFF/Exif field data type to the byte size of one value of that type; for example,
/// Rational is 8 bytes, made of two 4-byte parts. Any type not listed throws NotSupportedException
/// carrying the type's name.
/// </summary>
internal static class TiffTypeSizes {
    public static uint GetTypeSize(ExifDataType type) {
        switch (type) {
        case ExifDataType.Byte:
        case ExifDataType.Ascii:
        case ExifDataType.SignedByte:
        case ExifDataType.Undefined:
            return 1u;
        case ExifDataType.Short:
        case ExifDataType.SignedShort:
            return 2u;
        case ExifDataType.Long:
        case ExifDataType.SignedLong:
        case ExifDataType.SingleFloat:
        case ExifDataType.Ifd:
            return 4u;
        case ExifDataType.Rational:
        case ExifDataType.SignedRational:
        case ExifDataType.DoubleFloat:
        case ExifDataType.Long8:
        case ExifDataType.SignedLong8:
        case ExifDataType.Ifd8:
            return 8u;
        default:
            throw new System.NotSupportedException(type.ToString());
        }
    }
}
