/// <summary>
/// Sixteen blend-style names with implicit values 0 to 15; Normal is the zero default.
/// </summary>
internal enum Sampler
{
	Normal,
	Multiply,
	Screen,
	Darken,
	Lighten,
	ColorDodge,
	ColorBurn,
	HardLight,
	SoftLight,
	Overlay,
	Difference,
	Exclusion,
	Hue,
	Saturation,
	Color,
	Luminosity,
}
