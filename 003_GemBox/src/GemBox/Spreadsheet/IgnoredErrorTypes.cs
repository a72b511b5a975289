using System;


namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of errors to ignore in workbook.
	/// </summary>
	[Flags]
	public enum IgnoredErrorTypes
	{
		/// <summary> None.</summary>
		None = 0,

		/// <summary> EvaluationError.</summary>
		EvaluationError = 1 << 0,

		/// <summary> CalculatedColumn.</summary>
		CalculatedColumn = 1 << 1,

		/// <summary> TwoDigitTextYear.</summary>
		TwoDigitTextYear = 1 << 2,

		/// <summary> NumberStoredAsText.</summary>
		NumberStoredAsText = 1 << 3,

		/// <summary> Formula.</summary>
		Formula = 1 << 4,

		/// <summary> FormulaRange.</summary>
		FormulaRange = 1 << 5,

		/// <summary> UnlockedFormula.</summary>
		UnlockedFormula = 1 << 6,

		/// <summary> EmptyCellReference.</summary>
		EmptyCellReference = 1 << 7,

		/// <summary> ListDataValidation.</summary>
		ListDataValidation = 1 << 8,

		/// <summary> All.</summary>
		All = EvaluationError | CalculatedColumn | TwoDigitTextYear | NumberStoredAsText | Formula | FormulaRange | UnlockedFormula | EmptyCellReference | ListDataValidation
	}
}
