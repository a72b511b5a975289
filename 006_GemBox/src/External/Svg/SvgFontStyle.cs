namespace External.Svg;

/// <summary>
/// The enumeration appliable to the font-style property.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(SvgFontStyleConverter))]
[System.Flags]
internal enum SvgFontStyle
{
    /// <summary>
    /// Inherit from parent
    /// </summary>
    Inherit = 0x000,
    /// <summary>
    /// Normal font style
    /// </summary>
    Normal = 0x001,
    /// <summary>
    /// Oblique font style
    /// </summary>
    Oblique = 0x002,
    /// <summary>
    /// Italic font style
    /// </summary>
    Italic = 0x004,
    /// <summary>
    /// Combinattion of supported font styles.
    /// </summary>
    All = Normal | Oblique | Italic
}
