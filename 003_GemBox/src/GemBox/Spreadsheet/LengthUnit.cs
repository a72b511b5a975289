/*
 * Gives length units fixed integer values, with Emu at 0 as the default; two obsolete
 * character-width members stay in place but are hidden from editor completion.
 */
using System;
using System.ComponentModel;

namespace GemBox.Spreadsheet
{
	public enum LengthUnit
	{
		Emu = 0,
		Twip = 1,
		Point = 2,
		Pixel = 3,
		Millimeter = 4,
		/// <summary>
		/// No member takes 5, so Centimeter comes after Millimeter at 6.
		/// </summary>
		Centimeter = 6,
		Inch = 7,
		DevicePixel = 8,
		/// <summary>
		/// Marked obsolete and hidden; its message points callers to the column width methods that
		/// take a LengthUnit.
		/// </summary>
		[Obsolete("Use 'GemBox.Spreadsheet.ExcelColumn.GetWidth(GemBox.Spreadsheet.LengthUnit)', 'GemBox.Spreadsheet.ExcelColumn.SetWidth(System.Double, GemBox.Spreadsheet.LengthUnit)', 'GemBox.Spreadsheet.ExcelWorksheet.GetDefaultColumnWidth(GemBox.Spreadsheet.LengthUnit)', and 'GemBox.Spreadsheet.ExcelWorksheet.SetDefaultColumnWidth(System.Double, GemBox.Spreadsheet.LengthUnit)' methods instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		ZeroCharacterWidth256thPart = 9,
		/// <summary>
		/// Obsolete and hidden like the member before it; its replacement is CharacterWidth, at 11.
		/// </summary>
		[Obsolete("Use 'GemBox.Spreadsheet.ExcelColumn.GetWidth(GemBox.Spreadsheet.LengthUnit)', 'GemBox.Spreadsheet.ExcelColumn.SetWidth(System.Double, GemBox.Spreadsheet.LengthUnit)', 'GemBox.Spreadsheet.ExcelWorksheet.GetDefaultColumnWidth(GemBox.Spreadsheet.LengthUnit)', and 'GemBox.Spreadsheet.ExcelWorksheet.SetDefaultColumnWidth(System.Double, GemBox.Spreadsheet.LengthUnit)' methods with GemBox.Spreadsheet.LengthUnit.CharacterWidth instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		ZeroCharacterWidth = 10,
		CharacterWidth = 11,
	}
}
