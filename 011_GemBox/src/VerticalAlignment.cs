/// <summary>
/// The zero default is Bottom, not Middle.
/// </summary>
internal enum VerticalAlignment
{
	Bottom,
	Middle,
	Top
}
