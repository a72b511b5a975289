/*
 * Copies every data validation of a worksheet into an HSSF sheet for the binary XLS format.
 * Transfer walks the source validations, and for each one TransferDataValidation converts the cell
 * ranges, picks a constraint builder by validation type, sets the message boxes, flags and error
 * style, and adds the result to the target sheet. The builders turn Formula1 and Formula2 into POI
 * formula text, literals or explicit lists. Whole number, decimal and text length share one
 * numeric builder that differs only by type code. A validation of type None, or one whose builder
 * returns null, is left out of the output.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet.External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class DataValidationWriteTransformer
	{
		/// <summary>
		/// Type codes handed to CreateNumericConstraint, so three validation kinds can share
		/// TransformNumberConstraint.
		/// </summary>
		private const int IntegerValidationType = 1;
		private const int DecimalValidationType = 2;
		private const int TextLengthValidationType = 6;

		private readonly ExcelWorksheet sourceSheet;
		private readonly HSSFSheet targetSheet;
		private readonly XlsWriteContext writeContext;

		internal DataValidationWriteTransformer(ExcelWorksheet sourceSheet, HSSFSheet targetSheet, XlsWriteContext writeContext)
		{
			this.sourceSheet = sourceSheet;
			this.targetSheet = targetSheet;
			this.writeContext = writeContext;
		}

		public void Transfer()
		{
			// Validations are written in collection order; an unsupported type or error style
			// throws out of this loop, so later validations are not written.
			foreach (var sourceValidation in sourceSheet.DataValidations)
				TransferDataValidation(sourceValidation);
		}

		private void TransferDataValidation(DataValidation sourceValidation)
		{
			// Transform CellRangeCollection to RuleRecordList.
			var sourceCellRanges = sourceValidation.CellRanges;
			// Each source range becomes a RangeAddress; the constructor takes first row, last row,
			// first column, last column, in that order.
			var targetCellRanges = new RuleRecordList();

			foreach (var range in sourceCellRanges)
				targetCellRanges.Add(new RangeAddress(range.FirstRowIndex, range.LastRowIndex, range.FirstColumnIndex, range.LastColumnIndex));

			// Create DVConstraint.
			DVConstraint targetConstraint;
			switch (sourceValidation.Type)
			{
				case DataValidationType.None:
					// Data validation must have constraint, so skip it.
					return;
				case DataValidationType.WholeNumber:
					targetConstraint = TransformNumberConstraint(sourceValidation, IntegerValidationType);
					break;
				case DataValidationType.Decimal:
					targetConstraint = TransformNumberConstraint(sourceValidation, DecimalValidationType);
					break;
				case DataValidationType.List:
					targetConstraint = TransformListConstraint(sourceValidation);
					break;
				case DataValidationType.Date:
					targetConstraint = TransformDateConstraint(sourceValidation);
					break;
				case DataValidationType.Time:
					targetConstraint = TransformTimeConstraint(sourceValidation);
					break;
				case DataValidationType.TextLength:
					targetConstraint = TransformNumberConstraint(sourceValidation, TextLengthValidationType);
					break;
				case DataValidationType.Custom:
					targetConstraint = TransformCustomConstraint(sourceValidation);
					break;
				default:
					throw new NotSupportedException();
			}

			// TransformNumberConstraint and TransformDateConstraint return null when a bound does
			// not parse as a literal.
			if (targetConstraint == null)
				// Data validation must have constraint, so skip it.
				return;

			// Create HSSFDataValidation and set its properties.
			var targetValidation = new HSSFDataValidation(targetCellRanges, targetConstraint);

			// Set box properties.
			if (sourceValidation.ErrorTitle != null || sourceValidation.ErrorMessage != null)
				targetValidation.CreateErrorBox(sourceValidation.ErrorTitle, sourceValidation.ErrorMessage);

			// Each box is created only when its title or its text is set, while the Show flags
			// below are copied either way.
			if (sourceValidation.InputMessageTitle != null || sourceValidation.InputMessage != null)
				targetValidation.CreatePromptBox(sourceValidation.InputMessageTitle, sourceValidation.InputMessage);

			targetValidation.ShowErrorBox = sourceValidation.ShowErrorAlert;
			targetValidation.ShowPromptBox = sourceValidation.ShowInputMessage;
			targetValidation.EmptyCellAllowed = sourceValidation.IgnoreBlank;
			// The target stores the inverse flag, so InCellDropdown true gives
			// SuppressDropDownArrow false.
			targetValidation.SuppressDropDownArrow = !sourceValidation.InCellDropdown;
			targetValidation.ErrorStyle = TransformErrorStyle(sourceValidation.ErrorStyle);

			// If CellRangeCollection is empty then AddValidationData will be ignored.
			try { targetSheet.AddValidationData(targetValidation); }
			catch (ParseException3) { }
		}

		/// <summary>
		/// Builds a constraint only when every bound is a numeric literal. Example: Between with
		/// Formula1 1 and Formula2 10 gives "1" and "10", both parse, and the constraint gets
		/// operator code 0; a bound such as a reference to A1 fails to parse and the whole
		/// validation is dropped.
		/// </summary>
		private static DVConstraint TransformNumberConstraint(DataValidation sourceValidation, int targetValidationType)
		{
			int operatorType = TransformComparisonOperator(sourceValidation.Operator);

			// Transform Excel formula to POI formula.
			var formula1 = XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula1, CultureInfo.InvariantCulture));
			string formula2 = null;
			// Only the two range operators use a second bound; for any other operator formula2
			// stays null and Formula2 is ignored.
			if (sourceValidation.Operator == DataValidationOperator.Between || sourceValidation.Operator == DataValidationOperator.NotBetween)
				formula2 = XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula2, CultureInfo.InvariantCulture));

			// Parse POI formulas.
			// If one of them is not a number then skip validation.
			double doubleTemp;
			if (!double.TryParse(formula1, out doubleTemp) || (formula2 != null && !double.TryParse(formula2, out doubleTemp)))
				return null;

			return DVConstraint.CreateNumericConstraint(targetValidationType, operatorType, formula1, formula2);
		}

		private static DVConstraint TransformListConstraint(DataValidation sourceValidation)
		{
			// A string is itself IEnumerable, so it is excluded here; without that check a formula
			// text would be split into one list item per character. Other sequences, such as an
			// object array, become an explicit list of invariant-culture strings.
			if (sourceValidation.Formula1 is IEnumerable enumerableFormula1 && !(sourceValidation.Formula1 is string))
			{
				// Transform array to string[].
				var array1 = new string[enumerableFormula1.Cast<object>().Count()];
				// The sequence is enumerated twice: once by Count to size the array, once here to
				// fill it.
				int i = 0;
				foreach (object o in enumerableFormula1)
					array1[i++] = Convert.ToString(o, CultureInfo.InvariantCulture);

				return DVConstraint.CreateExplicitListConstraint(array1);
			}

			// Transform Excel formula to POI formula.
			var formula1 = XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula1, CultureInfo.InvariantCulture));

			// Values that are not sequences, including strings such as a range reference, become a
			// formula-based list.
			return DVConstraint.CreateFormulaListConstraint(formula1);
		}

		/// <summary>
		/// DateTime bounds are written as text in the short date format and other values go through
		/// the formula transform; both must then parse with DateTime.TryParse or the validation is
		/// skipped.
		/// </summary>
		private static DVConstraint TransformDateConstraint(DataValidation sourceValidation)
		{
			int operatorType = TransformComparisonOperator(sourceValidation.Operator);

			// Transform Excel formula to POI formula.
			string formula1 = sourceValidation.Formula1 is DateTime
				? ((DateTime)sourceValidation.Formula1).ToString(Xls97Properties.ShortDateFormat, CultureInfo.InvariantCulture)
				: XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula1, CultureInfo.InvariantCulture));

			string formula2 = null;
			if (sourceValidation.Operator == DataValidationOperator.Between || sourceValidation.Operator == DataValidationOperator.NotBetween)
			{
				formula2 = sourceValidation.Formula2 is DateTime
					? ((DateTime)sourceValidation.Formula2).ToString(Xls97Properties.ShortDateFormat, CultureInfo.InvariantCulture)
					: XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula2, CultureInfo.InvariantCulture));
			}

			// If one of them is not a date then skip validation.
			if (!DateTime.TryParse(formula1, out DateTime dateTemp) || (formula2 != null && !DateTime.TryParse(formula2, out dateTemp)))
				return null;

			return DVConstraint.CreateDateConstraint(operatorType, formula1, formula2, Xls97Properties.ShortDateFormat);
		}

		/// <summary>
		/// A TimeSpan becomes a DateTime with the same tick count, so 13 h 30 min turns into
		/// 13:30:00 on the earliest DateTime day, which is then formatted in the long time format.
		/// Unlike the date path, there is no parse check here, so this builder does not reject a
		/// bound that isn't a time.
		/// </summary>
		private static DVConstraint TransformTimeConstraint(DataValidation sourceValidation)
		{
			int operatorType = TransformComparisonOperator(sourceValidation.Operator);
			// Transform Excel formula to POI formula.
			var formula1 = sourceValidation.Formula1 is TimeSpan
				? new DateTime(((TimeSpan)sourceValidation.Formula1).Ticks).ToString(Xls97Properties.LongTimeFormat, CultureInfo.InvariantCulture)
				: XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula1, CultureInfo.InvariantCulture));

			string formula2 = null;
			if (sourceValidation.Operator == DataValidationOperator.Between || sourceValidation.Operator == DataValidationOperator.NotBetween)
			{
				formula2 = sourceValidation.Formula2 is TimeSpan
					? new DateTime(((TimeSpan)sourceValidation.Formula2).Ticks).ToString(Xls97Properties.LongTimeFormat, CultureInfo.InvariantCulture)
					: XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula2, CultureInfo.InvariantCulture));
			}

			return DVConstraint.CreateTimeConstraint(operatorType, formula1, formula2);
		}

		private static DVConstraint TransformCustomConstraint(DataValidation sourceValidation)
		{
			// Transform Excel formula to POI formula.
			var formula1 = XlsHelpers.TransformToPoiFormula(Convert.ToString(sourceValidation.Formula1, CultureInfo.InvariantCulture));

			return DVConstraint.CreateCustomFormulaConstraint(formula1);
		}

		/// <summary>
		/// Maps operators to the target's numeric codes. The codes do not follow the order of the
		/// cases: GreaterThan is 4 and LessThan is 5. Any unlisted operator falls back to 0, the
		/// same code Between uses.
		/// </summary>
		private static int TransformComparisonOperator(DataValidationOperator sourceOperator)
		{
			switch (sourceOperator)
			{
				case DataValidationOperator.Between: return 0;
				case DataValidationOperator.NotBetween: return 1;
				case DataValidationOperator.Equal: return 2;
				case DataValidationOperator.NotEqual: return 3;
				case DataValidationOperator.LessThan: return 5;
				case DataValidationOperator.LessThanOrEqual: return 7;
				case DataValidationOperator.GreaterThan: return 4;
				case DataValidationOperator.GreaterThanOrEqual: return 6;
				default: return 0;
			}
		}

		/// <summary>
		/// Stop, Warning and Information map to 0, 1 and 2; any other style throws
		/// NotSupportedException.
		/// </summary>
		private static int TransformErrorStyle(DataValidationErrorStyle errorStyle)
		{
			switch (errorStyle)
			{
				case DataValidationErrorStyle.Stop: return 0;
				case DataValidationErrorStyle.Warning: return 1;
				case DataValidationErrorStyle.Information: return 2;
				default: throw new NotSupportedException();
			}
		}
	}
}
