/// <summary>
/// Byte-sized interlace choice, none or Adam7, matching PNG's interlace field.
/// </summary>
internal enum InterlaceMethod : byte
{
    None = 0,
    Adam7 = 1,
}
