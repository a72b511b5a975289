using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.Internal;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Drawings;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Styles;
using GemBox.Spreadsheet.Printing;
using GemBox.Spreadsheet.Styles;
using WorkbookPartType = GemBox.Spreadsheet.Xlsb.SpreadsheetBinaryPartTypes;


namespace GemBox.Spreadsheet.Xlsb
{
	#region XlsbReadDirector

	internal sealed class XlsbReadDirector : OpenPackagingReadDirector
	{
		#region Constructors

		public XlsbReadDirector(PackageBuilderBase builder, ExcelFile excelFile, bool preserveTemplate)
			: base(builder, excelFile, preserveTemplate, LoadStreamingMode.None)
		{
		}

		#endregion

		#region PackagingReadDirector Overrides

		public override void Construct()
		{
			#region PackagePath Relationships

			// NOTE: First read raw data (workbook, worksheets, styles, shared strings, ...) and 
			// after that read entities (embedded images, custom properties, charts, conditional formattings, ...).
			ReadPreservedPackageRelationships();


			#endregion

			#region PartPath: "/xl/workbook.bin", "/xl/worksheets/sheet*.bin", "/xl/styles.bin", "/xl/sharedStrings.bin"

			// Theme part must be read before styles part since styles part can be empty.
			Theme theme = ReadTheme();
			// Styles need the theme colours and fonts, so the theme is read first.
			ReadStyles(theme);
			// Shared strings are loaded before worksheets so that cells can refer to string table
			// entries.
			ReadSharedStrings();
			// Worksheets come after styles and strings because cell records refer to both.
			ReadWorksheets();

			#endregion

			#region PartPath: "/docProps/core.xml", "/docProps/thumbnail|picture$|thumb|image.", "/docProps/app.xml", "/docProps/custom.xml"

			ReadDocumentProperties();

			#endregion

			#region Preservation

			// Preserve workbook data.
			PreserveWorkbookData();

			// Preserve unsupported parts (charts, connection information, ...).
			// NOTE: This need to be done after "PreserveWorkbookData()" method because validation 
			// is done in idle mode and worksheet matching must exclude (remove all worksheets 
			// that are preserved as unsupported) for pic and unk attributes to be added correctly.
			PreserveUnsupportedParts();

			#endregion

			// Runs last, after every part that can add styles has been read.
			context.StyleSheet.AddStyles();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads the shared string table if present; a workbook without one is still valid and
		/// nothing is read.
		/// </summary>
		private void ReadSharedStrings()
		{
			string sharedStringsPath = WorkbookPartType.SharedStringTable.GetCommonPath();
			if (!builder.Parts.ContainsKey(sharedStringsPath))
				sharedStringsPath = "/sharedStrings.bin";

			// Neither the common path nor the root path exists, so there are no shared strings.
			if (!builder.Parts.ContainsKey(sharedStringsPath))
				return;

			BinarySharedStringsReader.Read(sharedStringsPath, context, excelFile);
		}

		/// <summary>
		/// Installs the theme colours on the style collection before any style is read.
		/// </summary>
		private void ReadStyles(Theme theme)
		{
			CellStyleCollection styles = excelFile.Styles;
			styles.Colors.Theme = theme.Colors;

			string stylesPartPath = WorkbookPartType.Styles.GetCommonPath();
			// Without a styles part an empty input style sheet is used, so later steps always have
			// a StyleSheet.
			if (builder.Parts.ContainsKey(stylesPartPath))
				context.StyleSheet = BinaryStylesReader.Read(stylesPartPath, context, styles, theme.Fonts);
			else
				context.StyleSheet = new InputStyleSheet(styles);
		}

		/// <summary>
		/// Assumes the collection already holds one worksheet per returned path, in the same order,
		/// because paths and worksheets are matched by index.
		/// </summary>
		private void ReadWorksheets()
		{
			ExcelWorksheetCollection worksheets = excelFile.Worksheets;
			int activeWorksheetIndex;
			string[] paths = BinaryWorkbookReader.ReadSheetPaths(workbookPartPath, context, excelFile,
				out activeWorksheetIndex);

			// Worksheets.
			for (int i = 0; i < paths.Length; i++)
			{
				string path = paths[i];
				ExcelWorksheet worksheet = worksheets[i];
				BinaryWorksheetReader.Read(path, context, worksheet);
			}

			// Active worksheet.
			worksheets.ActiveWorksheet = worksheets[activeWorksheetIndex];
		}

		#endregion

		#region PackagingReadDirector Overrides

		protected override PreservedWorkbookPart CreatePreservedWorkbookPart()
		{
			return new Preservation.PreservedBinaryWorkbookPart();
		}

		protected override ReadContext CreateReadContext(bool preserveUnsupportedFeatures, LoadStreamingMode streamingMode)
		{
			return new XlsbReadContext(builder, excelFile, preserveUnsupportedFeatures, streamingMode);
		}

		/// <summary>
		/// Finds the workbook part by its content type; returns null when no part has it.
		/// </summary>
		protected override string GetWorkbookPartPath()
		{
			List<string> workbookPaths = new List<string>();

			foreach (KeyValuePair<string, string> entry in builder.Parts)
			{
				if (entry.Value == "application/vnd.ms-excel.sheet.binary.macroEnabled.main")
					workbookPaths.Add(entry.Key);
			}

			// With several candidates, the first path containing "workbook" in any case wins, else
			// the first candidate.
			if (workbookPaths.Count == 1)
				return workbookPaths[0];
			else if (workbookPaths.Count > 1)
				return workbookPaths.Where(key => key.IndexOf("workbook", StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault() ?? workbookPaths[0];
			else
				return null;
		}

		#endregion
	}

	#endregion
}
