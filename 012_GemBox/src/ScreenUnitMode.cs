/// <summary>
/// Bit flags: DefaultScreens is bit 0 and UnitLinesPerInch is bit 1. None, NotDefaultScreens and
/// UnitLinesPerCm all equal zero.
/// </summary>
internal enum ScreenUnitMode : int
{
    None = 0,
    DefaultScreens = 1,
    NotDefaultScreens = 0,
    UnitLinesPerInch = 2,
    UnitLinesPerCm = 0,
}
