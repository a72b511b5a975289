/// <summary>
/// Whether data is decoded or encoded.
/// </summary>
internal enum DataKind
{
    /// <summary>
    /// Decoded is 0, so an unset kind means decoded data.
    /// </summary>
    Decoded = 0,
    Encoded = 1
}
