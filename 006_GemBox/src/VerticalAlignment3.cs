/// <summary>
/// Vertical alignments numbered implicitly 0 to 2, so Bottom is the default value.
/// </summary>
internal enum VerticalAlignment3
{
	Bottom,
	Middle,
	Top
}
