namespace External.Svg;

/// <summary>
/// Font Variant.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(SvgFontVariantConverter))]
internal enum SvgFontVariant
{
	/// <summary>
	/// Normal takes 0 by position, so an unset field of this type reads as Normal.
	/// </summary>
	Normal,

	SmallCaps,

	Inherit

}
