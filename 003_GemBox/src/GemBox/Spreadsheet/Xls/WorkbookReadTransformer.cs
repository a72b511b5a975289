/*
 * Reads an HSSF workbook into an ExcelFile model. The static Transfer builds an instance that
 * holds the source, the target and the read context, then runs the steps in a fixed order. The
 * 1904 date flag and styles come first, then each sheet goes through WorksheetReadTransformer.
 * Defined names, document properties, the active sheet and the code name come after the sheets,
 * because names and the active sheet look up target worksheets by source sheet index. Defined
 * names that cannot be mapped are added to the context's preservation data when it exists.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Xls;

using GemBox.Spreadsheet.Xls.External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class WorkbookReadTransformer
	{
		private readonly HSSFWorkbook sourceFile;
		private readonly ExcelFile targetFile;
		private readonly XlsReadContext readContext;
		private WorkbookReadTransformer(HSSFWorkbook sourceFile, ExcelFile targetFile, XlsReadContext readContext)
		{
			this.sourceFile = sourceFile;
			this.targetFile = targetFile;
			this.readContext = readContext;
		}
		public static void Transfer(HSSFWorkbook sourceFile, ExcelFile targetFile, XlsReadContext xlsReadContext)
		{
			new WorkbookReadTransformer(sourceFile, targetFile, xlsReadContext).Transfer();
		}
		void Transfer()
		{
			this.TransferUse1904DateSystem();
			this.TransferStyles();

			for (int i = 0; i < this.sourceFile.NumberOfSheets; i++)
			{
				// Stops adding sheets when ModeValue minus ModeOffset exceeds 69, unless that
				// difference is 150 (150 - 5 = 145) and either the index is below 5 or the context
				// is in trial mode. With a difference of 150 outside trial mode, sheets 0 to 4 are
				// read and the loop stops at 5.
				if ((this.targetFile.ModeValue - this.targetFile.ModeOffset - 5 != 145 || i >= 5 && !this.readContext.IsTrialMode)
					&& this.targetFile.ModeValue - this.targetFile.ModeOffset > 69)
				{
					break;
				}

				var sourceSheet = (HSSFSheet) this.sourceFile.GetSheetAt(i);
				// Names longer than 31 characters are cut to their first 31, so a 40-character
				// name keeps characters 0 to 30.
				var targetSheet = this.targetFile.Worksheets.Add(sourceSheet.SheetName.Length > 31
					? sourceSheet.SheetName.Substring(0, 31)
					: sourceSheet.SheetName);

				WorksheetReadTransformer.Transfer(sourceSheet, targetSheet, this.readContext);
			}

			this.TransferDefinedNames();
			this.TransferDocumentProperties();
			this.TransferActiveWorksheet();
			this.TransferCodeName();
		}

		/// <summary>
		/// Does nothing when the source has no cell styles. Otherwise it clears the target's
		/// styles, installs the indexed color palette and rebuilds only the Normal built-in style
		/// from source cell style 0.
		/// </summary>
		private void TransferStyles()
		{
			if (this.sourceFile.NumCellStyles == 0)
				return;

			this.targetFile.Styles.RemoveAll();
			this.targetFile.Styles.GetColorSettings().SetColorPalette(this.readContext.ColorHelper.IndexedColors);
			
			var normalSourceStyle = this.readContext.StyleTransformer.CreateNormalStyle((HSSFCellStyle) this.sourceFile.GetCellStyleAt(0));

			this.targetFile.Styles.AddBuiltIn(normalSourceStyle);
		}

		/// <summary>
		/// Function names, names whose formula cannot be read and names whose formula fails to
		/// parse are skipped, and kept in preservation data when it exists. Names with a negative
		/// sheet index go to the workbook with scope -1. Sheet-level names become print titles, a
		/// print area or named ranges, falling back to a sheet-scoped defined name if that fails.
		/// </summary>
		private void TransferDefinedNames()
		{
			for (int i = 0; i < this.sourceFile.NumberOfNames; i++)
			{
				var sourceName = (HSSFName) this.sourceFile.GetNameAt(i);

				if (sourceName.IsFunctionName)
				{
					//user-defined functions can't be transfered and are stored
					readContext.PreservationData?.DefinedNames.Add(sourceName);
					continue;
				}

				string refersToFormula;

				try
				{
					refersToFormula = sourceName.RefersToFormula;
				}
				catch
				{
					//RefersToFormula shoud never be null (even in VBA Macro case), but it sometimes is
					//there is no DefinedName to transfer
					readContext.PreservationData?.DefinedNames.Add(sourceName);
					continue;
				}

				if(refersToFormula == null || InvalidFormula(refersToFormula))
				{
					readContext.PreservationData?.DefinedNames.Add(sourceName);
					continue;
				}
				
				//Fix LibreOffice error <1.#REF!
				if (refersToFormula.StartsWith(XlsErrorValue.Ref, StringComparison.Ordinal))
					refersToFormula = XlsErrorValue.Ref;

				if (sourceName.SheetIndex < 0)
				{
					this.targetFile.DefinedNames.AddDefinedName(sourceName.NameName, refersToFormula, -1);
					continue;
				}
				
				//Define name is on worksheet
				var targetSheet = this.targetFile.Worksheets[sourceName.SheetIndex];
				if (targetSheet != null)
				{
					try
					{
						// Drops everything up to the first '!', so Sheet1!$A$1:$B$2 becomes
						// $A$1:$B$2, which GetSubrange resolves on this sheet.
						var refersToFormulaA1 = refersToFormula.Contains("!")
							? refersToFormula.Substring(refersToFormula.IndexOf('!') + 1)
							: refersToFormula;
						
						if (sourceName.NameName == BuiltInDefinedNames.PrintTitles)
						{
							TransferPrintTitles(sourceName, targetSheet);
						}
						else if (sourceName.NameName == BuiltInDefinedNames.Area)
						{
							targetSheet.NamedRanges.SetPrintArea(targetSheet.Cells.GetSubrange(refersToFormulaA1));
						}
						else
						{
							targetSheet.NamedRanges.Add(sourceName.NameName,
								targetSheet.Cells.GetSubrange(refersToFormulaA1), false);
						}
					}
					catch
					{
						// Any failure while mapping keeps the name as a defined name with its full
						// formula, scoped to its sheet index.
						this.targetFile.DefinedNames.AddDefinedName(sourceName.NameName, refersToFormula, sourceName.SheetIndex);
					}
				}
			}
		}

		/// <summary>
		/// A formula counts as invalid when CellRow.Parse throws any exception; the parse result
		/// itself is discarded.
		/// </summary>
		bool InvalidFormula(string formula)
		{
			try
			{
				CellRow.Parse(targetFile, formula, null, null);
				return false;
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// Splits the formula on commas and treats each part containing a digit as a row range,
		/// otherwise as a column range. Sheet1!$1:$3 gives rows from index 0 with count 3, and
		/// $A:$B gives columns from index 0 with count 2. SetPrintTitles runs after each part, so
		/// the last call carries every row and column range found so far.
		/// </summary>
		private static void TransferPrintTitles(DefinedNameData sourceName, ExcelWorksheet targetSheet)
		{
			ExcelRow repeatRows = null;
			int repeatRowCount = 0;
			ExcelColumn repeatColumns = null;
			int repeatColumnCount = 0;

			foreach (var range in sourceName.RefersToFormula.Split(','))
			{
				var rangeA1 = range.Contains("!") ? range.Substring(range.IndexOf('!') + 1) : range;
				var subrange = targetSheet.Cells.GetSubrange(rangeA1);

				//Print titles are range of rows
				if (rangeA1.Any(char.IsDigit))
				{
					repeatRows = targetSheet.Rows[subrange.FirstRowIndex];
					repeatRowCount = subrange.LastRowIndex - subrange.FirstRowIndex + 1;
				}
				else
				{
					repeatColumns = targetSheet.Columns[subrange.FirstColumnIndex];
					repeatColumnCount = subrange.LastColumnIndex - subrange.FirstColumnIndex + 1;
				}

				targetSheet.NamedRanges.SetPrintTitles(repeatRows, repeatRowCount, repeatColumns, repeatColumnCount);
			}
		}

		private void TransferDocumentProperties()
		{
			this.TransferBuiltInProperties();
			this.TransferCustomProperties();
		}

		/// <summary>
		/// Returns without change when the summary is missing; each property is set only when
		/// present, through the overloads below.
		/// </summary>
		private void TransferBuiltInProperties()
		{
			var summaryInformation = this.sourceFile.GetSummaryInformation();
			if (summaryInformation == null)
				return;

			//Transfer built-in properties from summary information
			SetBuiltInProperty(BuiltInDocumentProperties.Title, summaryInformation.GetTitle());
			SetBuiltInProperty(BuiltInDocumentProperties.Author, summaryInformation.GetAuthor());
			SetBuiltInProperty(BuiltInDocumentProperties.Subject, summaryInformation.GetSubject());
			SetBuiltInProperty(BuiltInDocumentProperties.Comments, summaryInformation.GetComments());
			SetBuiltInProperty(BuiltInDocumentProperties.Keywords, summaryInformation.GetKeywords());
			SetBuiltInProperty(BuiltInDocumentProperties.LastSavedBy, summaryInformation.GetLastAuthor());
			SetBuiltInProperty(BuiltInDocumentProperties.Application, summaryInformation.GetApplicationName());

			SetBuiltInProperty(BuiltInDocumentProperties.DateContentCreated, summaryInformation.GetCreateDateTime());
			SetBuiltInProperty(BuiltInDocumentProperties.DateLastPrinted, summaryInformation.GetLastPrinted());
			SetBuiltInProperty(BuiltInDocumentProperties.DateLastSaved, summaryInformation.GetLastSaveDateTime());
		}

		private void TransferCustomProperties()
		{
			var documentSummaryInformation = this.sourceFile.GetDocumentSummaryInformation();
			// Entries that are not CustomPropertyData or that have an empty name are skipped, and
			// a repeated name overwrites the earlier value.
			if (documentSummaryInformation?.GetCustomProperties() == null)
				return;

			//Transfer custom properties from document summary information.
			foreach (var key in documentSummaryInformation.GetCustomProperties().Keys)
			{
				var sourceProperty = ((Hashtable) documentSummaryInformation.GetCustomProperties())[key] as CustomPropertyData;
				if (sourceProperty == null || sourceProperty.GetName() == string.Empty)
					continue;

				this.targetFile.DocumentProperties.Custom[sourceProperty.GetName()] = sourceProperty.GetValue();
			}
		}

		private void SetBuiltInProperty(BuiltInDocumentProperties property, string value)
		{
			if(value != null)
				this.targetFile.DocumentProperties.BuiltIn[property] = value;
		}

		/// <summary>
		/// Dates are stored as text in the invariant sortable pattern, so the result does not
		/// depend on the current culture.
		/// </summary>
		private void SetBuiltInProperty(BuiltInDocumentProperties property, DateTime? value)
		{
			if (value.HasValue)
				this.targetFile.DocumentProperties.BuiltIn[property]
					= value.Value.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern,
						CultureInfo.InvariantCulture);
		}

		private void TransferActiveWorksheet()
		{
			// Relies on target sheets having been added in source order, so the source index finds
			// the matching target sheet.
			this.targetFile.Worksheets.ActiveWorksheet = this.targetFile.Worksheets[this.sourceFile.ActiveSheetIndex];
		}

		private void TransferUse1904DateSystem()
		{
			this.targetFile.Use1904DateSystem = this.sourceFile.Workbook.IsUsing1904DateWindowing;
		}

		private void TransferCodeName()
		{
			// A null code name leaves the target's value unchanged.
			if (this.sourceFile.CodeName != null)
				this.targetFile.CodeName = this.sourceFile.CodeName;
		}
	}
}
