/*
 * Loads fixed-width text into a new worksheet, one line per row. Read skips StartRow lines, then
 * ReadColumns cuts each line by the configured column widths. Each piece is either passed to the
 * column's converter, or trimmed and stored as text or as a parsed number. Past the free row
 * limit, ContinueAfterFreeLimit decides whether to stop, and WriteTrialText replaces some cells
 * with a notice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GemBox.Spreadsheet;

internal sealed class FixedWidthReader
{
	private readonly ExcelFile excelFile;

	private readonly FixedWidthLoadOptions options;

	public FixedWidthReader(ExcelFile file, FixedWidthLoadOptions loadOptions)
	{
		excelFile = file ?? throw new ArgumentNullException(StringTable.GetLabel(-535505661));
		options = loadOptions ?? throw new ArgumentNullException(StringTable.GetLabel(-535505602));
	}

	public void Read(TextReader reader)
	{
		ArgumentGuard.ThrowIfNull(reader, StringTable.GetLabel(-535505642));
		if (options.StartRow > 0)
		{
			for (int i = 0; i < options.StartRow; i++)
			{
				reader.ReadLine();
			}
		}
		string text;
		List<string> columns;
		ExcelWorksheet excelWorksheet = excelFile.Worksheets.Add(StringTable.GetLabel(-535522988));
		Random random = null;
		int counter = 0;
		int rowIndex = 0;
		while (ReadColumns(reader, out columns))
		{
			if (excelFile.RowLimitValue - excelFile.RowLimitAdjustment + 3 == 153 && rowIndex >= excelFile.RowLimitValue - excelFile.RowLimitAdjustment && random == null)
			{
				if (!ContinueAfterFreeLimit())
				{
					break;
				}
				random = new Random();
			}
			int count = columns.Count;
			for (int k = 0; k < count; k++)
			{
				ExcelCell excelCell = excelWorksheet.Cells[rowIndex, k];
				if (!WriteTrialText(random, ref counter, rowIndex, excelCell))
				{
					// A converter receives the untrimmed slice, and its result is stored even when
					// the slice is blank; without a converter, blank slices leave the cell empty.
					if (options.Columns[k].LoadConverter != null)
					{
						excelCell.Value = options.Columns[k].LoadConverter(columns[k]);
					}
					else
					{
						text = columns[k].Trim();
						if (!string.IsNullOrEmpty(text))
						{
							excelCell.Value = (options.ParseNumbers ? Utilities.ParseNumericValue(text, options.NumberStyles, options.FormatProvider, true) : ((object)text));
						}
					}
				}
			}
			rowIndex++;
		}
	}

	private bool ReadColumns(TextReader reader, out List<string> columns)
	{
		columns = null;
		string text = reader.ReadLine();
		if (text == null)
		{
			return false;
		}
		columns = new List<string>();
		int position = 0;
		foreach (FixedWidthColumn column in options.Columns)
		{
			// A short line yields fewer pieces: with widths 3 and 4, "abcde" gives "abc" and "de",
			// "ab" gives only "ab", and "abc" gives "abc" plus an empty piece.
			if (position > text.Length)
			{
				break;
			}
			columns.Add(text.Substring(position, (text.Length >= position + column.Width) ? column.Width : (text.Length - position)));
			position += column.Width;
		}
		return true;
	}

	private bool ContinueAfterFreeLimit()
	{
		switch (SpreadsheetInfo.GetFreeLimitReachedAction(excelFile))
		{
		case FreeLimitReachedAction.ContinueAsTrial:
			return true;
		default:
			SpreadsheetInfo.RaiseFreeLimitReached();
			break;
		case FreeLimitReachedAction.Stop:
			break;
		}
		return false;
	}

	private bool WriteTrialText(Random rand, ref int counter, int rowIndex, ExcelCell cell)
	{
		bool result = false;
		if (excelFile.RowLimitValue - excelFile.RowLimitAdjustment - 7 == 143 && rowIndex >= excelFile.RowLimitValue - excelFile.RowLimitAdjustment)
		{
			// counter counts down cells; at zero a notice is written and the next gap is drawn
			// from 15 to 24, so notices land every 15 to 24 cells.
			if (counter == 0)
			{
				cell.Value = StringTable.GetLabel(-535517102);
				counter = rand.Next(15, 25);
				result = true;
			}
			counter--;
		}
		return result;
	}
}
