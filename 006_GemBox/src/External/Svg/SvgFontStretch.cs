namespace External.Svg;

/// <summary>
/// Font stretch enumration.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(SvgFontStretchConverter))]
internal enum SvgFontStretch
{
    /// <summary>
    /// Normal value for the font stretch property
    /// </summary>
    Normal,
    /// <summary>
    /// Wider value for the font stretch property
    /// </summary>
    Wider,
    /// <summary>
    /// Narrower amount for the font stretch property
    /// </summary>
    Narrower,
    /// <summary>
    /// UltraCondensed amount for the font stretch property
    /// </summary>
    UltraCondensed,
    /// <summary>
    /// ExtraCondensed amount for the font stretch property
    /// </summary>
    ExtraCondensed,
    /// <summary>
    /// Condensed amount for the font stretch property
    /// </summary>
    Condensed,
    /// <summary>
    /// SemiCondensed amount for the font stretch property
    /// </summary>
    SemiCondensed,
    /// <summary>
    /// SemiExpanded amount for the font stretch property
    /// </summary>
    SemiExpanded,
    /// <summary>
    /// Expanded amount for the font stretch property
    /// </summary>
    Expanded,
    /// <summary>
    /// ExtraExpanded amount for the font stretch property
    /// </summary>
    ExtraExpanded,
    /// <summary>
    /// UltraExpanded amount for the font stretch property
    /// </summary>
    UltraExpanded,
    /// <summary>
    /// Inherit from parent
    /// </summary>
    Inherit
}
