/// <summary>
/// Byte-sized choice between plain and binary data encoding, with Plain as zero.
/// </summary>
internal enum DataEncoding : byte
{
    Plain = 0,
    Binary = 1,
}
