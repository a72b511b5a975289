internal static class TiffTypeSizes {
    /// <summary>
    /// Returns the byte size of one value of the given type. Rationals take 8 bytes as two 4-byte
    /// parts. Any unlisted type throws NotSupportedException rather than guessing a size.
    /// </summary>
    public static uint GetTypeSize(DataType type) {
        switch (type) {
        case DataType.Byte:
        case DataType.Ascii:
        case DataType.SignedByte:
        case DataType.Undefined:
            return 1u;
        case DataType.Short:
        case DataType.SignedShort:
            return 2u;
        case DataType.Long:
        case DataType.SignedLong:
        case DataType.SingleFloat:
        case DataType.Ifd:
            return 4u;
        case DataType.Rational:
        case DataType.SignedRational:
        case DataType.DoubleFloat:
        case DataType.Long8:
        case DataType.SignedLong8:
        case DataType.Ifd8:
            return 8u;
        default:
            throw new System.NotSupportedException(type.ToString());
        }
    }
}
