/// <summary>
/// Flags for CCITT fax coding options; the values are powers of two, so they can be combined.
/// </summary>
internal enum CcittOptions : uint
{
	None = 0u,
	TwoDimensionalCoding = 1u,
	UncompressedMode = 2u,
	EolPadding = 4u,
}
