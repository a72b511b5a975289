/// <summary>
/// Not marked Flags. The zero-valued members share 0 with None, so a cleared bit reads as the Not
/// and PerCm choices.
/// </summary>
internal enum ViewFlags
{
    None = 0,
    DefaultScreens = 0x0001,
    NotDefaultScreens = 0,
    UnitLinesPerInch = 0x0002, // Unit lines are measured per inch.
    UnitLinesPerCm = 0, // Unit lines are measured per cm.
}
