/*
 * Loads an XLSX package into an ExcelFile by reading its parts in a fixed sequence through a
 * shared read context. Construct drives that sequence. Shared strings, metadata, theme and styles
 * go into the context before the worksheets are read through it; the VBA project, document
 * properties and preserved data come after. The optional shared-strings, metadata and VBA readers
 * return early when their part is absent. The workbook path comes from part content types, or from
 * a standard default.
 */
using GemBox.Spreadsheet.OpenXml.Metadata;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Styles;
using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Vba;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.OpenXml
{
	sealed class XlsxReadDirector : OpenPackagingReadDirector
	{
		public XlsxReadDirector(PackageBuilderBase builder, ExcelFile excelFile, bool preserveTemplate, LoadStreamingMode streamingMode)
			: base(builder, excelFile, preserveTemplate, streamingMode) {}

		public override void Construct()
		{
			// Order matters here. The theme is read before the styles because ReadStyles needs its
			// colors and fonts, and everything the worksheet readers take from the context is
			// loaded before ReadWorksheets.
			this.ReadPreservedPackageRelationships();
			this.ReadSharedStrings();
			this.ReadMetadata();
			var theme = this.ReadTheme();
			this.ReadStyles(theme);
			this.ReadWorksheets();
			this.ReadVbaProject();
			this.ReadDocumentProperties();
			this.PreserveWorkbookData();
			this.PreserveUnsupportedParts();

			// Called last, once every part has been read into the context.
			this.context.StyleSheet.AddStyles();
		}

		private void ReadSharedStrings()
		{
			var sharedStringsPath = SpreadsheetTransitionalPartTypes.SharedStringTable.GetCommonPath();

			// Falls back to a shared-strings part at the package root; if neither path exists, no
			// shared strings are read.
			if (!this.builder.Parts.ContainsKey(sharedStringsPath))
				sharedStringsPath = "/sharedStrings.xml";

			if (!this.builder.Parts.ContainsKey(sharedStringsPath))
				return;

			SharedStringsReader.Read(sharedStringsPath, this.context, excelFile);
		}

		private void ReadStyles(Theme theme)
		{
			var styles = this.excelFile.Styles;
			// Theme colors are assigned even when there is no styles part. In that case, an input
			// style sheet over the existing workbook styles is used instead.
			styles.Colors.Theme = theme.Colors;

			var stylesPath = SpreadsheetTransitionalPartTypes.Styles.GetCommonPath();

			if (this.builder.Parts.ContainsKey(stylesPath))
				this.context.StyleSheet = StylesReader.Read(stylesPath, this.context, styles, theme.Fonts);
			else
				this.context.StyleSheet = new InputStyleSheet(styles);
		}

		private void ReadWorksheets()
		{
            var worksheetsCollection = this.excelFile.Worksheets;
			// When no workbook path was found, the standard workbook part path is used.
			var workbookPath = this.workbookPartPath ?? SpreadsheetTransitionalPartTypes.Workbook.GetCommonPath();
            var paths = WorkbookReader.ReadSheetPaths(workbookPath, this.context, this.excelFile, out var activeWsIndex);

            // Path i is read into worksheet i, so ReadSheetPaths must already have created the
            // worksheets in the same order as the returned paths.
            for (var i = 0; i < paths.Length; i++)
            {
                var path = paths[i];
                var worksheet = worksheetsCollection[i];
                WorksheetReader.Read(path, this.context, worksheet);
            }

			// activeWsIndex comes from ReadSheetPaths and indexes the same collection.
			worksheetsCollection.ActiveWorksheet = worksheetsCollection[activeWsIndex];

			if (this.context.PreservedTableIds != null)
			{
				// Table ids are kept only when the file's Tag holds an XLSX preserved workbook
				// part.
				if (this.excelFile.Tag is PreservedXlsxWorkbookPart preservedXlsxWorkbookPart)
					preservedXlsxWorkbookPart.TableIds = this.context.PreservedTableIds;
			}
		}

		private void ReadVbaProject()
		{
			var vbaPath = SpreadsheetTransitionalPartTypes.VbaProject.GetCommonPath();

			if (!this.builder.Parts.ContainsKey(vbaPath))
				return;

			// Recorded as supported before PreserveUnsupportedParts runs in Construct.
			this.context.SupportedParts.Add(vbaPath);

			using (var part = this.context.ReadPart(vbaPath, readAllAtOnce: true))
				VbaProjectReader.Read(this.excelFile, part);
		}

		protected override PreservedWorkbookPart CreatePreservedWorkbookPart()
			=> new PreservedXlsxWorkbookPart();

		protected override ReadContext CreateReadContext(bool preserveUnsupportedFeatures, LoadStreamingMode streamingMode)
			=> new ReadContext(this.builder, preserveUnsupportedFeatures, streamingMode);

		protected override string GetWorkbookPartPath()
		{
            var list = new List<string>();
            foreach (var parts in builder.Parts)
            {
                var contentType = parts.Value;
                // Main-part types for workbooks, templates and their macro-enabled variants.
                if (contentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml" ||
                    contentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml" ||
                    contentType == "application/vnd.ms-excel.sheet.macroEnabled.main+xml" ||
                    contentType == "application/vnd.ms-excel.template.macroEnabled.main+xml")
                {
                    list.Add(parts.Key);
                }
            }

            if (list.Count == 1)
                return list[0];

            // With several candidates, picks the first whose path contains "workbook" in any case,
            // or else the first one found. For example, "/xl/book.xml" and "/xl/Workbook2.xml"
            // yield the second. No candidates yields null.
            return list.Count > 1 ? list.Where(key => key.IndexOf("workbook", System.StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault() ?? list[0] : null;
        }

        private void ReadMetadata()
		{
			var path = SpreadsheetTransitionalPartTypes.Metadata.GetCommonPath();

			// Without a metadata part, nothing is read.
			if (!builder.Parts.ContainsKey(path))
				return;

			MetadataReader.Read(path, this.context, this.excelFile);
		}
    }
}
