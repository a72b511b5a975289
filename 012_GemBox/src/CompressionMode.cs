/// <summary>
/// Picks lossless (0) or lossy (1) compression.
/// </summary>
internal enum CompressionMode
{
    Lossless = 0,
    Lossy = 1,
}
