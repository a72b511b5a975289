/// <summary>
/// Flags where NotDefaultScreens and UnitLinesPerCm are zero, meaning the absence of values 1 and
/// 2.
/// </summary>
internal enum PrintScreenFlags
{
	None = 0,
	DefaultScreens = 1,
	NotDefaultScreens = 0,
	UnitLinesPerInch = 2,
	UnitLinesPerCm = 0,
}
