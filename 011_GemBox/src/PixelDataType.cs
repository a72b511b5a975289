/// <summary>
/// Storage type of a pixel sample: float, unsigned 8-bit or unsigned 16-bit.
/// </summary>
internal enum PixelDataType
{
    Float,
    UInt8,
    UInt16
}
