/// <summary>
/// PNG row filter types with byte values zero through four, as in the PNG standard.
/// </summary>
internal enum PngFilterType : byte
{
    None = 0,
    Sub = 1,
    Up = 2,
    Average = 3,
    Paeth = 4,
}
