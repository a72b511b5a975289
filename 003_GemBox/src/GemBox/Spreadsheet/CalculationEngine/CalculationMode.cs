/*
 * Names three calculation modes, stored as the integers 0 through 2.
 */
namespace GemBox.Spreadsheet.CalculationEngine
{
	public enum CalculationMode
	{
		Automatic = 0,
		AutomaticNoTable = 1,
		Manual = 2,
	}
}
