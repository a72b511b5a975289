/// <summary>
/// Supplies nullable font, color, line, fill and numeric settings, plus a non-nullable
/// DefaultSettings object.
/// </summary>
internal interface IDefaultsProvider
{
    FontSettings? GetFontSettings();

    ColorSettings? GetColorSettings();

    LineSettings? GetLineSettings();

    BufferLayout? GetFillSettings();

    NumericMode? GetNumericMode();

    DefaultSettings GetDefaults();
}
