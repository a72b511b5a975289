/// <summary>
/// The five PNG row filter types, numbered 0 to 4 as the PNG format defines.
/// </summary>
internal enum PngFilterType2
{
    None = 0,
    Sub = 1,
    Up = 2,
    Average = 3,
    Paeth = 4,
}
