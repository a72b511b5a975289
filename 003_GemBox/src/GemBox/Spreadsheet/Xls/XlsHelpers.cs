/*
 * Static helpers for converting between the workbook model and the HSSF (.xls) object model. They
 * trim names to 31 characters and add or strip the leading '=' on formulas. They turn cell text
 * into numbers when it parses, clamp cell references to the .xls row and column limits, and sum
 * column widths and row heights in twips. The helpers keep no state and can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using External.NPOI.HSSF.UserModel;
using External.NPOI.SS.UserModel;
using External.NPOI.HSSF.Util;
using External.NPOI.SS.Util;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsHelpers
	{
		public const string DefaultDateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss";

		public const int MaxCodeNameLength = 31;

		/// <summary>
		/// Null and names of at most 31 characters come back unchanged; a 40-character name keeps
		/// only its first 31.
		/// </summary>
		public static string TruncateCodeName(string codeName)
		{
			if (codeName == null || codeName.Length <= MaxCodeNameLength)
				return codeName;

			return codeName.Remove(MaxCodeNameLength);
		}

		/// <summary>
		/// Strips a single leading '=', so "=SUM(A1)" reaches HSSF as "SUM(A1)"; text without '='
		/// passes through unchanged.
		/// </summary>
		public static string TransformToPoiFormula(string sourceFormula)
		{
			if (sourceFormula == null)
				return null;

			if (!StringHelper.StartsWith(sourceFormula, '='))
				return sourceFormula;

			return sourceFormula.Substring(1);
		}

		/// <summary>
		/// The reverse of TransformToPoiFormula: text lacking a leading '=' gets a prefix from the
		/// string table, and text that already starts with '=' is returned as it is.
		/// </summary>
		public static string TransformFromPoiFormula(string sourceFormula)
		{
			if (sourceFormula == null)
				return null;

			if (!StringHelper.StartsWith(sourceFormula, '='))
				return StringTable.GetLabel(-535704661) + sourceFormula;

			return sourceFormula;
		}

		public static object TransformStringToObject(string str)
		{
			if (str == null)
				return null;

			double number;
			// Parses with the invariant culture and allows thousands separators, so "1,234.5"
			// becomes the double 1234.5; anything that does not parse is returned as the original
			// string.
			if (double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
				return number;

			return str;
		}

		public static object TransformFormulaToObject(string formula)
		{
			if (formula == null)
				return null;

			double number;
			// Unlike TransformStringToObject, this parse uses the current culture and the default
			// number styles.
			if (double.TryParse(formula, out number))
				return number;

			return XlsHelpers.TransformFromPoiFormula(formula);
		}

		public static string CutCellReferenceBasedOnXlsLimitations(string reference)
		{
			int row, column;
			CellRange.PositionToRowColumn(reference, out row, out column);

			// A row or column index at or past the .xls limit is clamped to the last allowed one,
			// so a reference beyond the grid maps to the edge cell.
			if (row >= XlsSaveOptions.GetFormatLimits().MaxRows)
				row = XlsSaveOptions.GetFormatLimits().MaxRows - 1;
			if (column >= XlsSaveOptions.GetFormatLimits().MaxColumns)
				column = XlsSaveOptions.GetFormatLimits().MaxColumns - 1;

			return CellRange.RowColumnToPosition(row, column);
		}

		public static int CountColumnsWidth(ExcelWorksheet sheet, int toIndex)
		{
			double widthSum = 0;

			// Sums the widths of columns 0 to toIndex-1, which is the twip offset of column
			// toIndex's left edge; the fraction is truncated once, at the end.
			for (int i = 0; i < toIndex; i++)
				widthSum += sheet.Columns[i].GetWidth(LengthUnit.Twip);

			return (int)widthSum;
		}

		public static RangeAddress ToCellRangeAddress(CellRange cellRange)
		{
			return new RangeAddress(cellRange.FirstRowIndex, cellRange.LastRowIndex,
				cellRange.FirstColumnIndex, cellRange.LastColumnIndex);
		}

		public static int CountRowsHeight(ExcelWorksheet sheet, int toIndex)
		{
			double heightSum = 0;

			for (int i = 0; i < toIndex; i++)
				heightSum += sheet.Rows[i].GetHeight(LengthUnit.Twip);

			return (int)heightSum;
		}

		public static bool TryCastToInt(double value, out int result)
		{
			try
			{
				result = (int)value;
				// Returns true only when truncation lost nothing: 3.0 gives 3 and true, while 3.5
				// gives 3 and false.
				return value - result == 0;
			}
			catch
			{
				result = 0;
				return false;
			}
		}
	}
}
