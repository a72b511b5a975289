/// <summary>
/// Picks which font data to handle: none, names, metrics or kern data.
/// </summary>
internal enum FontFamily
{
	None,
	Names,
	Metrics,
	Kern
}
