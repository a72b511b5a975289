/*
 * Wraps one spreadsheet calculation error, fixed at construction and returned by GetError.
 */
using PT = GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError;

internal sealed class ErrorResult
{
	private readonly PT error;

	public ErrorResult(PT error) => this.error = error;

	public PT GetError() => error;
}
