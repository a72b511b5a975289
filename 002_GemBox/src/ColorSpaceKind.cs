using GemBox.Xml;

/// <summary>
/// Specifies a color space and how a color value will be specified for a color within that
/// color space.
/// </summary>
internal enum ColorSpaceKind {

	/// <summary>
	/// The XEnum string is the serialized form, such as srgbClr for RgbHex.
	/// </summary>
	[XEnum("scrgbClr")]
	RgbPercent,
	[XEnum("srgbClr")]
	RgbHex,
	[XEnum("hslClr")]
	Hsl,
	[XEnum("sysClr")]
	System,
	[XEnum("schemeClr")]
	Scheme,
	[XEnum("prstClr")]
	Preset
}
