// Copied from 002_GemBox/src/TiffFieldType2.cs under the name the callers here use: the TIFF/EXIF field type codes.
/// <summary>
/// The values are the TIFF on-disk type codes; 14 and 15 are missing, and 16 to 18 are the 8-byte
/// BigTIFF types.
/// </summary>
internal enum DataTypeCode : int
{
    Unknown = 0,
    Byte = 1,
    Ascii = 2,
    Short = 3,
    Long = 4,
    Rational = 5,
    SignedByte = 6,
    Undefined = 7,
    SignedShort = 8,
    SignedLong = 9,
    SignedRational = 10,
    SingleFloat = 11,
    DoubleFloat = 12,
    Ifd = 13,
    Long8 = 16,
    SignedLong8 = 17,
    Ifd8 = 18,
}
