/// <summary>
/// Fax options as uint bit values 1, 2 and 4, combinable by OR.
/// </summary>
internal enum TiffFaxOptions : uint
{
    None = 0u,
    TwoDimensionalCoding = 1u,
    UncompressedMode = 2u,
    EolPadding = 4u,
}
