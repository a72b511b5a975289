/// <summary>
/// Whether content is held decoded, the zero default, or encoded.
/// </summary>
internal enum ContentEncoding
{
    Decoded,
    Encoded,
}
