/// <summary>
/// Image compression choice: none, or lossless WebP.
/// </summary>
internal enum ImageCompression
{
  NoCompression,
  WebpLosslessCompression,
}
