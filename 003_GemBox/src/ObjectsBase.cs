/*
 * Writes the active worksheet as fixed-width text, one line per row from the start row. Each
 * column's value is converted by the column's SaveConverter or by FormatValue, then padded to the
 * column width according to its alignment. Without a license, more than 150 rows after the start
 * row raises the free-limit event, whose answer either stops output after 150 rows, continues in
 * trial mode, or throws. StyleOverride holds hidden, indent and shrink-to-fit settings plus a base
 * style, which the copy constructor imports into the target workbook and which is exposed as its
 * filter state.
 */
using GemBox.Spreadsheet;
using System;
using System.IO;

internal sealed class FixedWidthWriter
{
	private readonly ExcelFile excelFile;
	private readonly FixedWidthSaveOptions options;

	public FixedWidthWriter(ExcelFile excelFile, FixedWidthSaveOptions options)
	{
		this.excelFile = excelFile ?? throw new ArgumentNullException(StringTable.GetLabel(-535505547));
		this.options = options ?? throw new ArgumentNullException(StringTable.GetLabel(-535505568));
	}

	public void WriteTo(TextWriter writer)
	{
		ArgumentGuard.ThrowIfNull(writer, StringTable.GetLabel(-535516111));

		ExcelWorksheet worksheet = excelFile.Worksheets.ActiveWorksheet;
		if (worksheet == null)
			throw new SpreadsheetException(StringTable.GetLabel(-535516114));

		// The free-limit event is raised at most once, and only when an unlicensed sheet has more
		// than 150 rows to write.
		bool continueAsTrial = !SpreadsheetInfo.IsLicensed && worksheet.Rows.Count - options.StartRow > 150 && ShouldContinueAsTrial();
		// In trial mode the first replacement falls on the 1st to 19th non-empty cell past the
		// 150th row, and later ones fall on every 20th such cell.
		int trialCountdown = continueAsTrial ? new Random().Next(0, 20) : int.MaxValue;

		for (int rowIndex = options.StartRow; rowIndex < worksheet.Rows.Count; rowIndex++) {
			// Without trial mode, rows past the 150th after the start row are left out.
			if (!SpreadsheetInfo.IsLicensed && !continueAsTrial && rowIndex - options.StartRow > 149)
				break;

			ExcelRow row = worksheet.Rows[rowIndex];
			for (int columnIndex = 0; columnIndex < options.Columns.Count; columnIndex++) {
				FixedWidthColumn column = options.Columns[columnIndex];
				string text = string.Empty;
				HorizontalAlignmentStyle alignment = HorizontalAlignmentStyle.Left;

				// Columns beyond the row's allocated cells are written as blank, left-aligned
				// fields.
				if (row.AllocatedCells.Count > columnIndex) {
					ExcelCell cell = row.Cells[columnIndex];
					object value = cell.Value;
					alignment = GetAlignment(cell.Style.HorizontalAlignment, value);

					// Past the 150th row in trial mode, some non-empty cells are written as a
					// fixed label instead of their value.
					if (!SpreadsheetInfo.IsLicensed && continueAsTrial && rowIndex - options.StartRow > 149 && value != null && --trialCountdown <= 0) {
						text = StringTable.GetLabel(-535517102);
						trialCountdown = 20;
					}
					else
						text = column.SaveConverter != null ? column.SaveConverter(value) : FormatValue(value);
				}

				writer.Write(Pad(column, text, alignment, columnIndex));
			}
			writer.WriteLine();
		}

		writer.Flush();
	}

	private bool ShouldContinueAsTrial()
	{
		FreeLimitReachedAction action = SpreadsheetInfo.RaiseFreeLimitReached(excelFile);
		if (action == FreeLimitReachedAction.Stop)
			return false;
		if (action == FreeLimitReachedAction.ContinueAsTrial)
			return true;

		SpreadsheetInfo.ThrowFreeLimitReachedException();
		return false;
	}

	private static HorizontalAlignmentStyle GetAlignment(HorizontalAlignmentStyle alignment, object value)
	{
		switch (alignment) {
			case HorizontalAlignmentStyle.General:
				// General alignment right-aligns only double and int values; every other style,
				// including Left, yields Left.
				if (value is double || value is int)
					return HorizontalAlignmentStyle.Right;
				break;
			case HorizontalAlignmentStyle.Center:
				return HorizontalAlignmentStyle.Center;
			case HorizontalAlignmentStyle.Right:
				return HorizontalAlignmentStyle.Right;
		}
		return HorizontalAlignmentStyle.Left;
	}

	private string FormatValue(object value)
	{
		if (value == null)
			return string.Empty;

		if (value is double)
			return ((double)value).ToString(StringTable.GetLabel(-535603741), options.FormatProvider);

		var formattable = value as IFormattable;
		return formattable != null ? formattable.ToString(null, options.FormatProvider) : value.ToString();
	}

	private static string Pad(FixedWidthColumn column, string text, HorizontalAlignmentStyle alignment, int columnIndex)
	{
		// Text wider than its column is an error rather than being truncated.
		if (text.Length > column.Width)
			throw new InvalidOperationException(StringTable.GetLabel(-535505765) + columnIndex.ToString() + StringTable.GetLabel(-535607933));

		if (text.Length < column.Width) {
			switch (alignment) {
				case HorizontalAlignmentStyle.Center:
					// Centering puts any odd extra space on the left: "abc" in width 10 is padded
					// right to 6 characters, then left to 10, giving four spaces before and three
					// after.
					text = text.PadRight(text.Length + (column.Width - text.Length) / 2, ' ').PadLeft(column.Width, ' ');
					break;
				case HorizontalAlignmentStyle.Right:
					text = text.PadLeft(column.Width, ' ');
					break;
				default:
					text = text.PadRight(column.Width, ' ');
					break;
			}
		}

		return text;
	}
}

internal abstract class StyleOverride : IFilterState<StyleOverrides>
{
	private bool hidden;
	private int indentLevel;
	private bool shrinkToFit;
	private StyleOverrides baseStyle;

	internal StyleOverride()
	{
	}

	internal StyleOverride(ExcelWorksheet worksheet, StyleOverride other)
	{
		hidden = other.hidden;
		indentLevel = other.indentLevel;
		shrinkToFit = other.shrinkToFit;
		// The other's base style is imported into this worksheet's workbook styles before being
		// stored.
		SetBaseStyle(worksheet.Parent.Styles.Import(other.GetBaseStyle(), true));
	}

	internal StyleOverrides GetBaseStyle()
	{
		return baseStyle;
	}

	internal void SetBaseStyle(StyleOverrides value)
	{
		baseStyle = value;
	}

	public bool GetHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public int GetIndentLevel()
	{
		return indentLevel;
	}

	public void SetIndentLevel(int value)
	{
		indentLevel = value;
	}

	public bool GetShrinkToFit()
	{
		return shrinkToFit;
	}

	public void SetShrinkToFit(bool value)
	{
		shrinkToFit = value;
	}

	public void ClearBaseStyle()
	{
		SetBaseStyle(null);
	}

	StyleOverrides IFilterState<StyleOverrides>.GetState()
	{
		return GetBaseStyle();
	}

	void IFilterState<StyleOverrides>.SetState(StyleOverrides value)
	{
		SetBaseStyle(value);
	}

	bool IFilterState<StyleOverrides>.HasState()
	{
		throw new InvalidOperationException();
	}
}
