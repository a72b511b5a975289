/// <summary>
/// Compression operations stored in a byte, with Literal at 0 and None last at 3.
/// </summary>
internal enum CompressionOp
    : byte
{
    Literal = 0,
    CacheIdx = 1,
    Copy = 2,
    None = 3
}
