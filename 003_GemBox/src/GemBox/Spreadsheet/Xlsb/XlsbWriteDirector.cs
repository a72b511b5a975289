/*
 * Writes an ExcelFile as a binary spreadsheet package. Construct runs each step in a fixed
 * sequence: package relationships, workbook with worksheets, shared strings, styles, document
 * properties, preserved parts, pictures and printer settings. The steps share one package
 * relationship collection, which is written last at the package root. Image extensions gathered
 * while writing preserved parts are passed on to the picture step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.OpenXml.IO.Packaging;
using GemBox.Packaging;
using GemBox.Spreadsheet.Internal;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Drawings;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Printing;
using StylesPartType = GemBox.Spreadsheet.OpenXml.SpreadsheetTransitionalPartTypes;
using WorkbookPartType = GemBox.Spreadsheet.Xlsb.SpreadsheetBinaryPartTypes;


namespace GemBox.Spreadsheet.Xlsb
{
	#region XlsbWriteDirector

	internal sealed class XlsbWriteDirector : OpenPackagingWriteDirector
	{
		#region Properties

		/// <summary>
		/// Yields null when the file's Tag is absent or is not a preserved binary workbook part.
		/// </summary>
		protected override PreservedWorkbookPart PreservedTag
		{
			get { return excelFile.Tag as Preservation.PreservedBinaryWorkbookPart; }
		}

		#endregion

		#region Constructors

		public XlsbWriteDirector(PackageBuilderBase builder, ExcelFile excelFile,
			WriteOptions options, SpreadsheetProgressTracker progressTracker)
			: base(builder, excelFile, options)
		{
			context = new XlsbWriteContext(builder, this.excelFile,
				this.excelFile.Tag as Preservation.PreservedBinaryWorkbookPart, options, progressTracker);
		}

		#endregion

		#region PackagingWriteDirector Overrides

		public override void Construct()
		{
			// Runs first so that progress reporting is ready before any part is written.
			InitProgressTracker();

			RelationshipCollection packageRelationships = new RelationshipCollection();

			// Write package relationships (embedded pictures, custom properties, ...).
			WritePreservedPackageRelationships(packageRelationships);

			// Write workbook part.
			WriteWorkbook(packageRelationships);

			// Write string table.
			WriteSharedStrings();

			// Write styles.
			BinaryStylesWriter.Write(context);

			// Write document properties.
			WriteDocumentProperties(packageRelationships);

			// Write additional parts.
			List<string> imageExtensions = new List<string>();

			// Write parts preserved as raw data (charts, embedded images, slicers, ...).
			WritePreservedParts(imageExtensions);

			// Write images (generated charts, ...).
			WritePictures(imageExtensions);

			// Write printer settings parts.
			WritePrinterSettings();

			// Save digital signature origin relationship to the package.
			AddDigitalSignatureRelationship(packageRelationships);

			// Write package relationship file.
			context.WritePartRelationships("/", packageRelationships);
		}

		#endregion

		#region Methods

		private void AddDigitalSignatureRelationship(RelationshipCollection relationships)
		{
			// Adds the signature-origin relationship only when a signature is requested and no
			// relationship of that type exists yet, so it never appears twice.
			if (Options.HasSignature && !relationships.Any(relationship => relationship.Type == PackageInfo.DigitalSignatureOrigin.RelationshipType))
				relationships.GetOrAdd(PackageInfo.DigitalSignatureOrigin.RelationshipType, "/_xmlsignatures/origin.sigs", false);
		}

		private void WriteWorkbook(RelationshipCollection relationships)
		{
			// Validation.
			int worksheetCount = excelFile.Worksheets.Count;
			// Throws when there are no worksheets or when every worksheet is hidden. A workbook
			// whose only sheet is hidden, for example, fails here.
			if (worksheetCount == 0 || excelFile.Worksheets.Count(ws => ws.Visibility == SheetVisibility.Visible) == 0)
				throw new SpreadsheetException("Workbook must contain at least one visible worksheet. Use ExcelFile.Worksheets.Add() method to create a new worksheet.");
			// Outside Pro and trial mode, only the first five worksheets are written. For example,
			// 8 sheets give a worksheetCount of 5.
			if (!SpreadsheetInfo.IsPro && worksheetCount > 5 && !context.IsTrialMode)
				worksheetCount = Math.Min(5, worksheetCount);

			// Write defined names.
			IList<Records.BrtName> names = BinaryWorkbookWriter.CreateDefinedNameRecords(excelFile, (XlsbWriteContext)(object)context);

			// Write worksheets.
			string[] worksheetPaths = new string[worksheetCount];
			// Worksheets are written in index order, so worksheetPaths[i] belongs to Worksheets[i]
			// when the workbook writer lists them.
			for (int i = 0; i < worksheetCount; i++)
				worksheetPaths[i] = BinaryWorksheetWriter.Write(context, excelFile.Worksheets[i]);

			// Write workbook part and add it to the package relationship collection.
			string workbookPartPath = BinaryWorkbookWriter.Write(context, excelFile, worksheetPaths, names);
			// The relationship uses the workbook relationship type taken from the transitional
			// part types. Its target is a path relative to the package root.
			if (workbookPartPath != null)
				relationships.GetOrAdd(StylesPartType.Workbook.SourceRelationship,
					PackagePathHelper.GetRelativePath("/", workbookPartPath), false);
		}

		private void WriteSharedStrings()
		{
			BinarySharedStringsWriter.Write(context, excelFile);
		}

		#endregion
	}

	#endregion
}
