/*
 * Wraps one SpreadsheetCalculationError in an object whose value is set once by the constructor
 * and can only be read afterwards.
 */
#nullable enable

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GemBox.CalculationEngine.Ranges;

namespace GemBox.Spreadsheet.CalculationEngine
{
    internal class ErrorValue
    {
        public SpreadsheetCalculationError SpreadsheetCalculationError { get; }

        public ErrorValue(SpreadsheetCalculationError spreadsheetCalculationError)
        {
            SpreadsheetCalculationError = spreadsheetCalculationError;
        }
    }
}
