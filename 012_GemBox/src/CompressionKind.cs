/// <summary>
/// No compression or WebP lossless, with no compression as the zero default.
/// </summary>
internal enum CompressionKind
{
    NoCompression = 0,
    WebpLosslessCompression = 1,
}
