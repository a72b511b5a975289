/// <summary>
/// Byte-sized sample width choice: bit, byte or short.
/// </summary>
internal enum SampleSize : byte
{
    Bit = 0,
    Byte = 1,
    Short = 2,
}
