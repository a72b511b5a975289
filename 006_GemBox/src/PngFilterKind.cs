/// <summary>
/// PNG per-scanline filter types 0 through 4, stored as the filter byte.
/// </summary>
internal enum PngFilterKind : byte
{
	None,
	Sub,
	Up,
	Average,
	Paeth
}
