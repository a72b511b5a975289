/// <summary>
/// Source of a byte buffer.
/// </summary>
internal interface IByteSource
{
    /// <summary>
    /// ImageBuffer is fixed to byte here; this source serves no other element type.
    /// </summary>
    ImageBuffer<byte> GetBytes();
}
