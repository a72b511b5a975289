/*
 * InfoFunctions implements the spreadsheet information functions and registers them in a
 * FunctionTable under names taken from StringTable. The one-argument IS-style functions all pass
 * through IsIsXFunction with an InfoType selector. IsIsXFunction turns a missing argument, the
 * argument's kind, its evaluated value, or a thrown SpreadsheetCalculationException into a
 * boolean. EvaluateCellInfo reads its first argument as an info-type string and dispatches by
 * exact string match to private helpers that inspect the top-left cell of the referenced range.
 * ConvertToNumber and EvaluateNaFunction stand apart from these helpers.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.NumberFormatParser;

internal static partial class InfoFunctions
{
	private static bool IsIsXFunction(Argument exp, InfoType func, DataConverterBase context)
	{
		// A missing argument, or a literal that evaluates to null, counts as blank. Only IsBlank
		// and IsNonText return true for it.
		if (exp == null || (exp is LiteralValue literal && literal.GetValue(context) == null))
		{
			return func == InfoType.IsBlank || func == InfoType.IsNonText;
		}
		switch (func)
		{
		// IsRef is decided from the argument's kind alone; the argument is never evaluated.
		case InfoType.IsRef:
			return exp.GetKind() == CellValueKind2.Reference || exp.GetKind() == CellValueKind2.Range;
		case InfoType.IsFormula:
			switch (exp.GetKind())
			{
			case CellValueKind2.Reference:
			case CellValueKind2.Range:
				// Only the first cell of the source range is checked. A reference that does not
				// resolve to a LazyCellRange counts as a formula. Literals and arrays never count,
				// and any other kind (a computed expression) always does.
				LazyCellRange range = exp.EvaluateReference(context).AsGrid() as LazyCellRange;
				return range == null || !string.IsNullOrEmpty(range.GetSourceRange()[0].Formula);
			case CellValueKind2.Literal:
			case CellValueKind2.Array:
				return false;
			default:
				return true;
			}
		default:
			// Errors are handled at two levels. Recoverable errors decide the type tests at once.
			// Everything else, including a rethrow from the inner catch and errors raised by
			// ToIntNumber, reaches the outer catch.
			try
			{
				object value;
				try
				{
					value = exp.Evaluate(context);
				}
				catch (SpreadsheetCalculationException ex)
				{
					if (ex.IsRecoverable())
					{
						switch (func)
						{
						case InfoType.IsBlank:
						case InfoType.IsLogical:
						case InfoType.IsNumber:
						case InfoType.IsText:
							return false;
						case InfoType.IsNonText:
							return true;
						}
					}
					// IsErr, IsNa, IsError and IsEven/IsOdd fall through to here even when the
					// error is recoverable, so the outer catch decides them.
					throw;
				}
				// When evaluation succeeds, the error tests (IsErr, IsNa, IsError) fall to the
				// default and return false. IsEven and IsOdd test the low bit of the integer from
				// ToIntNumber; a result of 4 gives 4&1 = 0, so IsEven is true.
				return func switch
				{
					InfoType.IsBlank => value == null, 
					InfoType.IsLogical => value is bool, 
					InfoType.IsNonText => !(value is string), 
					InfoType.IsNumber => ValueConverter.IsNumeric(value), 
					InfoType.IsText => value is string, 
					InfoType.IsEven => ((int)ValueConverter.ToIntNumber(value, context) & 1) == 0, 
					InfoType.IsOdd => ((int)ValueConverter.ToIntNumber(value, context) & 1) != 0, 
					_ => false, 
				};
			}
			catch (SpreadsheetCalculationException ex)
			{
				// IsErr is true for every error except NotAvailable, while IsNa is true only for
				// NotAvailable. IsEven and IsOdd pass the error on to the caller instead of
				// returning a boolean.
				switch (func)
				{
				case InfoType.IsErr:
					return ex.Error != SpreadsheetCalculationError.NotAvailable;
				case InfoType.IsNa:
					return ex.Error == SpreadsheetCalculationError.NotAvailable;
				case InfoType.IsError:
				case InfoType.IsNonText:
					return true;
				case InfoType.IsEven:
				case InfoType.IsOdd:
					throw;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Each registration passes a name, an argument count, a handler and an IndexRangeSet. The
	/// IS-type handlers all take exactly one argument.
	/// </summary>
	public static void RegisterInfoFunctions(FunctionTable functions)
	{
		functions.Register(StringTable.GetLabel(-535532192), 1, EvaluateIsBlank, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532386), 1, EvaluateIsErr, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532406), 1, EvaluateIsError, IndexRangeSet.All, null);
		functions.Register(StringTable.GetLabel(-535532360), 1, EvaluateIsLogical, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532376), 1, EvaluateIsNa, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532381), 1, EvaluateIsNonText, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532333), 1, EvaluateIsNumber, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532350), 1, EvaluateIsRef, IndexRangeSet.All, null);
		functions.Register(StringTable.GetLabel(-535532290), 1, EvaluateIsText, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535703011), 1, EvaluateIsEven, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535703030), 1, EvaluateIsOdd, IndexRangeSet.Values, null);
		functions.Register(StringTable.GetLabel(-535532309), 1, EvaluateIsFormula, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		// This entry takes no arguments, and its handler always throws NotAvailable.
		functions.Register(StringTable.GetLabel(-535532517), 0, EvaluateNaFunction, IndexRangeSet.All, null);
		functions.Register(StringTable.GetLabel(-535700214), 1, EvaluateTypeFunction, IndexRangeSet.All, null);
		functions.Register(StringTable.GetLabel(-535600406), 1, ConvertToNumber, IndexRangeSet.All, null);
		// The 1, 2 pair matches EvaluateCellInfo, which handles either one or two arguments.
		functions.Register(StringTable.GetLabel(-535700467), 1, 2, EvaluateCellInfo, IndexRangeSet.All, null);
	}

	public static object EvaluateIsBlank(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsBlank, context);
	}

	public static object EvaluateIsErr(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsErr, context);
	}

	public static object EvaluateIsError(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsError, context);
	}

	public static object EvaluateIsLogical(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsLogical, context);
	}

	public static object EvaluateIsNa(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsNa, context);
	}

	public static object EvaluateIsNonText(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsNonText, context);
	}

	public static object EvaluateIsNumber(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsNumber, context);
	}

	public static object EvaluateIsRef(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsRef, context);
	}

	public static object EvaluateIsText(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsText, context);
	}

	public static object EvaluateIsEven(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsEven, context);
	}

	public static object EvaluateIsOdd(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsOdd, context);
	}

	public static object EvaluateIsFormula(IList<Argument> exps, DataConverterBase context)
	{
		return IsIsXFunction(exps[0], InfoType.IsFormula, context);
	}

	public static object EvaluateNaFunction(IList<Argument> exps, DataConverterBase context)
	{
		throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, null);
	}

	/// <summary>
	/// Booleans and decimals become double. Other numeric types return boxed in their own type, not
	/// converted to double. DateTime goes through the context's DateTimeToDouble. Strings, null and
	/// anything else yield 0.
	/// </summary>
	public static object ConvertToNumber(IList<Argument> exps, DataConverterBase context)
	{
		object obj = exps[0].Evaluate(context);
		switch (Convert.GetTypeCode(obj))
		{
		case TypeCode.Boolean:
			if (!(bool)obj)
			{
				return 0d;
			}
			return 1d;
		case TypeCode.Byte:
			return (byte)obj;
		case TypeCode.SByte:
			return (sbyte)obj;
		case TypeCode.Int16:
			return (short)obj;
		case TypeCode.UInt16:
			return (ushort)obj;
		case TypeCode.Int32:
			return (int)obj;
		case TypeCode.UInt32:
			return (uint)obj;
		case TypeCode.Int64:
			return (long)obj;
		case TypeCode.UInt64:
			return (ulong)obj;
		case TypeCode.Single:
			return (float)obj;
		case TypeCode.Double:
			return (double)obj;
		case TypeCode.Decimal:
			return decimal.ToDouble((decimal)obj);
		case TypeCode.DateTime:
			return context.DateTimeToDouble((DateTime)obj);
		default:
			return 0d;
		}
	}

	public static object EvaluateCellInfo(IList<Argument> exps, DataConverterBase context)
	{
		// The context must be a CellEvaluator; any other DataConverterBase makes this cast throw.
		CellEvaluator evaluator = (CellEvaluator)context;
		// The info-type string is evaluated even when it goes unused in the one-argument case
		// below.
		string text = exps[0].EvaluateString(context);
		// With only one argument, the result is the origin cell's value, whatever info type was
		// asked for.
		if (exps.Count == 1)
		{
			return evaluator.GetOriginCell().Value;
		}
		// A second argument that does not resolve to a cell range is a Value error.
		LazyCellRange range = CellExtensions.AsCellRange(exps[1].EvaluateReference(context));
		if (range == null)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535532524));
		}
		// Every branch below looks only at the top-left cell of the range.
		ExcelCell cell = range.GetSourceRange()[0];
		// Matching uses ==, so the info-type text must equal a label exactly, including case.
		if (text == StringTable.GetLabel(-535372963))
		{
			return CellAddress(cell, evaluator);
		}
		if (text == StringTable.GetLabel(-535732557))
		{
			// Column and row indexes are zero-based, so +1 gives the one-based numbers; column
			// index 0 returns 1.
			return cell.Column.Index + 1;
		}
		if (text == StringTable.GetLabel(-535795088))
		{
			return CellColor(range, evaluator);
		}
		if (text == StringTable.GetLabel(-535532473))
		{
			return range[0, 0];
		}
		// This branch and the next both return the origin cell's value, not the referenced cell's.
		if (text == StringTable.GetLabel(-535532426))
		{
			return evaluator.GetOriginCell().Value;
		}
		if (text == StringTable.GetLabel(-535590226))
		{
			return evaluator.GetOriginCell().Value;
		}
		if (text == StringTable.GetLabel(-535532443))
		{
			return CellParentheses(range);
		}
		if (text == StringTable.GetLabel(-535397923))
		{
			return CellPrefix(range);
		}
		if (text == StringTable.GetLabel(-535532471))
		{
			// Locked cells give 1 and unlocked cells give 0, as integers.
			if (!cell.Style.Locked)
			{
				return 0;
			}
			return 1;
		}
		if (text == StringTable.GetLabel(-535732551))
		{
			return cell.Row.Index + 1;
		}
		if (text == StringTable.GetLabel(-535819296))
		{
			return CellType(cell);
		}
		if (text == StringTable.GetLabel(-535607400))
		{
			return CellWidth(cell);
		}
		// Any info-type text that matches none of the labels is a Value error.
		throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531625));
	}

	private static object CellAddress(ExcelCell referenceCell, CellEvaluator context)
	{
		// Both comparisons are against the formula's origin cell, not the referenced cell.
		bool isContextWorksheetReference = referenceCell.Worksheet == context.GetOriginCell().Worksheet;
		bool isSameWorkbook = referenceCell.Worksheet.Parent == context.GetOriginCell().Worksheet.Parent;
		// The first flag is set only when the referenced cell is on a worksheet other than the
		// origin cell's.
		string text = referenceCell.GetReferenceA1(!isContextWorksheetReference, true, true);
		// A cell in another workbook gets a prefix built from the path ReferenceWriter.FindFileUri
		// finds between the two workbooks, placed between two labels.
		if (!isSameWorkbook)
		{
			string path = ReferenceWriter.FindFileUri(context.GetOriginCell().Worksheet.Parent, referenceCell.Worksheet.Parent);
			text = StringTable.GetLabel(-535625516) + path + StringTable.GetLabel(-535623915) + text;
		}
		return text;
	}

	private static object CellColor(LazyCellRange range, CellEvaluator context)
	{
		ExcelCell cell = range.GetSourceRange()[0];
		// The 1904 date setting comes from the origin cell's workbook, not from the workbook of
		// the referenced cell.
		NumberFormatFactory factory = new NumberFormatFactory(context.GetOriginCell().Worksheet.Parent.Use1904DateSystem, true);
		object value = range[0, 0];
		factory.GetOrCreateFormattedValue(value, cell.Style.CurrentCultureNumberFormat, cell.ValueType == CellValueType.DateTime, out TextAlignment3 alignment, out SpreadsheetColor? color);
		// The result is 1 whenever formatting with the cell's number format produces a color,
		// otherwise 0.
		return color.HasValue ? 1 : 0;
	}

	private static object CellParentheses(LazyCellRange range)
	{
		ExcelCell cell = range.GetSourceRange()[0];
		// Here, unlike CellColor, the 1904 setting comes from the referenced cell's own workbook.
		string text = NumberFormatFactory.CreateFormattedValue(range[0, 0], cell.Style.NumberFormat, cell.Parent.Parent.Use1904DateSystem, cell.ValueType == CellValueType.DateTime);
		if (!text.StartsWith(StringTable.GetLabel(-535621360)) || !text.EndsWith(StringTable.GetLabel(-535621368)))
		{
			return 0;
		}
		return 1;
	}

	private static object CellPrefix(LazyCellRange range)
	{
		ExcelCell cell = range.GetSourceRange()[0];
		// Only string values get a prefix; numbers, booleans and empty cells give an empty string.
		if (!(range[0, 0] is string))
		{
			return string.Empty;
		}
		// Left, justify and distributed alignments share one label, and center and center-across
		// share another. General and any unlisted alignment give an empty string.
		switch (cell.Style.HorizontalAlignment)
		{
		case HorizontalAlignmentStyle.Left:
		case HorizontalAlignmentStyle.Justify:
		case HorizontalAlignmentStyle.Distributed:
			return StringTable.GetLabel(-535606213);
		case HorizontalAlignmentStyle.Center:
		case HorizontalAlignmentStyle.CenterAcross:
			return StringTable.GetLabel(-535360041);
		case HorizontalAlignmentStyle.Right:
			return StringTable.GetLabel(-535720286);
		case HorizontalAlignmentStyle.Fill:
			return StringTable.GetLabel(-535623997);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// This produces three outcomes: one label for empty cells, one for strings, and one for every
	/// other value type.
	/// </summary>
	private static object CellType(ExcelCell cell)
	{
		switch (cell.ValueType)
		{
		case CellValueType.Null:
			return StringTable.GetLabel(-535599654);
		case CellValueType.String:
			return StringTable.GetLabel(-535599854);
		default:
			return StringTable.GetLabel(-535599790);
		}
	}

	private static object CellWidth(ExcelCell cell)
	{
		// Math.Round rounds halves to even by default, so a width of 2.5 characters reports 2.
		int item = (int)Math.Round(cell.Column.GetWidth(LengthUnit.CharacterWidth));
		bool isWidthDefault = cell.Column.IsWidthDefault;
		// The result is a two-element array: the rounded width, then whether the column uses the
		// default width.
		return new ArrayResult(new object[] { item, isWidthDefault });
	}

	private enum InfoType
	{
		IsBlank = 0,
		IsErr = 1,
		IsError = 2,
		IsLogical = 3,
		IsNa = 4,
		IsNonText = 5,
		IsNumber = 6,
		IsRef = 7,
		IsText = 8,
		IsEven = 9,
		IsOdd = 10,
		IsFormula = 11
	}
}
