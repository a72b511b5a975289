/// <summary>
/// Byte-backed interlace setting; None is 0 and Adam7 is 1.
/// </summary>
internal enum InterlaceMode : byte
{
    None    = 0,
    Adam7   = 1,
}
