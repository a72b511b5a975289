/// <summary>
/// Provides information about the screen of an output device.
/// </summary>
internal enum ScreenOptions : int
{
	/// <summary>
	/// Specifies that no options are set.
	/// </summary>
	None = 0,
	/// <summary>
	/// Bit 1 selects default screens and bit 2 lines per inch. NotDefaultScreens and UnitLinesPerCm
	/// mean that bit is clear.
	/// </summary>
	DefaultScreens = 1,
	NotDefaultScreens = 0,
	/// <summary>
	/// Specifies that the frequency is interpreted as lines per inch.
	/// </summary>
	UnitLinesPerInch = 2,
	/// <summary>
	/// Specifies that the frequency is interpreted as lines per centimeter.
	/// </summary>
	UnitLinesPerCm = 0,
}
