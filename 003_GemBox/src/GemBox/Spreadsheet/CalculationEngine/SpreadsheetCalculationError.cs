/*
 * Lists nine formula error kinds, numbered in order from 0 through 8.
 */
namespace GemBox.Spreadsheet.CalculationEngine
{
	public enum SpreadsheetCalculationError
	{
		DivideByZero = 0,
		Name = 1,
		Number = 2,
		Value = 3,
		Reference = 4,
		Null = 5,
		NotAvailable = 6,
		Spill = 7,
		Calc = 8,
	}
}
