/// <summary>
/// Length units numbered in declaration order from Emu at 0, so reordering members changes their
/// values.
/// </summary>
internal enum MeasureUnit
{
    Emu,
    Twip,
    Point,
    Pixel,
    Millimeter,
    Pica,
    Centimeter,
    Inch,
    DevicePixel,
    /// <summary>
    /// Obsolete makes any use of these three members a compiler warning that points to the
    /// spreadsheet column width methods.
    /// </summary>
    [System.Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
    ZeroCharacterWidth256thPart,
    [System.Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
    ZeroCharacterWidth,
    [System.Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
    CharacterWidth,
}
