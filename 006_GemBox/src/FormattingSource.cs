/// <summary>
/// Names the formatting source: Default, WPF, Skia or Internal.
/// </summary>
internal enum FormattingSource
{
	Default,
	WPF,
	Skia,
	Internal
}
