/// <summary>
/// Image codecs.
/// </summary>
internal enum ImageCodecKind
{
    /// <summary>
    /// JPEG is 0, so an unset value selects JPEG.
    /// </summary>
    JPEG = 0,
    TIFF = 1
}
