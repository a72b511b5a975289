/// <summary>
/// Flags for fill, stroke and clip; they can be combined because each value is a power of two, and
/// None is zero.
/// </summary>
internal enum FillRule2
{
	None = 0,
	Fill = 1,
	Stroke = 2,
	Clip = 4,
}
