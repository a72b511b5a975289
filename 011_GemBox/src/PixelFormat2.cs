/// <summary>
/// Sample storage type: float, 8-bit or 16-bit unsigned integer.
/// </summary>
internal enum PixelFormat2
{
    Float,
    UInt8,
    UInt16,
}
