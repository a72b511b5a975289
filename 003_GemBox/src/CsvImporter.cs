/*
 * Loads delimited text into a worksheet added to the workbook. Load checks its arguments and
 * builds an importer that holds the workbook, the reader and the options. Populate then either
 * gives a ChunkedCsvReader to the rows for read-streaming mode, or reads everything at once
 * through ReadRows. ReadRows takes one record at a time from TryReadValues and passes it through
 * ApplyFreeLimit. It then stores each non-empty field as a formula, a number, a date or plain
 * text.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class CsvImporter
{
	private readonly ExcelFile excelFile;
	private readonly TextReader textReader;
	private CsvLoadOptions options;

	private CsvImporter(ExcelFile excelFile, TextReader textReader, CsvLoadOptions options)
	{
		this.excelFile = excelFile;
		this.textReader = textReader;
		this.SetOptions(options);
	}

	internal CsvLoadOptions GetOptions() => this.options;

	internal void SetOptions(CsvLoadOptions value) => this.options = value;

	public static void Load(ExcelFile excelFile, TextReader textReader, CsvLoadOptions options)
	{
		if (excelFile == null)
			throw new ArgumentNullException(nameof(excelFile));
		if (textReader == null)
			throw new ArgumentNullException(nameof(textReader));
		ArgumentGuard.ThrowIfNull(options, nameof(options));

		var loadContext = new CsvImporter(excelFile, textReader, options);
		loadContext.Populate();
	}

	public void Populate()
	{
		var worksheet = this.excelFile.Worksheets.Add("CSV");

		// In read-streaming mode no rows are read here. The reader is stored on the rows
		// collection and is given this importer so it can call ReadRows later.
		if (this.GetOptions().StreamingMode == LoadStreamingMode.Read)
			worksheet.Rows.derk = new ChunkedCsvReader(this.excelFile, this.textReader, this, worksheet);
		else
			this.ReadRows(this.excelFile, this.textReader, 0);
	}

	/// <summary>
	/// rowIndex is the worksheet row that gets the first record read, so a caller can resume
	/// partway through the text.
	/// </summary>
	internal void ReadRows(ExcelFile excelFile, TextReader textReader, int rowIndex)
	{
		// The target is always the first worksheet of the workbook passed in.
		var worksheet = excelFile.Worksheets[0];

		List<String> currentValues;
		// random and freeLimitValueCounter live for the whole call, so ApplyFreeLimit keeps its
		// spacing from one record to the next.
		Random random = null;
		Int32 freeLimitValueCounter = 0;
		int r = rowIndex;
		// TryReadValues returns false at end of input, and any values it hands back with false are
		// not stored.
		while (this.TryReadValues(textReader, out currentValues))
		{
			if (!ApplyFreeLimit(excelFile, r, currentValues, ref freeLimitValueCounter, ref random))
				break;

			for (int c = 0; c < currentValues.Count; c++)
			{
				var currentValue = currentValues[c];
				// Empty fields leave the cell untouched, so a,,b fills columns 0 and 2 only.
				if (currentValue.Length == 0)
					continue;

				if (this.GetOptions().HasFormulas && currentValue[0] == '=')
				{
					worksheet.Cells[r, c].Formula = currentValue;
				}
				else
				{
					Object value = null;
					// Numbers are tried before dates, so text that parses as both becomes a
					// number. Text that matches neither stays a string.
					if (this.GetOptions().ParseNumbers)
						value = Utilities.ParseNumericValue(currentValue, this.GetOptions().NumberStyles, this.GetOptions().ParseFormatProvider, false);

					if (value == null && this.GetOptions().ParseDates)
						value = Utilities.ParseDateValue(currentValue, this.GetOptions().DateTimeStyles, this.GetOptions().ParseFormatProvider, this.GetOptions().DateTimeFormats, false);

					if (value == null)
						value = currentValue;

					worksheet.Cells[r, c].Value = value;
				}
			}

			r++;
		}
	}

	/// <summary>
	/// In quoted mode each character is looked at in turn. A quote opens a quoted value only right
	/// after a separator, or at record start, since previousChar starts as the separator. A doubled
	/// quote inside gives one quote, and a separator outside quotes ends a value. Whitespace does
	/// not update previousChar, so a quote after a separator and spaces still opens a value, and
	/// the spaces are kept.
	/// </summary>
	private Boolean TryReadValues(TextReader textReader, out List<String> currentValues)
	{
		var valuesList = new List<String>();
		var hasMoreLines = true;

		if (this.GetOptions().HasQuotedValues)
		{
			StringBuilder currentValue = new StringBuilder();
			Boolean isNewValue = true;
			Char previousChar = this.GetOptions().Separator;

			String lineSoFar = null;
			do
			{
				var line = textReader.ReadLine();
				if (line == null)
				{
					// End of input: what has been gathered is still added as the last value, but
					// false is returned and the caller drops it.
					hasMoreLines = false;
					break;
				}

				// Handle large quoted values which can contain newline characters.
				line = lineSoFar + line;

				for (int i = 0; i < line.Length; i++)
				{
					char currentChar = line[i];

					if (isNewValue)
					{
						if (currentChar == this.GetOptions().Separator)
						{
							valuesList.Add(currentValue.ToString());
							currentValue = new StringBuilder();
							previousChar = currentChar;
						}
						else if (currentChar == '"' && previousChar == this.GetOptions().Separator)
						{
							isNewValue = false;
							previousChar = currentChar;
						}
						else
						{
							currentValue.Append(currentChar);

							if (!Char.IsWhiteSpace(currentChar))
								previousChar = currentChar;
						}
					}
					else
					{
						if (currentChar == '"')
						{
							// Handle intentional quoting.
							if (i + 1 < line.Length && line[i + 1] == '"')
							{
								currentValue.Append('"');
								i++;
							}
							else
							{
								isNewValue = true;
							}
						}
						else
						{
							currentValue.Append(currentChar);
						}
					}
				}

				// From the second physical line on, a newline is put back in front, because
				// ReadLine strips it. Lines keep being joined only while a quoted value is open
				// and AllowNewLineInQuotes is set.
				lineSoFar = "\n";
			}
			while (this.GetOptions().AllowNewLineInQuotes && !isNewValue);

			// The value being built when the record ends is always added, so a line with n
			// separators gives n + 1 values.
			valuesList.Add(currentValue.ToString());
		}
		else
		{
			var line = textReader.ReadLine();
			if (line == null)
				hasMoreLines = false;
			else
				valuesList.AddRange(line.Split(this.GetOptions().Separator));
		}

		currentValues = valuesList;
		return hasMoreLines;
	}

	/// <summary>
	/// This acts only when the check on criu and criv holds and rowIndex has reached criu - criv.
	/// The first time, ShouldContinueAsTrial decides. Stopping returns false, which ends ReadRows.
	/// Continuing replaces one value with a label string and then again after every n values, where
	/// n is drawn between 15 and 24 each time. This runs across records.
	/// </summary>
	private static Boolean ApplyFreeLimit(ExcelFile excelFile, Int32 rowIndex, List<String> currentValues, ref Int32 freeLimitValueCounter, ref Random random)
	{
		if (excelFile.criu - excelFile.criv + 3 == 153 && rowIndex >= excelFile.criu - excelFile.criv)
		{
			if (random == null)
			{
				if (ShouldContinueAsTrial(excelFile))
					random = new Random();
				else
					return false;
			}

			for (int i = 0; i < currentValues.Count; i++)
			{
				if (freeLimitValueCounter == 0)
				{
					currentValues[i] = StringTable.GetLabel(-535517102);
					freeLimitValueCounter = random.Next(15, 25);
				}

				freeLimitValueCounter--;
			}
		}

		return true;
	}

	/// <summary>
	/// Any action other than Stop or ContinueAsTrial calls ctph and then stops the read.
	/// </summary>
	private static Boolean ShouldContinueAsTrial(ExcelFile excelFile)
	{
		switch (SpreadsheetInfo.ctpg(excelFile))
		{
			case FreeLimitReachedAction.Stop:
				return false;
			case FreeLimitReachedAction.ContinueAsTrial:
				return true;
			default:
				SpreadsheetInfo.ctph();
				return false;
		}
	}
}
