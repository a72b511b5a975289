/// <summary>
/// Maps a TIFF field type to the byte size of one element. It gives 1 for the byte-sized types and
/// ASCII, 2 for shorts, 4 for 32-bit integers, floats and Ifd, and 8 for rationals, doubles, 8-byte
/// integers and Ifd8. Any other type throws NotSupportedException.
/// </summary>
internal static class TiffTypeInfo {
    public static uint GetElementSize(TiffFieldType2 fieldType) {
        switch (fieldType) {
        case TiffFieldType2.Byte:
        case TiffFieldType2.Ascii:
        case TiffFieldType2.SignedByte:
        case TiffFieldType2.Undefined:
            return 1u;
        case TiffFieldType2.Short:
        case TiffFieldType2.SignedShort:
            return 2u;
        case TiffFieldType2.Long:
        case TiffFieldType2.SignedLong:
        case TiffFieldType2.SingleFloat:
        case TiffFieldType2.Ifd:
            return 4u;
        case TiffFieldType2.Rational:
        case TiffFieldType2.SignedRational:
        case TiffFieldType2.DoubleFloat:
        case TiffFieldType2.Long8:
        case TiffFieldType2.SignedLong8:
        case TiffFieldType2.Ifd8:
            return 8u;
        default:
            throw new System.NotSupportedException(fieldType.ToString());
        }
    }
}
