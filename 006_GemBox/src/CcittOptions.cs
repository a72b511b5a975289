/// <summary>
/// CCITT coding options.
/// </summary>
internal enum CcittOptions : uint
{
    /// <summary>
    /// Bits match the TIFF T4Options field, which is a 32-bit unsigned value.
    /// </summary>
    None = 0u,
    TwoDimensionalCoding = 1u,
    UncompressedMode = 2u,
    EolPadding = 4u
}
