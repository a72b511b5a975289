/*
 * Writes an ExcelFile into an Open Packaging package by calling part writers in a fixed order, and
 * all of them share one context built in the constructor. Construct writes the workbook first,
 * then shared strings, VBA, metadata, styles, document properties, preserved parts, pictures and
 * printer settings. Package-level relationships gather in one collection that is written for the
 * root "/" at the end. Before any worksheet is written, pivot caches and external file references
 * are registered in the context. The relationship ids returned for the worksheets are then passed
 * to the workbook writer.
 */
using GemBox.OpenXml.IO.Packaging;
using GemBox.Spreadsheet.OpenXml.Metadata;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Styles;
using GemBox.Spreadsheet.Vba;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.OpenXml
{
	internal sealed class XlsxWriteDirector : OpenPackagingWriteDirector
	{
		/// <summary>
		/// Yields null when the file's Tag is not a preserved XLSX workbook part.
		/// </summary>
		protected override PreservedWorkbookPart? PreservedTag
			=> excelFile.Tag as PreservedXlsxWorkbookPart;

		public XlsxWriteDirector(PackageBuilderBase builder, ExcelFile excelFile, WriteOptions options, SpreadsheetProgressTracker progressTracker)
			: base(builder, excelFile, options)
		{
			context = new(builder, this.excelFile, PreservedTag, options, progressTracker);
		}

		public override void Construct()
		{
			InitProgressTracker();

			var relationships = new RelationshipCollection();

			WritePreservedPackageRelationships(relationships);

			WriteWorkbook(relationships);
			WriteSharedStrings();
			WriteVbaProject();
			MetadataWriter.Write(context);
			StylesWriter.Write(context);

			WriteDocumentProperties(relationships);

			var savedParts = new List<string>();

			WritePreservedParts(savedParts);

			WritePictures(savedParts);

			WritePrinterSettings();

			AddDigitalSignatureRelationship(relationships);

			// Written last so that every earlier step can still add root relationships.
			context.WritePartRelationships("/", relationships);
		}

		private void AddDigitalSignatureRelationship(RelationshipCollection relationships)
		{
			if (Options.HasSignature)
			{
				var signatureRelationshipType = Packaging.PackageInfo.DigitalSignatureOrigin.RelationshipType;

				// An existing signature relationship is kept, so this type is added at most once.
				if (!relationships.Any(relationship => relationship.Type == signatureRelationshipType))
					relationships.GetOrAdd(signatureRelationshipType, "/_xmlsignatures/origin.sigs", targetModeIsExternal: false);
			}
		}

		private void WriteWorkbook(RelationshipCollection relationships)
		{
			int worksheetCount = excelFile.Worksheets.Count;

			// Throws when the file has no worksheets or when every worksheet is hidden.
			if (worksheetCount == 0 || excelFile.Worksheets.Count(ws => ws.Visibility == SheetVisibility.Visible) == 0)
				throw new SpreadsheetException("Workbook must contain at least one visible worksheet. Use ExcelFile.Worksheets.Add() method to create a new worksheet.");

			// Without a Pro licence and outside trial mode, only the first five worksheets are
			// written. For example, with 8 sheets, worksheetCount becomes 5.
			if (!SpreadsheetInfo.IsPro && worksheetCount > 5 && !context.IsTrialMode)
				worksheetCount = Math.Min(5, worksheetCount);

			var pivotCacheIndex = 0;

			// Each pivot cache gets a sequential index starting at 0.
			foreach (var pivotCache in excelFile.PivotCaches)
				context.PivotCacheInfos.Add(new(pivotCache, pivotCacheIndex++, PivotCacheWriter.Write(context, pivotCache)));

			context.PreservedTableIds = (excelFile.Tag as PreservedXlsxWorkbookPart)?.TableIds;

			foreach (var reference in excelFile.DefinedNames.SelectMany(definedName => definedName.References.Where(reference => reference.IsExternalReferenceToAnotherFile).Select(reference => reference)))
				context.ProcessExternalReferenceToAnotherFile(reference);

			// Copies each defined name of every cached external file and registers it through a
			// new external reference.
			foreach (var item in excelFile.cachedExcelFiles)
			{
				foreach (var definedName in item.Value.DefinedNames)
				{
					var definedName2 = new DefinedName(definedName.Name, definedName.Scope, definedName.Value);
					var externalReference = new DefinedNameReference(excelFile, definedName2) { IsExternal = true };
					definedName2.References.Add(externalReference);
					context.ProcessExternalReferenceToAnotherFile(externalReference);
				}
			}

			context.AddRemainingCachedFiles(excelFile);

			// Holds one relationship id per written worksheet, in worksheet order.
			var sheetRelIds = new string[worksheetCount];

			for (var i = 0; i < worksheetCount; i++)
				sheetRelIds[i] = WorksheetWriter.Write(context, excelFile.Worksheets[i]);

			var workbookPartPath = WorkbookWriter.Write(context, excelFile, sheetRelIds, Options);

			// The root relationship is added only when the workbook writer returns a path, which
			// is made relative to "/".
			if (workbookPartPath != null)
				relationships.GetOrAdd(SpreadsheetTransitionalPartTypes.Workbook.SourceRelationship, targetPath: PackagePathHelper.GetRelativePath("/", workbookPartPath), targetModeIsExternal: false);
		}

		private void WriteSharedStrings()
			=> SharedStringsWriter.Write(context, excelFile);

		private void WriteVbaProject()
		{
			if (!excelFile.ShouldWriteVba(Options.Type))
				return;

			var stream = context.CreatePart(SpreadsheetTransitionalPartTypes.VbaProject.GetCommonPath(), SpreadsheetTransitionalPartTypes.VbaProject.ContentType);

			using (stream)
			{
				VbaProjectWriter.Write(excelFile.VbaProject, stream);
			}
		}
	}
}
