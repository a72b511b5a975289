using System;
using System.IO;
using System.Xml;
using GemBox.Spreadsheet.OpenXml.Metadata;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;

namespace GemBox.Spreadsheet
{
	internal class XlsxWriteDirector : XlsxDirector
	{
		/// <summary>
		/// Determines whether long values can be converted to
		/// XML double values without losing precision.
		/// </summary>
		private const long MaxValueWithoutLoss = 1000000000000000L;

		/// <summary>
		/// Determines whether long values can be converted to
		/// XML double values without losing precision.
		/// </summary>
		private const long MinValueWithoutLoss = -1000000000000000L;

		/// <summary>
		/// List of resource paths of template document.
		/// </summary>
		private Hashtable sourceParts;

		/// <summary>
		/// VML drawing begining/.
		/// </summary>
		private string vmlDrawingBeginingContent;

		/// <summary>
		/// Stream of VML drawing for comment.
		/// </summary>
		private Stream commentShapeContentStream;

		/// <summary>
		/// Paths of already written pictures by their image stream.
		/// </summary>
		private Dictionary<Stream, string> picturePaths;

		/// <summary>
		/// Save options.
		/// </summary>
		public XlsxSaveOptions Options { get; private set; }

		private IndexedHashCollection strings = new IndexedHashCollection();
		private List<CellStyleData> cellStyles = new List<CellStyleData>();
		private IndexedHashCollection fonts = new IndexedHashCollection();
		private NumberFormatCollection numberFormats = new NumberFormatCollection(false);
		private IndexedHashCollection fillPatterns = new IndexedHashCollection();
		private IndexedHashCollection borders = new IndexedHashCollection();
		private List<string> commentAuthorList = new List<string>();
		private Random random = new Random();

		public XlsxWriteDirector(PackageBuilderBase builder, ExcelFile excelFile, XlsxSaveOptions options)
			: base(builder, excelFile)
		{
			this.Options = options ?? new XlsxSaveOptions();

			excelFile.CellStyleCache.EmptyAddQueue();
			var cellStyle = new CellStyleData(excelFile.CellStyleCache, false, excelFile.DefaultFontName, excelFile.DefaultFontSize);
			// The workbook default style is registered first so it gets cellXfs index 0.
			this.CreateCellStyleIndexes(cellStyle);

			// The fill table is meant to start with the "none" fill followed by gray12, which fill
			// references expect at indexes 0 and 1. The default style above adds the first entry.
			this.fillPatterns.Add(new FillPatternData(FillPatternStyle.Gray12, Color.Black, Color.White));

			// Read drawing parts.
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			this.vmlDrawingBeginingContent =
				new StreamReader(executingAssembly.GetManifestResourceStream("GemBox.Spreadsheet.OpenXml.DrawingParts.VmlDrawingBegining.txt")).ReadToEnd();
			this.commentShapeContentStream = executingAssembly.GetManifestResourceStream("GemBox.Spreadsheet.OpenXml.DrawingParts.VmlDrawingShape.txt");
		}

		/// <summary>
		/// Executes the construction of the Excel file.
		/// </summary>
		public override void Construct()
		{
			// Copy all parts from template file.
			this.sourceParts = (Hashtable)this.excelFile.preservedXlsx.Parts.Clone();

			// Write preserved stuctures.
			this.WritePreservedChartImages();

			// Write worksheets.
			this.WriteWorksheets();

			// Write shared strings.
			this.WriteSharedStrings();

			// Write styles.
			this.WriteStyles();

			// Write document properties.
			this.WriteDocumentProperties();

			// Copy all source parts which are not written.
			this.CopyTemplate();
		}

		/// <summary>
		/// Writes images from charts.
		/// </summary>
		private void WritePreservedChartImages()
		{
			XlsxExcelFilePreservationData efTag = this.excelFile.Tag as XlsxExcelFilePreservationData;
			if (efTag == null || efTag.ChartMediaRels == null) return;

			foreach (var chamiaRel in efTag.ChartMediaRels)
				this.CopyTemplatePart(chamiaRel.Key, chamiaRel.Value);
		}

		/// <summary>
		/// Writes worksheets.
		/// </summary>
		private void WriteWorksheets()
		{
			ExcelWorksheetCollection worksheetCollection = this.excelFile.Worksheets;
			int worksheetCount = worksheetCollection.Count;
			string[] worksheetRIds = new string[worksheetCount];

			SpreadsheetRelationshipCollection workbookRelationshipCollection = new SpreadsheetRelationshipCollection();
			workbookRelationshipCollection.LoadRels(XlsxDirector.workbookXmlPath, this.excelFile.preservedXlsx);
			// Sheet relationships are regenerated with one per worksheet in collection order. The
			// resulting ids are stored in worksheetRIds for workbook.xml.
			workbookRelationshipCollection.Remove(XlsxDirector.sheetRelationshipSchema);

			foreach (ExcelWorksheet ws in worksheetCollection)
			{
				var tagData = ws.Tag as XlsxSheetPreservationData;
				// Reloads the per-save countdown of sheets sharing a template drawing.
				// WriteDrawing decrements it and removes the shared part only when it reaches
				// zero.
				if (tagData != null) tagData.DrawingPathTemporalyCounter = tagData.DrawingPathCounter;
			}

			// Write all worksheets.
			for (int worksheetIndex = 0; worksheetIndex < worksheetCount; worksheetIndex++)
			{
				string worksheetPath = "worksheets/sheet" + (worksheetIndex + 1) + ".xml";
				worksheetRIds[worksheetIndex] = workbookRelationshipCollection.Add(
					XlsxDirector.sheetRelationshipSchema, worksheetPath, null);

				this.WriteWorksheet(worksheetCollection[worksheetIndex], XlsxDirector.xlDirectoryPath + worksheetPath);
			}

			// Remove all source parts that should be removed.
			this.RemoveContentTypeFromTemplate(XlsxDirector.worksheetContentType, true);

			// Remove all preserved images from source.
			this.RemoveContentTypeFromTemplate("image/", false);

			// Remove all source parts that should be removed.
			this.RemoveContentTypeFromTemplate(XlsxDirector.commentContentType, true);

			// Remove all source parts that should be removed.
			this.RemoveContentTypeFromTemplate(XlsxDirector.vmlDrawingContentType, true);

			// Remove all source parts that should be removed.
			this.RemoveContentTypeFromTemplate(XlsxDirector.drawingContentType, true);

			// Remove all source parts that should be removed.
			this.RemoveContentTypeFromTemplate(XlsxDirector.calcChainContentType, true);

			// Write workbook.xml file.
			this.AddToWorkbookXml(worksheetCollection, worksheetRIds);

			// Ensure that strings relationship exists.
			if (workbookRelationshipCollection.GetFirstVisibleOccurrencePath(XlsxDirector.stringsSchema) == null)
				workbookRelationshipCollection.Add(XlsxDirector.stringsSchema, XlsxDirector.sharedStringsXmlPath, null);

			workbookRelationshipCollection.SaveRels(XlsxDirector.workbookXmlPath, this.builder);
			// The rels were saved above; removing the template copy keeps CopyTemplate from
			// overwriting them.
			this.sourceParts.Remove(SpreadsheetRelationshipCollection.GetRelationshipPathFromXmlFilePath(XlsxDirector.workbookXmlPath));
		}

		/// <summary>
		/// Writes worksheet's sheet<b>N</b>.xml.
		/// </summary>
		/// <param name="ws">Worksheet to write.</param>
		/// <param name="partName">Part to write worksheet on.</param>
		private void WriteWorksheet(ExcelWorksheet ws, string partName)
		{
			Stream outStream = this.builder.CreatePart(partName, XlsxDirector.worksheetContentType);
			SpreadsheetRelationshipCollection sheetRelationshipCollection = new SpreadsheetRelationshipCollection();
			XlsxSheetPreservationData tagData = ws.Tag as XlsxSheetPreservationData;
			// Loading the template's sheet rels keeps non-drawing relationships such as tables.
			// The drawing, comment and hyperlink kinds are removed below because they are
			// recreated.
			if (tagData != null && tagData.SourceSheetPath != null)
				sheetRelationshipCollection.LoadRels(tagData.SourceSheetPath, this.excelFile.preservedXlsx);

			// Remove all relationship that should be written differently.
			sheetRelationshipCollection.Remove(XlsxDirector.drawingRelationshipSchema);
			sheetRelationshipCollection.Remove(XlsxDirector.vmlDrawingRelationshipSchema);
			sheetRelationshipCollection.Remove(XlsxDirector.commentsRelationshipSchema);
			sheetRelationshipCollection.Remove(XlsxDirector.hyperlinkRelationshipSchema);

			// Write sheet..xml from collection.
			XmlTextWriter writer = new XmlTextWriter(outStream, new UTF8Encoding(false));
			try
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement("worksheet");

				// Write default schema and r prefix namespaces on worksheet element.
				writer.WriteAttributeString("xmlns", XlsxDirector.xmlnsMainSchema);
				writer.WriteAttributeString("xmlns:r", XlsxDirector.relationshipsSchema);
				writer.WriteAttributeString("xmlns:x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");

				// Write sheetPr element.
				this.WriteSheetPr(ws, writer);

				// Write sheetView element.
				this.WriteWorksheetViewSettings(ws, writer);

				// Write sheetFormatPr element.
				this.WriteSheetFormatPr(ws, writer);

				// Write column data.
				this.WriteColumnInfosIfNeeded(ws, writer);

				// Write worksheet data.
				this.WriteWorksheetData(ws, writer);

				// Write sheet protection data.
				this.WriteSheetProtectionIfNeeded(ws, writer);

				// Write autofilter
				this.WriteAutoFilterIfNeeded(tagData, writer);

				// Write merged ranges.
				XlsxWriteDirector.WriteMergedRangesIfNeeded(ws.MergedRanges.Values, writer);

				// Write conditional formattings if any.
				this.WriteConditionalFormattingIfNeeded(tagData, writer);

				// Write datavalidations.
				this.WriteDataValidation(ws, writer);

				// Write hyperlinks and create hyperlink relationships if needed.
				this.WriteHyperlinksIfNeeded(ws, writer, sheetRelationshipCollection);

				// Write print options
				this.WritePrintOptions(ws.PrintOptions, writer);

				// Write margins
				this.WritePageMargins(ws.PrintOptions, writer);

				// Write page setup
				this.WritePageSetup(ws.PrintOptions, writer);

				// Write header footer
				this.WriteHeaderFooterIfNeeded(ws, writer);

				// Write horizontal page breaks.
				this.WritePageBreaksIfNeeded(ws.HorizontalPageBreaks, writer, "rowBreaks");

				// Write vertical page breaks.
				this.WritePageBreaksIfNeeded(ws.VerticalPageBreaks, writer, "colBreaks");

				// Write images
				if (ws.Pictures.Count > 0 || (tagData != null && tagData.DrawingPath != null))
				{
					string drawingPath = GetFreeFileName(XlsxDirector.drawingXmlPath, "GemDrawing", "xml");
					writer.WriteStartElement("drawing");
					writer.WriteAttributeString("r:id", sheetRelationshipCollection.Add(
						XlsxDirector.drawingRelationshipSchema, drawingPath, null));
					writer.WriteEndElement();

					this.WriteDrawing(ws, drawingPath);
				}

				this.WriteLegacyShapesIfNeeded(ws, sheetRelationshipCollection, writer);

				this.WriteLegacyDrawingHFIfNeeded(sheetRelationshipCollection, tagData, writer);

				// Write preserved parts in the end of document.
				if (tagData != null)
				{
					Utilities.WriteRawDataIfNeeded(tagData.TablePartsOuterString, writer);
					if (tagData.Controls != null) writer.WriteRaw(tagData.Controls);
					if (tagData.McAlternateContent != null) writer.WriteRaw(tagData.McAlternateContent);
					if (tagData.ExtLstOuterString != null) writer.WriteRaw(tagData.ExtLstOuterString);
				}

				writer.WriteEndElement();

				// Save relationship file done. 
				sheetRelationshipCollection.SaveRels(partName, this.builder);

				string partNameRelationshipPath = SpreadsheetRelationshipCollection.GetRelationshipPathFromXmlFilePath(partName);
				this.sourceParts.Remove(partNameRelationshipPath);

				// Remove source comparison for different cases.
				this.sourceParts.Remove(partNameRelationshipPath
					.Replace("/xl/worksheets/_rels/sheet", "/xl/worksheets/_rels/Sheet"));
			}
			finally
			{
				writer.Close();
			}
		}

		private void WritePrintOptions(ExcelPrintOptions po, XmlTextWriter writer)
		{
			if (po.VerticalCentered || po.HorizontalCentered || po.PrintGridlines || po.PrintHeadings)
			{
				writer.WriteStartElement("printOptions");

				if (po.HorizontalCentered) writer.WriteAttributeString("horizontalCentered", "1");
				if (po.VerticalCentered) writer.WriteAttributeString("verticalCentered", "1");
				if (po.PrintHeadings) writer.WriteAttributeString("headings", "1");
				if (po.PrintGridlines) writer.WriteAttributeString("gridLines", "1");

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes page breaks.
		/// </summary>
		/// <param name="pageBreaks">Page breaks to write.</param>
		/// <param name="writer">Writer.</param>
		/// <param name="pageBreakType">Type of page breaks (vertical or horizontal).</param>
		private void WritePageBreaksIfNeeded(PageBreakCollection pageBreaks, XmlTextWriter writer, string pageBreakType)
		{
			int pageBreaksCount = pageBreaks.Count;
			if (pageBreaksCount > 0)
			{
				writer.WriteStartElement(pageBreakType);
				writer.WriteAttributeString("count", pageBreaksCount.ToString());
				writer.WriteAttributeString("manualBreakCount", pageBreaksCount.ToString());

				foreach (PageBreak pageBreak in pageBreaks)
				{
					writer.WriteStartElement("brk");
					writer.WriteAttributeString("id", pageBreak.breakIndex.ToString());
					writer.WriteAttributeString("min", pageBreak.firstLimit.ToString());
					writer.WriteAttributeString("max", pageBreak.lastLimit.ToString());
					writer.WriteAttributeString("man", "1");
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes comments and shapes if any.
		/// </summary>
		/// <param name="ws">Worksheet that contains comments and shape.</param>
		/// <param name="relationshipCollection">Relationship collection</param>
		/// <param name="writer">Writer.</param>
		private void WriteLegacyShapesIfNeeded(ExcelWorksheet ws, SpreadsheetRelationshipCollection relationshipCollection, XmlTextWriter writer)
		{
			string vmlDrawingPath = GetFreeFileName(XlsxDirector.drawingXmlPath, "GemVmlDrawing", "vml");
			string commentPartPath = GetFreeFileName(XlsxDirector.xlDirectoryPath, "GemComments", "xml");
			this.WriteCommentsAndTemplateShapesIfNeeded(ws, vmlDrawingPath, commentPartPath);

			// Each part exists only if WriteCommentsAndTemplateShapesIfNeeded created it, so
			// relationships are added only for parts that were written.
			if (this.builder.Parts.Contains(vmlDrawingPath))
			{
				writer.WriteStartElement("legacyDrawing");
				writer.WriteAttributeString("r:id", relationshipCollection.Add(
					XlsxDirector.vmlDrawingRelationshipSchema, vmlDrawingPath, null));
				writer.WriteEndElement();
			}

			if (this.builder.Parts.Contains(commentPartPath))
			{
				// The author list fills up while sheet data is written and is emptied once this
				// sheet's comments part is done, so authorId indexes stay local to each sheet.
				this.commentAuthorList.Clear();
				relationshipCollection.Add(XlsxDirector.commentsRelationshipSchema, commentPartPath, null);
			}
		}

		private void WriteLegacyDrawingHFIfNeeded(SpreadsheetRelationshipCollection relationshipCollection, XlsxSheetPreservationData tagData,
			XmlTextWriter writer)
		{
			// Write original header/footer to legacyDrawingHF element in worksheet.
			if (tagData != null && tagData.LegacyDrawingHFPath != null && this.sourceParts.Contains(tagData.LegacyDrawingHFPath))
			{
				string legacyDrawingHFPath = GetFreeFileName(XlsxDirector.drawingXmlPath, "GemVmlDrawing", "vml");
				SpreadsheetRelationshipCollection hfRelationshipSchema = new SpreadsheetRelationshipCollection();
				using (Stream outStream = this.builder.CreatePart(legacyDrawingHFPath, XlsxDirector.vmlDrawingContentType))
				{
					hfRelationshipSchema.LoadRels(tagData.LegacyDrawingHFPath, this.excelFile.preservedXlsx);
					Utilities.CopyStream(this.excelFile.preservedXlsx.GetPart(tagData.LegacyDrawingHFPath), outStream);
				}

				writer.WriteStartElement("legacyDrawingHF");
				writer.WriteAttributeString("r:id", relationshipCollection.Add(
					XlsxDirector.vmlDrawingRelationshipSchema, legacyDrawingHFPath, null));
				writer.WriteEndElement();

				this.CopyAllImageParts(hfRelationshipSchema);
				hfRelationshipSchema.SaveRels(legacyDrawingHFPath, this.builder);
			}
		}

		/// <summary>
		/// Writes sheetProtection element if needed.
		/// </summary>
		/// <param name="ws">Worksheet.</param>
		/// <param name="writer">Writer.</param>
		private void WriteSheetProtectionIfNeeded(ExcelWorksheet ws, XmlTextWriter writer)
		{
			if (!ws.Protected) return;

			writer.WriteStartElement("sheetProtection");

			WorksheetProtection ps = ws.ProtectionSettings;
			// The hash is written as four uppercase hex digits of its low 16 bits.
			if (ps.PasswordHash != 0)
				writer.WriteAttributeString("password", ((ushort)ps.PasswordHash).ToString("X4", CultureInfo.InvariantCulture));

			writer.WriteAttributeString("sheet", "1");
			// The schema's flags mean "protected", which is the inverse of Allow*. Inverted flags
			// are written only where they differ from the schema default.
			if (!ps.AllowEditingObjects) writer.WriteAttributeString("objects", "1");
			if (!ps.AllowEditingScenarios) writer.WriteAttributeString("scenarios", "1");
			if (ps.AllowFormattingCells) writer.WriteAttributeString("formatCells", "0");
			if (ps.AllowFormattingColumns) writer.WriteAttributeString("formatColumns", "0");
			if (ps.AllowFormattingRows) writer.WriteAttributeString("formatRows", "0");
			if (ps.AllowInsertingColumns) writer.WriteAttributeString("insertColumns", "0");
			if (ps.AllowInsertingRows) writer.WriteAttributeString("insertRows", "0");
			if (ps.AllowInsertingHyperlinks) writer.WriteAttributeString("insertHyperlinks", "0");
			if (ps.AllowDeletingColumns) writer.WriteAttributeString("deleteColumns", "0");
			if (ps.AllowDeletingRows) writer.WriteAttributeString("deleteRows", "0");
			if (!ps.AllowSelectingLockedCells) writer.WriteAttributeString("selectLockedCells", "1");
			if (ps.AllowSorting) writer.WriteAttributeString("sort", "0");
			if (ps.AllowUsingAutoFilter) writer.WriteAttributeString("autoFilter", "0");
			if (ps.AllowUsingPivotTableReports) writer.WriteAttributeString("pivotTables", "0");
			if (!ps.AllowSelectingUnlockedCells) writer.WriteAttributeString("selectUnlockedCells", "1");

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes data validations.
		/// </summary>
		/// <param name="ew">Worksheet.</param>
		/// <param name="writer">Writer.</param>
		private void WriteDataValidation(ExcelWorksheet ew, XmlTextWriter writer)
		{
			if (ew.HasDataValidations)
				DataValidationCollection.OpenXmlSerializer.WriteXml(writer, ew.DataValidations, this.excelFile.Use1904DateSystem);
		}

		/// <summary>
		/// Writes HeaderFooter element.
		/// </summary>
		/// <param name="ws">Worksheet.</param>
		/// <param name="writer">Writer.</param>
		private void WriteHeaderFooterIfNeeded(ExcelWorksheet ws, XmlTextWriter writer)
		{
			if (ws.HasHeadersFooters)
			{
				SheetHeaderFooter hf = ws.HeadersFooters;

				writer.WriteStartElement("headerFooter");
				if (!hf.AlignWithMargins) writer.WriteAttributeString("alignWithMargins", "0");
				if (!hf.ScaleWithDoc) writer.WriteAttributeString("scaleWithDoc", "0");
				if (hf.DifferentFirst) writer.WriteAttributeString("differentFirst", "1");
				if (hf.DifferentOddEven) writer.WriteAttributeString("differentOddEven", "1");

				if (hf.Header != null) writer.WriteElementString("oddHeader", hf.Header);
				if (hf.Footer != null) writer.WriteElementString("oddFooter", hf.Footer);
				if (hf.EvenHeader != null) writer.WriteElementString("evenHeader", hf.EvenHeader);
				if (hf.EvenFooter != null) writer.WriteElementString("evenFooter", hf.EvenFooter);
				if (hf.FirstHeader != null) writer.WriteElementString("firstHeader", hf.FirstHeader);
				if (hf.FirstFooter != null) writer.WriteElementString("firstFooter", hf.FirstFooter);

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes conditional formattings if any.
		/// </summary>
		/// <param name="tagData">Sheet preservation data.</param>
		/// <param name="writer">Writer.</param>
		private void WriteConditionalFormattingIfNeeded(XlsxSheetPreservationData tagData, XmlTextWriter writer)
		{
			if (tagData != null && tagData.ConditionalFormattingOuterString != null)
				// Filter conditionalFormatting element if they already exist in sheet element.
				foreach (string conditionalFormattingOuterString in tagData.ConditionalFormattingOuterString)
					Utilities.WriteRawDataIfNeeded(conditionalFormattingOuterString, writer);
		}

		/// <summary>
		/// Writes autoFilter.
		/// </summary>
		/// <param name="tagData">Sheet preservation data.</param>
		/// <param name="writer">Writer.</param>
		private void WriteAutoFilterIfNeeded(XlsxSheetPreservationData tagData, XmlTextWriter writer)
		{
			if (tagData != null)
				Utilities.WriteRawDataIfNeeded(tagData.AutoFilterOuterString, writer);
		}

		/// <summary>
		/// Writes sheet preferences.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteSheetPr(ExcelWorksheet ws, XmlTextWriter writer)
		{
			XlsxSheetPreservationData tagData = ws.Tag as XlsxSheetPreservationData;

			if ((tagData != null && (tagData.CodeName != null || tagData.TabColor != null))
				|| !ws.ViewOptions.OutlineRowButtonsBelow || !ws.ViewOptions.OutlineColumnButtonsRight || ws.PrintOptions.FitToPage)
			{
				writer.WriteStartElement("sheetPr");

				if (tagData != null && tagData.CodeName != null)
					writer.WriteAttributeString("codeName", tagData.CodeName);

				if (tagData != null && tagData.TabColor != null)
					writer.WriteRaw(tagData.TabColor);

				if (!ws.ViewOptions.OutlineRowButtonsBelow || !ws.ViewOptions.OutlineColumnButtonsRight)
				{
					writer.WriteStartElement("outlinePr");
					if (!ws.ViewOptions.OutlineRowButtonsBelow) writer.WriteAttributeString("summaryBelow", "0");
					if (!ws.ViewOptions.OutlineColumnButtonsRight) writer.WriteAttributeString("summaryRight", "0");
					writer.WriteEndElement();
				}

				if (ws.PrintOptions.FitToPage)
				{
					writer.WriteStartElement("pageSetUpPr");
					writer.WriteAttributeString("fitToPage", "1");
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes sheet format preferences.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteSheetFormatPr(ExcelWorksheet ws, XmlTextWriter writer)
		{
			writer.WriteStartElement("sheetFormatPr");

			// Row height is stored in twentieths of a point. For example, 300 becomes 15.
			writer.WriteAttributeString("defaultRowHeight", (ws.DefaultRowHeight / 20.0).ToString("G17", CultureInfo.InvariantCulture));

			if (ws.DefaultColumnWidth != this.defaultColumnWidth)
				writer.WriteAttributeString("defaultColWidth", (ws.DefaultColumnWidth / 256.0).ToString("G17", CultureInfo.InvariantCulture));

			if (ws.Rows.MaxOutlineLevel > 0) writer.WriteAttributeString("outlineLevelRow", ws.Rows.MaxOutlineLevel.ToString());
			if (ws.Columns.MaxOutlineLevel > 0) writer.WriteAttributeString("outlineLevelCol", ws.Columns.MaxOutlineLevel.ToString());

			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets free file name which doesn't exist in original xlsx package and where files are added.
		/// </summary>
		/// <param name="directory">Directory where files are stored.</param>
		/// <param name="prefix">Prefix.</param>
		/// <param name="extension">Extension.</param>
		/// <returns>Free file name.</returns>
		private string GetFreeFileName(string directory, string prefix, string @extension)
		{
			string filePath = null;
			@extension = @extension.ToLower();

			for (int loopLimit = 0; loopLimit < 1000; loopLimit++)
			{
				// Names are random, with up to 1000 tries. A name is rejected if it exists in
				// either the template or the output.
				filePath = Path.Combine(directory, prefix + this.random.Next(10000) + "." + @extension);
				if (!this.sourceParts.Contains(filePath) && !this.builder.Parts.Contains(filePath)) return filePath;
			}

			throw new SpreadsheetException("Internal: FileName could not be assigned!");
		}

		/// <summary>
		/// Writes hyperlinks that are stored in worksheet.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="relationshipCollection">Relationship collection for external hyperlinks.</param>
		private void WriteHyperlinksIfNeeded(ExcelWorksheet ws, XmlTextWriter writer, SpreadsheetRelationshipCollection relationshipCollection)
		{
			// Write hyperlinks.
			SpreadsheetHyperlinkCollection hyperlinks = ws.Hyperlinks;

			if (hyperlinks.Count > 0)
			{
				writer.WriteStartElement("hyperlinks");
				foreach (SpreadsheetHyperlink link in hyperlinks)
				{
					writer.WriteStartElement("hyperlink");

					CellRange cr = ws.Cells[link.Row, link.Column].MergedRange;
					// A hyperlink on a merged cell covers the whole merged area.
					string range = cr == null
						? CellRange.RowColumnToPosition(link.Row, link.Column)
						: cr.StartPosition + ":" + cr.EndPosition;
					writer.WriteAttributeString("ref", range);

					if (!link.IsExternal) writer.WriteAttributeString("location", link.Location);
					else writer.WriteAttributeString("r:id", relationshipCollection.Add(XlsxDirector.hyperlinkRelationshipSchema,
						link.Location, "External"));

					if (link.ToolTip != string.Empty) writer.WriteAttributeString("tooltip", link.ToolTip);

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes VML drawing for comments from template to vmlDrawingPath.
		/// </summary>
		/// <param name="tagData">XlsxSheetPreservationData to find VML drawing.</param>
		/// <param name="writer">Writes to given VML drawing file.</param>
		private void WriteLegacyDrawingPartsFromTemplate(XlsxSheetPreservationData tagData, XmlTextWriter writer, string vmlDrawingPath)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			if (this.sourceParts.Contains(tagData.LegacyDrawingPath))
			{
				using (Stream stream = this.excelFile.preservedXlsx.GetPart(tagData.LegacyDrawingPath))
				using (StreamReader reader = new StreamReader(stream))
				using (VmlDrawingReader vmlReader = new VmlDrawingReader(reader))
				using (XmlTextReader xmlReader = new XmlTextReader(vmlReader))
				{
					xmlReader.XmlResolver = null;
					doc.Load(xmlReader);
				}

				XmlNode xmlElement = doc.GetElementsByTagName("xml")[0];
				XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
				manager.AddNamespace("x", XlsxDirector.xmlnsExcelSchema);

				foreach (XmlNode xmlNode in xmlElement.ChildNodes)
				{
					// Skips comment shape types and shapes whose ClientData is a Note, because
					// comments are regenerated from the worksheet. The shapelayout is skipped
					// because a new one has already been written.
					if (xmlNode.Name == "v:shapetype" && xmlNode.Attributes["id"].Value == "GemComType") continue;
					if (xmlNode.SelectSingleNode("child::x:ClientData[attribute::ObjectType=\"Note\"]", manager) != null) continue;
					if (xmlNode.Name == "o:shapelayout") continue;

					xmlNode.WriteTo(writer);
				}
			}
		}

		/// <summary>
		/// Writes a new comments.xml part for comments and imports any shapes from template file.
		/// </summary>
		/// <param name="ws">Worksheet that contains comments and shape.</param>
		/// <param name="vmlDrawingPath">Path to store VML drawing.</param>
		/// <param name="commentPartPath">Path to store comments</param>
		private void WriteCommentsAndTemplateShapesIfNeeded(ExcelWorksheet ws, string vmlDrawingPath, string commentPartPath)
		{
			XmlTextWriter drawingWriter = null;
			XmlTextWriter commentWriter = null;
			int commentShapeIndex = 0;
			XlsxSheetPreservationData tagData = ws.Tag as XlsxSheetPreservationData;
			SpreadsheetRelationshipCollection legacyDrawingRelationshipCollection = new SpreadsheetRelationshipCollection();

			try
			{
				foreach (ExcelShape shape in ws.Shapes)
				{
					if (shape is CommentShape)
					{
						// Comment tag based on shape
						if (drawingWriter == null)
						{
							// First comment, start writing comment file.
							Stream commentStream = this.builder.CreatePart(commentPartPath, XlsxDirector.commentContentType);
							commentWriter = new XmlTextWriter(commentStream, new UTF8Encoding(false));
							drawingWriter = this.GetVmlDrawingWriter(vmlDrawingPath);
							this.WriteLegacyDrawingStartElement(drawingWriter);
							this.WriteLegacyDrawingShapeLayout(drawingWriter);
							this.WriteVmlDrawingCommentBegining(drawingWriter);

							commentWriter.WriteStartDocument(true);
							commentWriter.WriteStartElement("comments");
							commentWriter.WriteAttributeString("xmlns", XlsxDirector.xmlnsMainSchema);
							this.WriteCommentAuthorList(commentWriter);
							commentWriter.WriteStartElement("commentList");
						}

						commentShapeIndex++;
						this.WriteCommentShape(drawingWriter, (CommentShape)shape, commentShapeIndex, ws);
						this.WriteCommentTag(commentWriter, (CommentShape)shape, commentShapeIndex);
					}
				}

				// Import VML shapes from template (only non-comments shapes, if any).
				if (tagData != null && tagData.LegacyDrawingPath != null)
				{
					legacyDrawingRelationshipCollection.LoadRels(
						tagData.LegacyDrawingPath, this.excelFile.preservedXlsx);

					if (drawingWriter == null)
					{
						drawingWriter = this.GetVmlDrawingWriter(vmlDrawingPath);
						this.WriteLegacyDrawingStartElement(drawingWriter);
						this.WriteLegacyDrawingShapeLayout(drawingWriter);
					}

					this.WriteLegacyDrawingPartsFromTemplate(tagData, drawingWriter, vmlDrawingPath);
				}

				// Comments were added or non-comments shapes were imported.
				if (drawingWriter != null)
				{
					// Close remaining document elements.
					drawingWriter.WriteEndElement();//xml
				}

				if (commentWriter != null)
				{
					// Close remaining document elements.
					commentWriter.WriteEndElement();
					commentWriter.WriteEndElement();
				}

				// Copy all preserved images from legacy drawing to specific drawing folder.
				this.CopyAllImageParts(legacyDrawingRelationshipCollection);

				// Save vmlDrawing relationships if needed.
				if (drawingWriter != null)
					legacyDrawingRelationshipCollection.SaveRels(vmlDrawingPath, this.builder);
			}
			finally
			{
				if (drawingWriter != null) drawingWriter.Close();
				if (commentWriter != null) commentWriter.Close();
			} //try-finally
		}

		/// <summary>
		/// Copy all image parts in relationship if doesn't exist.
		/// </summary>
		/// <param name="drawingRels">Drawing relationship collection.</param>
		private void CopyAllImageParts(SpreadsheetRelationshipCollection drawingRels)
		{
			// Copies all preserved images from legacy drawing to specific drawing folder.
			foreach (string imagePath in drawingRels.GetVisiblePathsCollection(XlsxDirector.imageRelationshipSchema))
			{
				string currentDrawingImagePath
					= Path.Combine(XlsxDirector.mediaPath, Path.GetFileName(imagePath));

				string inputImageContentType = (string)this.sourceParts[currentDrawingImagePath];
				Stream outStream = null;

				if (!this.builder.Parts.Contains(currentDrawingImagePath))
				{
					outStream = this.builder.CreatePart(currentDrawingImagePath, inputImageContentType);

					try
					{
						Utilities.CopyStream(this.excelFile.preservedXlsx.GetPart(currentDrawingImagePath), outStream);
					}
					finally
					{
						if (outStream != null) outStream.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Gets VML Drawing writer.
		/// </summary>
		/// <param name="vmlDrawingPath">VML drawing path.</param>
		/// <returns>Created writer.</returns>
		private XmlTextWriter GetVmlDrawingWriter(string vmlDrawingPath)
		{
			Stream outStreamDrawing = this.builder.CreatePart(vmlDrawingPath, XlsxDirector.vmlDrawingContentType);
			return new XmlTextWriter(outStreamDrawing, new UTF8Encoding(false));
		}

		/// <summary>
		/// Writes comment author list.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteCommentAuthorList(XmlTextWriter writer)
		{
			writer.WriteStartElement("authors");

			foreach (string commentAuthor in this.commentAuthorList)
			{
				writer.WriteStartElement("author");
				writer.WriteString(commentAuthor);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes comment tag based on shape.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="shape">Input shape.</param>
		/// <param name="commentShapeIndex">Index of shape.</param>
		private void WriteCommentTag(XmlTextWriter writer, CommentShape shape, int commentShapeIndex)
		{
			writer.WriteStartElement("comment");
			writer.WriteAttributeString("ref", CellRange.RowColumnToPosition(shape.Row, shape.Column));
			// The author is registered in WriteWorksheetData, which runs before this, so the index
			// is found.
			writer.WriteAttributeString("authorId", this.commentAuthorList.IndexOf(shape.Author).ToString());
			writer.WriteStartElement("text");
			writer.WriteStartElement("r");
			writer.WriteStartElement("t");
			writer.WriteString(shape.Text);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes legacy drawing start element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteLegacyDrawingStartElement(XmlTextWriter writer)
		{
			writer.WriteStartElement("xml");
			writer.WriteAttributeString("xmlns:v", XlsxDirector.xmlnsVmlSchema);
			writer.WriteAttributeString("xmlns:o", XlsxDirector.xmlnsOfficeSchema);
			writer.WriteAttributeString("xmlns:x", XlsxDirector.xmlnsExcelSchema);
		}

		/// <summary>
		/// Writes legacy drawing shape layout.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteLegacyDrawingShapeLayout(XmlTextWriter writer)
		{
			writer.WriteStartElement("o:shapelayout");
			writer.WriteAttributeString("v:ext", "edit");
			writer.WriteStartElement("o:idmap");
			writer.WriteAttributeString("v:ext", "edit");
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes begining of VML drawing xml file at given writer.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteVmlDrawingCommentBegining(XmlTextWriter writer)
		{
			writer.WriteRaw(this.vmlDrawingBeginingContent);
		}

		/// <summary>
		/// Writes comment shape based on shape vml content schema.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="shape">Shapes to write.</param>
		/// <param name="commentShapeIndex">Index of comment.</param>
		/// <param name="ws">Shapes worksheet.</param>
		private void WriteCommentShape(XmlTextWriter writer, CommentShape shape, int commentShapeIndex, ExcelWorksheet ws)
		{
			// The shape template stream is shared by all comments and is rewound before each one
			// is read.
			this.commentShapeContentStream.Seek(0, SeekOrigin.Begin);
			XmlTextReader reader = new XmlTextReader(this.commentShapeContentStream);

			while (reader.Read())
			{
				if (reader.Name != "xml")
				{
					if (reader.Name == "v:shape" && reader.NodeType == XmlNodeType.Element)
					{
						// Attributes id and style with unique value.
						writer.WriteStartElement("v:shape");
						// The index suffix makes each shape id unique within the drawing.
						writer.WriteAttributeString("id", reader.GetAttribute("id") + commentShapeIndex);
						writer.WriteAttributeString("type", reader.GetAttribute("type"));
						string style = reader.GetAttribute("style");
						// The template style hides the note. Visible comments switch it so the
						// note shows without hovering.
						if (shape.IsVisible) style = style.Replace("hidden", "visible");
						writer.WriteAttributeString("style", style);
						writer.WriteAttributeString("fillcolor", reader.GetAttribute("fillcolor"));
						writer.WriteAttributeString("o:insetmode", reader.GetAttribute("o:insetmode"));
					}
					else if (reader.Name == "x:Row" || reader.Name == "x:Column")
					{
						int index;

						// Value is always changed to correct position where shape is located.
						// Remoce any element x:Row or x:Row from shape document and write shapes real value.
						if (reader.Name == "x:Row") index = shape.Row;
						else index = shape.Column;

						this.WriteRowColumnToVmlDrawing(writer, index, reader.Name);

						// Skip already written value.
						reader.Read();
						reader.Read();
					}
					else if (reader.Name == "x:AutoFill" && reader.NodeType == XmlNodeType.Element)
					{
						// Write Drawing.Location before AutoFill element.
						this.WriteAnchorToVmlDrawing(writer, shape, ws);

						// Write shape and continue with anchor unchanged value.
						XlsxWriteDirector.WriteShallowNode(reader, writer, string.Empty);
					}
					else if (reader.Name == "x:ClientData")
					{
						// x:Visible tells should be shape visible while hovering a cell if value set on true. 
						if (shape.IsVisible)
						{
							writer.WriteStartElement("x:Visible");
							writer.WriteEndElement();
						}

						// Write shape and continue with x:Visible.
						XlsxWriteDirector.WriteShallowNode(reader, writer, string.Empty);
					}
					else
					{
						// All other values shoult be written unchanged.
						XlsxWriteDirector.WriteShallowNode(reader, writer, string.Empty);
					} // if Reader.Name == Row | Column | Anchor | Visible | Other
				} // if reader.Name
			} // while reader.Read()
		}

		/// <summary>
		/// Writes anchor element with value calculated from shape's location.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="shape">Where shape is located.</param>
		/// <param name="ws">Shapes worksheet.</param>
		private void WriteAnchorToVmlDrawing(XmlTextWriter writer, CommentShape shape, ExcelWorksheet ws)
		{
			//anchorSet = false means that position of shape is not given by user but 
			// is position of commented cell plus default offsets.
			if (!shape.anchorSet)
			{
				shape.LeftOffset = 15;
				shape.TopOffset = 10;
				shape.RightOffset = 15;
				shape.BottomOffset = 4;

				// Left column is shape column index + 1 and is skipping hidden columns. Or index is 16384 (last column).
				if (shape.Column < 16384) shape.Left = XlsxWriteDirector.SkipHiddenRowCols(ws.Columns, shape.Column, 1);
				else shape.Left = 16384;

				// Right column is right column plus two and is skipping hidden columns. Or index is 16384 (last column).
				if (shape.Left <= 16382) shape.Right = XlsxWriteDirector.SkipHiddenRowCols(ws.Columns, shape.Left, 2);
				else shape.Right = 16384;

				// Top row is shape row index -1 and is skipping hidden rows. Or index is 0 (first row).
				if (shape.Row > 0) shape.Top = XlsxWriteDirector.SkipHiddenRowCols(ws.Rows, shape.Row, -1);
				else shape.Top = 0;

				// Bottom row is shape row index + 4 and is skipping hidden rows. Or index is 1048576.
				if (shape.Top <= 1048572) shape.Bottom = XlsxWriteDirector.SkipHiddenRowCols(ws.Rows, shape.Top, 4);
				else shape.Bottom = 1048576;
			}

			// The VML anchor order is left column, left offset, top row, top offset, right column,
			// right offset, bottom row, bottom offset.
			string writeValue = shape.Left.ToString() + ", " + shape.LeftOffset.ToString() + ", "
				+ shape.Top.ToString() + ", " + shape.TopOffset.ToString() + ", "
				+ shape.Right.ToString() + ", " + shape.RightOffset.ToString() + ", "
				+ shape.Bottom.ToString() + ", " + shape.BottomOffset.ToString();

			writer.WriteStartElement("x:Anchor");
			writer.WriteString(writeValue);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets index where item will be placed. Ignores hidden columns or rows.
		/// </summary>
		/// <param name="collection">Collection to search in.</param>
		/// <param name="startIndex">Index to start searching.</param>
		/// <param name="length">Length of item to search.</param>
		/// <returns>Returned location (index).</returns>
		private static int SkipHiddenRowCols(ExcelRowColumnCollectionBase collection, int startIndex, int length)
		{
			while (length != 0)
			{
				// Moves one step per iteration. Hidden rows or columns are stepped over without
				// counting toward length, so the anchor spans that many visible items.
				startIndex += length > 0 ? 1 : -1;
				// Moving upward past row or column zero stops the search at zero.
				if (startIndex < 0)
				{
					startIndex = 0;
					break;
				}
				else if (startIndex <= collection.Count && collection.GetItem(startIndex).Hidden)
					continue;
				else
				{
					length += length > 0 ? -1 : 1;
				}
			}

			return startIndex;
		}

		/// <summary>
		/// Writes row or column element to VML drawing.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="index">Index that is number of row or column.</param>
		/// <param name="elementName">Element name that must be Row or Column.</param>
		private void WriteRowColumnToVmlDrawing(XmlTextWriter writer, int index, string elementName)
		{
			writer.WriteStartElement(elementName);
			writer.WriteString(index.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes VML drawing on vmlDrawingPath from template.
		/// </summary>
		/// <param name="tagData">XlsxSheetPreservationData to find VML drawing.</param>
		/// <param name="writer">Writes to given VML drawing file.</param>
		private void WriteDrawingPartsFromTemplate(XlsxSheetPreservationData tagData, XmlTextWriter writer)
		{
			if (tagData != null && tagData.DrawingPath != null && this.sourceParts.Contains(tagData.DrawingPath))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(this.excelFile.preservedXlsx.GetPart(tagData.DrawingPath));
				XmlNode xmlElement = doc.GetElementsByTagName("xdr:wsDr")[0];
				XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
				manager.AddNamespace("xdr", XlsxDirector.xmlnsSpreadsheetDrawingSchema);

				foreach (XmlNode node in xmlElement.ChildNodes)
				{
					// Picture anchors from the template are dropped because pictures are rewritten
					// from ws.Pictures. Other drawing content is kept.
					if (node.SelectSingleNode("child::xdr:pic", manager) == null) node.WriteTo(writer);
				}
			}
		}

		/// <summary>
		/// Writes Drawing.
		/// </summary>
		/// <param name="ws">Worksheet to write drawing from.</param>
		/// <param name="drawingPath">Path to store Drawing</param>
		private void WriteDrawing(ExcelWorksheet ws, string drawingPath)
		{
			// Picture ids start at 2 and picture names start at "Picture 1".
			const int pictureIdOffset = 2, pictureCountOffset = 1;   // Id index and for naming pictures beginning at 1.
			int id = pictureIdOffset, pictureCounter = pictureCountOffset;

			SpreadsheetRelationshipCollection drawingRelationshipCollection = new SpreadsheetRelationshipCollection();
			XlsxSheetPreservationData tagData = ws.Tag as XlsxSheetPreservationData;
			ExcelPictureCollection pictures = ws.Pictures;

			if (this.picturePaths == null && pictures.Count > 0)
				this.picturePaths = new Dictionary<Stream, string>();

			Stream outStream = this.builder.CreatePart(drawingPath, XlsxDirector.drawingContentType);
			XmlTextWriter drawingWriter = new XmlTextWriter(outStream, new UTF8Encoding(false));

			try
			{
				drawingWriter.WriteStartDocument(true);
				drawingWriter.WriteStartElement("xdr:wsDr");
				drawingWriter.WriteAttributeString("xmlns:xdr", XlsxDirector.xmlnsSpreadsheetDrawingSchema);
				drawingWriter.WriteAttributeString("xmlns:a", XlsxDirector.xmlnsDrawingMainSchema);

				// Load drawing relationships from template.
				if (tagData != null && tagData.DrawingPath != null)
				{
					drawingRelationshipCollection.LoadRels(tagData.DrawingPath, this.excelFile.preservedXlsx);
					// Remove current image relationships in drawing template, new will be written in inner loop.
					drawingRelationshipCollection.Remove(XlsxDirector.imageRelationshipSchema);
					this.sourceParts.Remove(SpreadsheetRelationshipCollection.GetRelationshipPathFromXmlFilePath(tagData.DrawingPath));
				}

				foreach (ExcelPicture pic in pictures)
				{
					var positioning = pic.Positioning;
					string editAs = "";

					if (pic.TopLeftCell == null || pic.BottomRightCell == null)
						pic.SetAnchorFromRectangle();

					bool newPicture_imagePathNotExist = false;
					string picturePath;

					// Pictures that share an image stream reuse one media part. The image is
					// written only the first time the stream is seen.
					if (!this.picturePaths.TryGetValue(pic.ImageStream, out picturePath))
					{
						picturePath = this.GetFreeFileName(XlsxDirector.mediaPath, "GemImage", pic.PictureFormat.ToString());
						this.picturePaths.Add(pic.ImageStream, picturePath);
						newPicture_imagePathNotExist = true;
					}

					drawingWriter.WriteStartElement("xdr:twoCellAnchor");

					PositioningMode mode = positioning;
					switch (mode)
					{
						case PositioningMode.FreeFloating:
							editAs = "absolute";
							break;
						case PositioningMode.Move:
							editAs = "oneCell";
							break;
						case PositioningMode.MoveAndSize:
							editAs = "twoCell";
							break;
					}

					drawingWriter.WriteAttributeString("editAs", editAs);

					// Write from and to
					drawingWriter.WriteStartElement("xdr:from");
					this.WriteAnchorCell(pic.TopLeftCell, drawingWriter);
					drawingWriter.WriteEndElement();

					drawingWriter.WriteStartElement("xdr:to");
					this.WriteAnchorCell(pic.BottomRightCell, drawingWriter);
					drawingWriter.WriteEndElement();

					// xdr:pic
					drawingWriter.WriteStartElement("xdr:pic");

					drawingWriter.WriteStartElement("xdr:nvPicPr");
					drawingWriter.WriteStartElement("xdr:cNvPr");
					drawingWriter.WriteAttributeString("id", id.ToString());
					drawingWriter.WriteAttributeString("name", "Picture " + pictureCounter);
					drawingWriter.WriteEndElement();
					drawingWriter.WriteStartElement("xdr:cNvPicPr");
					drawingWriter.WriteEndElement();
					drawingWriter.WriteEndElement();

					drawingWriter.WriteStartElement("xdr:blipFill");
					drawingWriter.WriteStartElement("a:blip");
					drawingWriter.WriteAttributeString("xmlns:r", XlsxDirector.relationshipsSchema);
					drawingWriter.WriteAttributeString("r:embed", drawingRelationshipCollection.Add(
						XlsxDirector.imageRelationshipSchema,
						picturePath,
						null));
					drawingWriter.WriteEndElement();

					drawingWriter.WriteStartElement("a:stretch");
					drawingWriter.WriteStartElement("a:fillRect");
					drawingWriter.WriteEndElement();
					drawingWriter.WriteEndElement();
					drawingWriter.WriteEndElement();

					drawingWriter.WriteStartElement("xdr:spPr");
					drawingWriter.WriteStartElement("a:prstGeom");
					drawingWriter.WriteAttributeString("prst", "rect");
					drawingWriter.WriteEndElement();
					drawingWriter.WriteEndElement();

					drawingWriter.WriteEndElement();

					//Client data
					drawingWriter.WriteStartElement("xdr:clientData");
					drawingWriter.WriteEndElement();

					drawingWriter.WriteEndElement();

					pictureCounter++; id++;

					if (newPicture_imagePathNotExist)
						this.WriteImage(pic, picturePath);
				}

				// Write drawing parts from template.
				this.WriteDrawingPartsFromTemplate(tagData, drawingWriter);

				if (tagData != null && tagData.DrawingPath != null)
				{
					// At last loop remove old relationships (used in drawing template) from document.
					if (--tagData.DrawingPathTemporalyCounter == 0)
						this.sourceParts.Remove(tagData.DrawingPath);
				}

				drawingWriter.WriteEndElement();//wsDr
				drawingRelationshipCollection.SaveRels(drawingPath, this.builder);
			} //try
			finally
			{
				drawingWriter.Close();
			} //try-finally
		}

		/// <summary>
		/// Writes AnchorCell to writer.
		/// </summary>
		/// <param name="cell">Cell to write.</param>
		/// <param name="writer">Writer.</param>
		private void WriteAnchorCell(AnchorCell cell, XmlTextWriter writer)
		{
			writer.WriteStartElement("xdr:col");
			writer.WriteString(cell.Column.Index.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("xdr:colOff");
			writer.WriteString(cell.ColumnOffset.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("xdr:row");
			writer.WriteString(cell.Row.Index.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("xdr:rowOff");
			writer.WriteString(cell.RowOffset.ToString());
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes image to package.
		/// </summary>
		/// <param name="picture">Picture to write.</param>
		/// <param name="picPath">Path where picture is store.</param>
		private void WriteImage(ExcelPicture picture, string picPath)
		{
			string ex = Path.GetExtension(picPath);

			picture.ImageStream.Seek(0, SeekOrigin.Begin);
			Stream outStreamImage = this.builder.CreatePart(picPath, "image/" + ex.Substring(1));

			try
			{
				Utilities.CopyStream(picture.ImageStream, outStreamImage);
			}
			finally
			{
				outStreamImage.Close();
			}
		}

		/// <summary>
		/// Writes page margins.
		/// </summary>
		/// <param name="po">PrintOptions to write from.</param>
		/// <param name="writer">Writer.</param>
		private void WritePageMargins(ExcelPrintOptions po, XmlTextWriter writer)
		{
			writer.WriteStartElement("pageMargins");
			writer.WriteAttributeString("left", po.LeftMargin.ToString("G17", CultureInfo.InvariantCulture));
			writer.WriteAttributeString("right", po.RightMargin.ToString("G17", CultureInfo.InvariantCulture));
			writer.WriteAttributeString("top", po.TopMargin.ToString("G17", CultureInfo.InvariantCulture));
			writer.WriteAttributeString("bottom", po.BottomMargin.ToString("G17", CultureInfo.InvariantCulture));
			writer.WriteAttributeString("header", po.HeaderMargin.ToString("G17", CultureInfo.InvariantCulture));
			writer.WriteAttributeString("footer", po.FooterMargin.ToString("G17", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes page preferences.
		/// </summary>
		/// <param name="po">PrintOptions to write from.</param>
		/// <param name="writer">Writer.</param>
		private void WritePageSetup(ExcelPrintOptions po, XmlTextWriter writer)
		{
			writer.WriteStartElement("pageSetup");

			if (po.PrintBlackWhite) writer.WriteAttributeString("blackAndWhite", "1");
			if (po.DraftQuality) writer.WriteAttributeString("draft", "1");
			if (po.UseStartPageNumber) writer.WriteAttributeString("useFirstPageNumber", "1");

			if (po.Portrait) writer.WriteAttributeString("orientation", "portrait");
			else writer.WriteAttributeString("orientation", "landscape");

			if (po.PrintCellNotes)
			{
				if (po.PrintNotesSheetEnd) writer.WriteAttributeString("cellComments", "atEnd");
				else writer.WriteAttributeString("cellComments", "asDisplayed");
			}

			if (po.PrintPagesInRows) writer.WriteAttributeString("pageOrder", "overThenDown");

			writer.WriteAttributeString("scale", po.AutomaticPageBreakScalingFactor.ToString());
			writer.WriteAttributeString("paperSize", po.PaperSize.ToString());
			writer.WriteAttributeString("firstPageNumber", po.StartPageNumber.ToString());
			writer.WriteAttributeString("fitToWidth", po.FitWorksheetWidthToPages.ToString());
			writer.WriteAttributeString("fitToHeight", po.FitWorksheetHeightToPages.ToString());
			writer.WriteAttributeString("horizontalDpi", po.PrintResolution.ToString());
			writer.WriteAttributeString("verticalDpi", po.VerticalPrintResolution.ToString());
			writer.WriteAttributeString("copies", po.NumberOfCopies.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes worksheet view settings.
		/// </summary>
		/// <param name="ws">Worksheet.</param>
		/// <param name="writer">Writer.</param>
		private void WriteWorksheetViewSettings(ExcelWorksheet ws, XmlTextWriter writer)
		{
			writer.WriteStartElement("sheetViews");
			writer.WriteStartElement("sheetView");

			if (ws.Equals(this.excelFile.Worksheets.ActiveWorksheet))
				writer.WriteAttributeString("tabSelected", "1");

			writer.WriteAttributeString("workbookViewId", "0");
			writer.WriteAttributeString("topLeftCell", CellRange.RowColumnToPosition(ws.ViewOptions.FirstVisibleRow, ws.ViewOptions.FirstVisibleColumn));
			writer.WriteAttributeString("zoomScaleNormal", ws.ViewOptions.Zoom.ToString());
			writer.WriteAttributeString("zoomScaleSheetLayoutView", ws.ViewOptions.PageBreakViewZoom.ToString());

			if (ws.ViewOptions.ShowFormulas) writer.WriteAttributeString("showFormulas", "1");
			if (!ws.ViewOptions.ShowGridLines) writer.WriteAttributeString("showGridLines", "0");
			if (!ws.ViewOptions.ShowSheetHeaders) writer.WriteAttributeString("showRowColHeaders", "0");
			if (!ws.ViewOptions.ShowZeroValues) writer.WriteAttributeString("showZeros", "0");
			if (ws.ViewOptions.ShowColumnsFromRightToLeft) writer.WriteAttributeString("rightToLeft", "1");
			if (!ws.ViewOptions.ShowOutlineSymbols) writer.WriteAttributeString("showOutlineSymbols", "0");

			if (ws.ViewOptions.ShowInPageBreakPreview)
			{
				writer.WriteAttributeString("zoomScale", ws.ViewOptions.PageBreakViewZoom.ToString());
				writer.WriteAttributeString("view", "pageBreakPreview");
			}
			else
			{
				writer.WriteAttributeString("zoomScale", ws.ViewOptions.Zoom.ToString());
				writer.WriteAttributeString("view", "normal");
			}

			string activePane = null;
			if (ws.HasSplitOrFreezePanes)
			{
				WorksheetPanes panes = ws.Panes;

				writer.WriteStartElement("pane");
				if (panes.XSplit != 0) writer.WriteAttributeString("xSplit", panes.XSplit.ToString());
				if (panes.YSplit != 0) writer.WriteAttributeString("ySplit", panes.YSplit.ToString());
				if (panes.TopLeftCell != null) writer.WriteAttributeString("topLeftCell", panes.TopLeftCell);
				activePane = FirstCharToLower(panes.ActivePane.ToString());
				writer.WriteAttributeString("activePane", activePane);
				writer.WriteAttributeString("state", FirstCharToLower(panes.State.ToString()));
				writer.WriteEndElement(); // Pane
			}

			// Write only one selected cell reference.
			CellRange selectedCellRange = ws.selectedCells;
			if (selectedCellRange != null)
			{
				writer.WriteStartElement("selection");
				if (activePane != null)
					writer.WriteAttributeString("pane", activePane);
				writer.WriteAttributeString("activeCell", selectedCellRange.StartPosition);

				string cellRange = (selectedCellRange.Width == 1 && selectedCellRange.Height == 1)
					? selectedCellRange.StartPosition : selectedCellRange.StartPosition + ":" + selectedCellRange.EndPosition;
				writer.WriteAttributeString("sqref", cellRange);
				writer.WriteEndElement(); // Selection
			}

			writer.WriteEndElement(); // SheetView
			writer.WriteEndElement(); // SheetViews
		}

		/// <summary>
		/// Writes merged ranges from worksheet.
		/// </summary>
		/// <param name="values">Merged ranges to write.</param>
		/// <param name="writer">Writer.</param>
		private static void WriteMergedRangesIfNeeded(ICollection values, XmlTextWriter writer)
		{
			if (values.Count > 0)
			{
				writer.WriteStartElement("mergeCells");
				writer.WriteAttributeString("count", values.Count.ToString());
				string cellRange;
				foreach (MergedCellRange mc in values)
				{
					cellRange = mc.StartPosition + ":" + mc.EndPosition;
					writer.WriteStartElement("mergeCell");
					writer.WriteAttributeString("ref", cellRange);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Removes all source parts equal matchContentType content if matchWholeContentTypeString is true. 
		/// Otherwise startsWith content is examined.
		/// </summary>
		/// <param name="removeContentType">Content type to remove.</param>
		/// <param name="matchWholeContentTypeString">True to examine whole string.</param>
		private void RemoveContentTypeFromTemplate(string removeContentType, bool matchWholeContentTypeString)
		{
			Hashtable newSourceParts = new Hashtable();
			foreach (DictionaryEntry entry in this.sourceParts)
			{
				string key = (string)entry.Key;
				string value = (string)entry.Value;

				if (value != removeContentType)
				{
					if (matchWholeContentTypeString || !value.StartsWith(removeContentType))
						newSourceParts.Add(key, value);
				}
			}

			this.sourceParts = newSourceParts;
		}

		/// <summary>
		/// Writes column collection.
		/// </summary>
		/// <param name="ws">Worksheet to get columns from.</param>
		/// <param name="writer">Writer.</param>
		private void WriteColumnInfosIfNeeded(ExcelWorksheet ws, XmlTextWriter writer)
		{
			int worksheetColumnsCount = ws.Columns.Count;
			ArrayList columnsToWrite = new ArrayList();
			for (int i = 0; i < worksheetColumnsCount; i++)
			{
				ExcelColumn ec = ws.Columns[i];
				if (ec.Width != ws.DefaultColumnWidth ||
					ec.OutlineLevel > 0 || ec.Collapsed || ec.Hidden ||
					!ec.IsStyleDefault)
					columnsToWrite.Add(i);
			}

			if (columnsToWrite.Count > 0)
			{
				writer.WriteStartElement("cols");
				foreach (int i in columnsToWrite)
				{
					ExcelColumn ec = ws.Columns[i];
					writer.WriteStartElement("col");

					string number = (i + 1).ToString();
					writer.WriteAttributeString("min", number);
					writer.WriteAttributeString("max", number);

					float trueWidth = (float)ec.Width / 256;
					writer.WriteAttributeString("width", trueWidth.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("customWidth", "1");

					WriteHiddenOutlineCollapsedIfNeeded(writer, ec, ws.ViewOptions, ws.Columns.MaxOutlineLevel);
					if (!ec.IsStyleDefault)
						this.WriteCellStyle("style", ec.Style, writer);

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes worksheet data.
		/// </summary>
		/// <param name="ws">Worksheet.</param>
		/// <param name="writer">Writer.</param>
		private void WriteWorksheetData(ExcelWorksheet ws, XmlTextWriter writer)
		{
			writer.WriteStartElement("sheetData");
			int rowsCount = ws.Rows.Count;
			for (int i = 0; i < rowsCount; i++)
			{
				ExcelRow row = ws.Rows[i];
				ExcelCellCollection cells = row.AllocatedCells;

				// Do not include unused columns.
				int cellsCount = row.CellCount;

				writer.WriteStartElement("row");

				writer.WriteAttributeString("r", ExcelRowCollection.RowIndexToName(i));
				if (!row.IsHeightDefault)
				{
					writer.WriteAttributeString("ht", (row.Height / 20.0f).ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("customHeight", "1");
				}

				WriteHiddenOutlineCollapsedIfNeeded(writer, row, ws.ViewOptions, ws.Rows.MaxOutlineLevel);

				if (!row.IsStyleDefault)
				{
					writer.WriteAttributeString("customFormat", "1");
					this.WriteCellStyle("s", row.Style, writer);
				}

				for (int j = 0; j < cellsCount; j++)
				{
					if (cells[j].HasComment)
					{
						CommentShape shape = cells[j].Comment.Shape;
						string commentAuthor = shape.Author;

						// Set excist in comment. Is set only if user does not set it.
						shape.Row = i;
						shape.Column = j;

						// Adds comment author.
						if (!this.commentAuthorList.Contains(commentAuthor)) this.commentAuthorList.Add(commentAuthor);
					}

					if (cells[j].HasHyperlink)
					{
						SpreadsheetHyperlink hyper = cells[j].Hyperlink;
						hyper.Row = i;
						hyper.Column = j;
					}

					this.WriteCellIfNeeded(cells[j], i, j, writer);
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes hidden, outline level and collapsed attributes if needed.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="item">Item containing info.</param>
		private static void WriteHiddenOutlineCollapsedIfNeeded(XmlTextWriter writer, ExcelColumnRowBase item,
			ExcelViewOptions viewOptions, int maxOutlineLevel)
		{
			if (item.OutlineLevel > 0) writer.WriteAttributeString("outlineLevel", item.OutlineLevel.ToString());
			if (item.Collapsed) writer.WriteAttributeString("collapsed", "1");
			if (item.Hidden) writer.WriteAttributeString("hidden", "1");
		}

		/// <summary>
		/// Writes cell if it contains data.
		/// </summary>
		/// <param name="cell">Cell to write.</param>
		/// <param name="row">Row index.</param>
		/// <param name="column">Column index.</param>
		/// <param name="writer">Writer.</param>
		private void WriteCellIfNeeded(ExcelCell cell, int row, int column, XmlTextWriter writer)
		{
			object value;
			CellStyle cellStyle;
			string formulaString;

			MergedCellRange mergedCell = (MergedCellRange)cell.MergedRange;
			if (mergedCell != null)
			{
				// Only first merged cell is added on sheet others are thrown away.
				// Also only value and style from first are preserved also on origin cell.
				if (row == mergedCell.FirstRowIndex && column == mergedCell.FirstColumnIndex)
				{
					value = mergedCell.Value;
					formulaString = mergedCell.Formula;
				}
				else
				{
					value = null;
					formulaString = null;
				}

				cellStyle = mergedCell.StyleResolved(row, column);
			}
			else
			{
				value = cell.Value;
				if (cell.IsStyleDefault)
				{
					cellStyle = null;
				}
				else
				{
					cellStyle = cell.Style;
				}

				formulaString = cell.Formula;
			}

			// Cells that end up with no style, value or formula are not written at all.
			cellStyle = CellStyle.CalculateFinalCellStyle(cell.Parent, row, column, mergedCell, value, cellStyle);
			if (cellStyle != null || value != null || formulaString != null)
			{
				writer.WriteStartElement("c");
				writer.WriteAttributeString("r", CellRange.RowColumnToPosition(row, column));

				// Write cell style if needed.
				if (cellStyle != null)
					this.WriteCellStyle("s", cellStyle, writer);

				string strVal = null;

				// Write cell data if needed.
				if (value != null)
				{
					string typeStr;
					this.CreateCellArguments(value, out typeStr, out strVal);
					if (typeStr != null) writer.WriteAttributeString("t", typeStr);
				}

				if (formulaString != null) this.WriteFormula(formulaString, writer);

				if (strVal != null) writer.WriteElementString("v", strVal);

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes cell style index based on previous calculations.
		/// </summary>
		/// <param name="attributeName">Name of attribute to store index.</param>
		/// <param name="cellStyle">Cell style stucture to extract style data.</param>
		/// <param name="writer">Writer.</param>
		private void WriteCellStyle(string attributeName, CellStyle cellStyle, XmlTextWriter writer)
		{
			writer.WriteAttributeString(attributeName, this.GetCellStyleIndex(cellStyle).ToString());
		}

		/// <summary>
		/// Gets correct CellStyleIndexes and calculates them if element.Indexes are set to null.
		/// </summary>
		/// <param name="cellStyle">CellStyle to get indexes from.</param>
		/// <returns>Correct indexes.</returns>
		private int GetCellStyleIndex(CellStyle cellStyle)
		{
			CellStyleData element = cellStyle.Element;
			// Refresh cell style index value for current element if is needed..
			if (element.Indexes == null)
				this.CreateCellStyleIndexes(element);

			return element.Indexes.CellStyleIndex;
		}

		/// <summary>
		/// Creates indexes for specified cell style element.
		/// </summary>
		/// <param name="element">Cell style to make calculations for.</param>
		private void CreateCellStyleIndexes(CellStyleData element)
		{
			CellStyleDataIndexes indexes = new CellStyleDataIndexes();
			// Cell style
			this.cellStyles.Add(element);
			indexes.CellStyleIndex = this.cellStyles.Count - 1;

			// Font
			indexes.FontIndex = this.fonts.Add(element.FontData);

			// Number format
			indexes.NumberFormatIndex = element.NumberFormat.Length == 0 ? 0 :
				this.numberFormats.Add(element.NumberFormat);

			// Fill pattern
			FillPatternData fPData = new FillPatternData(element.PatternStyle,
				element.PatternForegroundColor, element.PatternBackgroundColor);
			indexes.FillPatternIndex = this.fillPatterns.Add(fPData);

			BordersData bData = new BordersData(element.BorderColor, element.BorderStyle, element.BordersUsed);
			indexes.BordersIndex = this.borders.Add(bData);

			element.Indexes = indexes;
		}

		/// <summary>
		/// Creates cell value as type and string values.
		/// </summary>
		/// <param name="val">Value we want to return as SX string.</param>
		/// <param name="typeStr">Return input string type.</param>
		/// <param name="strVal">Return inner text value.</param>
		private void CreateCellArguments(object val, out string typeStr, out string strVal)
		{
			typeStr = null;

			if (val is Enum)
				val = val.ToString();

			switch (Type.GetTypeCode(val.GetType()))
			{
				case TypeCode.Int64:
					// Longs beyond plus or minus 10^15 may not survive a round trip through a
					// double. They fall through to default and are stored as shared strings.
					if (((long)val) < XlsxWriteDirector.MinValueWithoutLoss || ((long)val) > XlsxWriteDirector.MaxValueWithoutLoss)
						goto default;
					// Longs in range are written as plain integer text, the same as the narrower
					// integer types.
					goto case TypeCode.Int32;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
					strVal = val.ToString();
					break;
				case TypeCode.Single:
					float valF = (float)val;
					// Non-finite values cannot be written as numbers. They are stored as the #NUM!
					// error instead.
					if (float.IsNaN(valF) || float.IsNegativeInfinity(valF) || float.IsPositiveInfinity(valF))
					{
						typeStr = "e";
						strVal = "#NUM!";
					}
					else
						strVal = valF.ToString(CultureInfo.InvariantCulture);
					break;
				case TypeCode.Double:
					double valD = (double)val;
					if (double.IsNaN(valD) || double.IsNegativeInfinity(valD) || double.IsPositiveInfinity(valD))
					{
						typeStr = "e";
						strVal = "#NUM!";
					}
					else
					{
						strVal = valD.ToString("G17", CultureInfo.InvariantCulture);
					}

					break;
				case TypeCode.Decimal:
					decimal valM = (decimal)val;
					// Resets a negative decimal zero to plain zero so the value is written as "0"
					// rather than with a minus sign.
					if (valM == 0.0m) valM = 0.0m;
					strVal = valM.ToString(CultureInfo.InvariantCulture);
					break;
				case TypeCode.Boolean:
					typeStr = "b";
					strVal = (bool)val ? "1" : "0";
					break;
				case TypeCode.String:
					typeStr = "s";
					// Strings are stored as indexes into the shared-string table, and duplicates
					// reuse an existing index. That table is written after all sheets, so the
					// sheets must be written first.
					int sI = this.strings.Add((string)val);
					strVal = sI.ToString(CultureInfo.InvariantCulture);
					break;
				case TypeCode.DateTime:
					val = XLSFileWriter.GetEncodedDateTime((DateTime)val, this.excelFile.Use1904DateSystem);
					// Dates are stored as serial numbers and written through the double branch.
					// The serial depends on the workbook's 1900 or 1904 date system.
					goto case TypeCode.Double;
				case TypeCode.DBNull:
					strVal = typeStr = null;
					break;
				// Any other type is stored by its ToString() text as a shared string.
				default:
					val = val.ToString();
					goto case TypeCode.String;
			}
		}

		/// <summary>
		/// Writes formula element.
		/// </summary>
		/// <param name="cellFormula">Formula to write.</param>
		/// <param name="writer">Writer.</param>
		private void WriteFormula(string cellFormula, XmlTextWriter writer)
		{
			// Drops the leading "=" because the f element stores the formula without it.
			string formula = cellFormula.Substring(1);
			writer.WriteStartElement("f");
			writer.WriteAttributeString("ca", "1");
			writer.WriteString(formula);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes shallow node from given reader to given writer.
		/// Method should be used extremely carefully because it takes only attributes (not childs).
		/// </summary>
		/// <param name="reader">XmlReader that contains a element to write.</param>
		/// <param name="writer">XmlWriter that New element to write.</param>
		/// <param name="defaultNamespace">Default namespace.</param>
		private static void WriteShallowNode(XmlReader reader, XmlWriter writer, string defaultNamespace)
		{
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
					// Elements in the default namespace get an empty prefix so they do not gain a
					// redundant prefix.
					writer.WriteStartElement(reader.NamespaceURI == defaultNamespace ? string.Empty : reader.Prefix,
						reader.LocalName, reader.NamespaceURI);
					bool isEmptyElement = reader.IsEmptyElement;
					// Write attributes.
					while (reader.MoveToNextAttribute())
					{
						if (reader.Value == defaultNamespace && reader.Prefix == "xmlns")
						{
							writer.WriteAttributeString("xmlns", defaultNamespace);
						}
						else
						{
							writer.WriteAttributeString(reader.LocalName, reader.NamespaceURI, reader.Value);
						}
					}

					if (isEmptyElement) writer.WriteEndElement();
					break;

				case XmlNodeType.Text:
					writer.WriteString(reader.Value);
					break;

				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
					writer.WriteWhitespace(reader.Value);
					break;

				case XmlNodeType.CDATA:
					writer.WriteCData(reader.Value);
					break;

				case XmlNodeType.EntityReference:
					writer.WriteEntityRef(reader.Name);
					break;

				case XmlNodeType.ProcessingInstruction:
				case XmlNodeType.XmlDeclaration:
					// Only reached for the XML declaration and processing instructions. The
					// declaration is written in its original form.
					writer.WriteProcessingInstruction(reader.Name, reader.Value);
					break;

				case XmlNodeType.DocumentType:
					writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"),
						reader.GetAttribute("SYSTEM"), reader.Value);
					break;

				case XmlNodeType.Comment:
					writer.WriteComment(reader.Value);
					break;

				case XmlNodeType.EndElement:
					writer.WriteFullEndElement();
					break;
			}
		}

		/// <summary>
		/// Writes workbook.xml from template with current sheets, views and defined names.
		/// </summary>
		/// <param name="sheets">Worksheets to write.</param>
		/// <param name="rids">Relationship ids of worksheets.</param>
		private void AddToWorkbookXml(ExcelWorksheetCollection sheets, string[] rids)
		{
			string workbookPath = XlsxDirector.workbookXmlPath;
			Stream outStream = this.builder.CreatePart(workbookPath, this.ResolveWorkbookContentType());
			this.sourceParts.Remove(workbookPath);
			Stream inStream = this.excelFile.preservedXlsx.GetPart(workbookPath);

			using (XmlTextReader reader = new XmlTextReader(inStream))
			using (XmlTextWriter writer = new XmlTextWriter(outStream, new UTF8Encoding(false)))
			{
				reader.XmlResolver = null;
				bool definedNamesWritten = false;

				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.LocalName)
						{
							case "sheets":
								WriteSheetsCollectionToWorkbook(sheets, rids, reader, writer);
								// The sheets element and its children are rebuilt from the
								// collection; the template sheet list is consumed and dropped.
								continue;

							case "workbookView":
								writer.WriteStartElement("workbookView");
								int firstSheet = FirstVisibleSheetIndex(sheets);
								if (firstSheet > 0) writer.WriteAttributeString("firstSheet", firstSheet.ToString());
								int activeTab = sheets.GetActiveWorksheetIndex();
								writer.WriteAttributeString("activeTab", activeTab.ToString());
								writer.WriteEndElement();
								continue;

							case "definedNames":
								WriteDefinedNamesPart(sheets, reader, writer, false);
								definedNamesWritten = true;
								continue;

							case "workbookPr":
								writer.WriteStartElement("workbookPr");
								if (this.excelFile.Use1904DateSystem) writer.WriteAttributeString("date1904", "1");
								// Copies other template attributes and replaces date1904 with the
								// current setting.
								while (reader.MoveToNextAttribute())
								{
									if (reader.Name != "date1904")
										writer.WriteAttributeString(reader.LocalName, reader.NamespaceURI, reader.Value);
								}
								writer.WriteEndElement();
								continue;
						}

						// definedNames must come before these elements by schema order. It is
						// emitted just before the first of them if the template had none.
						if (!definedNamesWritten && IsElementAfterDefinedNames(reader))
						{
							WriteDefinedNamesPart(sheets, reader, writer, true);
							definedNamesWritten = true;
						}

						WriteShallowNode(reader, writer, XlsxDirector.xmlnsMainSchema);
					}
					else
					{
						// If the template had none of the later elements, definedNames goes just
						// before the closing workbook tag.
						if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "workbook" && !definedNamesWritten)
						{
							WriteDefinedNamesPart(sheets, reader, writer, true);
							definedNamesWritten = true;
						}

						WriteShallowNode(reader, writer, XlsxDirector.xmlnsMainSchema);
					}
				}

				if (!definedNamesWritten)
					WriteDefinedNamesPart(sheets, reader, writer, true);
			}
		}

		/// <summary>
		/// Gets unique sheet ids, preserving ids from template where possible.
		/// </summary>
		/// <param name="sheets">Worksheets.</param>
		/// <returns>Sheet ids.</returns>
		private static int[] GetSheetIds(ExcelWorksheetCollection sheets)
		{
			int maxSheetId = 0;
			int[] sheetIds = new int[sheets.Count];
			for (int i = 0; i < sheetIds.Length; i++)
				sheetIds[i] = -1;

			Dictionary<int, object> usedSheetIds = new Dictionary<int, object>();
			for (int i = 0; i < sheetIds.Length; i++)
			{
				XlsxSheetPreservationData tagData = sheets[i].Tag as XlsxSheetPreservationData;
				if (tagData != null)
				{
					int sheetId = tagData.SheetId;
					// A template sheet id is kept only the first time it appears. Duplicates and
					// new sheets get ids above the highest kept one.
					if (!usedSheetIds.ContainsKey(sheetId))
					{
						sheetIds[i] = sheetId;
						usedSheetIds.Add(sheetId, null);
						if (sheetId > maxSheetId) maxSheetId = sheetId;
					}
				}
			}

			for (int i = 0; i < sheetIds.Length; i++)
			{
				if (sheetIds[i] == -1) sheetIds[i] = ++maxSheetId;
			}

			return sheetIds;
		}

		/// <summary>
		/// Gets content type of workbook part.
		/// </summary>
		/// <returns>Workbook content type.</returns>
		private string ResolveWorkbookContentType()
		{
			XlsxType? type = this.Options.Type;
			if (type.HasValue)
			{
				switch (type.Value)
				{
					case XlsxType.Xlsx:
						return XlsxDirector.workbookContentType;
					case XlsxType.Xlsm:
						return "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
					case XlsxType.Xltm:
						return "application/vnd.ms-excel.template.macroEnabled.main+xml";
					case XlsxType.Xltx:
						return "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
				}
			}

			XlsxExcelFilePreservationData efTag = this.excelFile.Tag as XlsxExcelFilePreservationData;
			string contentType = efTag != null && efTag.WorkbookContentType != null ? efTag.WorkbookContentType : XlsxDirector.workbookContentType;
			// With no explicit type chosen, a template workbook is saved as a regular workbook, or
			// a macro-enabled one if that was the source.
			if (contentType.IndexOf(".template.") != -1)
				contentType = contentType.Replace(".template.", ".sheet.");

			return contentType;
		}

		/// <summary>
		/// Checks whether current element comes after definedNames element in workbook.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <returns>True if element comes after definedNames.</returns>
		private static bool IsElementAfterDefinedNames(XmlTextReader reader)
		{
			switch (reader.Name)
			{
				case "calcPr":
				case "oleSize":
				case "customWorkbookViews":
				case "pivotCaches":
				case "smartTagPr":
				case "smartTagTypes":
				case "webPublishing":
				case "fileRecoveryPr":
				case "webPublishObjects":
				case "extLst":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Gets index of first visible sheet.
		/// </summary>
		/// <param name="sheets">Worksheets.</param>
		/// <returns>Index of first visible sheet or -1 if there is none.</returns>
		private static int FirstVisibleSheetIndex(ExcelWorksheetCollection sheets)
		{
			int index = 0;
			for (int i = 0; i < sheets.Count; i++)
			{
				if (sheets[i].Visibility == SheetVisibility.Visible) break;
				index++;
			}

			// If all sheets are hidden, -1 is returned and no firstSheet attribute is written.
			if (index >= sheets.Count) return -1;

			return index;
		}

		/// <summary>
		/// Writes sheets element to workbook, skipping sheets from template.
		/// </summary>
		/// <param name="sheets">Worksheets.</param>
		/// <param name="rids">Relationship ids of worksheets.</param>
		/// <param name="reader">Reader.</param>
		/// <param name="writer">Writer.</param>
		private static void WriteSheetsCollectionToWorkbook(ExcelWorksheetCollection sheets, string[] rids, XmlTextReader reader, XmlTextWriter writer)
		{
			writer.WriteStartElement("sheets");

			// Skip sheets from template.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "sheets") break;
			}

			int[] sheetIds = GetSheetIds(sheets);
			for (int i = 0; i < rids.Length; i++)
			{
				ExcelWorksheet sheet = sheets[i];
				writer.WriteStartElement("sheet");
				writer.WriteAttributeString("name", sheets[i].Name);
				writer.WriteAttributeString("sheetId", sheetIds[i].ToString());
				writer.WriteAttributeString("r:id", rids[i]);
				if (sheet.Visibility != SheetVisibility.Visible)
					writer.WriteAttributeString("state", sheet.Visibility == SheetVisibility.Hidden ? "hidden" : "veryHidden");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes definedNames element, skipping defined names from template if needed.
		/// </summary>
		/// <param name="sheets">Worksheets.</param>
		/// <param name="reader">Reader.</param>
		/// <param name="writer">Writer.</param>
		/// <param name="skipTemplateReading">True if template definedNames should not be read.</param>
		private static void WriteDefinedNamesPart(ExcelWorksheetCollection sheets, XmlTextReader reader, XmlTextWriter writer, bool skipTemplateReading)
		{
			int sheetIndex = 0;

			if (!skipTemplateReading)
			{
				// An empty definedNames element has no end tag, so nothing is read past it.
				if (!(reader.Name == "definedNames" && reader.IsEmptyElement))
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "definedNames") break;
					}
				}
			}

			writer.WriteStartElement("definedNames");

			foreach (ExcelWorksheet sheet in sheets)
			{
				foreach (NamedRange namedRange in sheet.NamedRanges)
				{
					// Sheet names are quoted, with embedded quotes doubled. For example, sheet O'K
					// with range A1:B2 gives 'O''K'!$A$1:$B$2.
					string rangeString = "'" + namedRange.Range.Parent.Name.Replace("'", "''") + "'!$"
						+ ExcelColumnCollection.ColumnIndexToName(namedRange.Range.FirstColumnIndex) + "$"
						+ ExcelRowCollection.RowIndexToName(namedRange.Range.FirstRowIndex) + ":$"
						+ ExcelColumnCollection.ColumnIndexToName(namedRange.Range.LastColumnIndex) + "$"
						+ ExcelRowCollection.RowIndexToName(namedRange.Range.LastRowIndex);
					WriteDefinedName(writer, rangeString, sheetIndex, namedRange.Name, namedRange.GlobalName);
				}

				sheetIndex++;
			}

			foreach (DefinedName definedName in sheets.Parent.DefinedNames)
			{
				bool globalName = true;
				int localSheetIndex = definedName.LocalSheetIndex;
				if (definedName.LocalSheetIndex != -1) globalName = false;

				// Names scoped to a sheet index beyond the sheet count are dropped.
				if (globalName || localSheetIndex < sheets.Count)
					WriteDefinedName(writer, definedName.Value, definedName.LocalSheetIndex, definedName.Name, globalName);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes definedName element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="rangeString">Range reference.</param>
		/// <param name="sheetIndex">Local sheet index.</param>
		/// <param name="nameOfDefinedName">Name.</param>
		/// <param name="globalName">True if name is global.</param>
		private static void WriteDefinedName(XmlTextWriter writer, string rangeString, int sheetIndex, string nameOfDefinedName, bool globalName)
		{
			writer.WriteStartElement("definedName");
			writer.WriteAttributeString("name", nameOfDefinedName);
			if (!globalName) writer.WriteAttributeString("localSheetId", sheetIndex.ToString());
			writer.WriteString(rangeString);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes shared strings part.
		/// </summary>
		private void WriteSharedStrings()
		{
			Stream outStream = this.builder.CreatePart(XlsxDirector.sharedStringsXmlPath, XlsxDirector.stringsContentType);
			this.sourceParts.Remove(XlsxDirector.sharedStringsXmlPath);
			XmlTextWriter writer = new XmlTextWriter(outStream, new UTF8Encoding(false));

			try
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement("sst");
				writer.WriteAttributeString("xmlns", XlsxDirector.xmlnsMainSchema);

				string count = this.strings.Count.ToString();
				writer.WriteAttributeString("count", count);
				// Every string is unique in the table, so count equals uniqueCount.
				writer.WriteAttributeString("uniqueCount", count);

				foreach (string str in this.strings)
				{
					writer.WriteStartElement("si");
					string text = WriteOpenXMLString(str);
					writer.WriteStartElement("t");

					if (text.Length > 0)
					{
						// Leading or trailing whitespace needs xml:space="preserve", or readers
						// trim it.
						if (char.IsWhiteSpace(text, 0) || char.IsWhiteSpace(text, text.Length - 1))
							writer.WriteAttributeString("xml:space", "preserve");
					}

					writer.WriteString(text);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
			finally
			{
				writer.Close();
			}
		}

		/// <summary>
		/// Writes styles part.
		/// </summary>
		private void WriteStyles()
		{
			Stream outStream = this.builder.CreatePart(XlsxDirector.stylesXmlPath, XlsxDirector.stylesXmlContentType);
			this.sourceParts.Remove(XlsxDirector.stylesXmlPath);
			XmlTextWriter writer = new XmlTextWriter(outStream, new UTF8Encoding(false));

			try
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement("styleSheet");
				writer.WriteAttributeString("xmlns", XlsxDirector.xmlnsMainSchema);

				this.WriteNumberFormats(writer);
				this.WriteFonts(writer);
				this.WriteFills(writer);
				this.WriteBorders(writer);
				this.WriteCellStyleXfs(writer);
				this.WriteCellXfs(writer);
				this.WriteCellStyles(writer);
				this.WriteDxfsIfNeeded(writer);
				this.WriteTableStyles(writer);
				this.WritePreservedColors(writer);
				this.WriteStyleExtLstIfNeeded(writer);

				writer.WriteEndElement();
			}
			finally
			{
				writer.Close();
			}
		}

		/// <summary>
		/// Writes preserved extLst element of styles.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteStyleExtLstIfNeeded(XmlTextWriter writer)
		{
			XlsxExcelFilePreservationData efTag = this.excelFile.Tag as XlsxExcelFilePreservationData;
			if (efTag != null)
				Utilities.WriteRawDataIfNeeded(efTag.ExtLstOuterString, writer);
		}

		/// <summary>
		/// Writes preserved dxfs element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteDxfsIfNeeded(XmlTextWriter writer)
		{
			XlsxExcelFilePreservationData efTag = this.excelFile.Tag as XlsxExcelFilePreservationData;
			if (efTag != null && efTag.DxfsStyleOuterString != null)
				Utilities.WriteRawDataIfNeeded(efTag.DxfsStyleOuterString, writer);
		}

		/// <summary>
		/// Writes custom number formats.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteNumberFormats(XmlTextWriter writer)
		{
			// Custom number formats start at index 164.
			int customCount = this.numberFormats.Count - 164;
			if (customCount <= 0) return;

			writer.WriteStartElement("numFmts");
			writer.WriteAttributeString("count", customCount.ToString());

			for (int i = 164; i < this.numberFormats.Count; i++)
			{
				string formatCode = (string)this.numberFormats[i];
				writer.WriteStartElement("numFmt");
				writer.WriteAttributeString("numFmtId", i.ToString());
				writer.WriteAttributeString("formatCode", formatCode);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes fonts.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteFonts(XmlTextWriter writer)
		{
			writer.WriteStartElement("fonts");
			writer.WriteAttributeString("count", this.fonts.Count.ToString());

			foreach (ExcelFontData font in this.fonts)
			{
				writer.WriteStartElement("font");

				// Only weight 700 is written as bold; other weights become normal.
				if (font.Weight == 700)
				{
					writer.WriteStartElement("b");
					writer.WriteEndElement();
				}

				if (font.Italic)
				{
					writer.WriteStartElement("i");
					writer.WriteEndElement();
				}

				if (font.Strikeout)
				{
					writer.WriteStartElement("strike");
					writer.WriteEndElement();
				}

				if (font.UnderlineStyle != UnderlineStyle.None)
				{
					writer.WriteStartElement("u");
					if (font.UnderlineStyle != UnderlineStyle.Single)
						writer.WriteAttributeString("val", FirstCharToLower(font.UnderlineStyle.ToString()));
					writer.WriteEndElement();
				}

				if (font.ScriptPosition != ScriptPosition.Normal)
				{
					writer.WriteStartElement("vertAlign");
					writer.WriteAttributeString("val", FirstCharToLower(font.ScriptPosition.ToString()));
					writer.WriteEndElement();
				}

				writer.WriteStartElement("sz");
				// Font size is stored in twentieths of a point. For example, 220 becomes 11.
				double size = font.Size / 20.0;
				writer.WriteAttributeString("val", size.ToString(CultureInfo.InvariantCulture));
				writer.WriteEndElement();

				this.WriteColorElement(writer, "color", font.Color, Color.Black);

				writer.WriteStartElement("name");
				writer.WriteAttributeString("val", font.Name);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes color element if color differs from default color.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="elementName">Element name.</param>
		/// <param name="color">Color.</param>
		/// <param name="defaultColor">Default color.</param>
		private void WriteColorElement(XmlTextWriter writer, string elementName, Color color, Color defaultColor)
		{
			if (color.ToArgb() != defaultColor.ToArgb())
			{
				writer.WriteStartElement(elementName);
				writer.WriteAttributeString("rgb", Utilities.ColorToArgbString(color));
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes fills.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteFills(XmlTextWriter writer)
		{
			writer.WriteStartElement("fills");
			writer.WriteAttributeString("count", this.fillPatterns.Count.ToString());

			foreach (FillPatternData fill in this.fillPatterns)
			{
				writer.WriteStartElement("fill");
				writer.WriteStartElement("patternFill");
				writer.WriteAttributeString("patternType", FillPatternToString(fill.PatternStyle));

				if (fill.PatternStyle != FillPatternStyle.None)
				{
					this.WriteColorElement(writer, "fgColor", fill.PatternForegroundColor, Color.Black);
					// A solid fill uses only the foreground color.
					if (fill.PatternStyle != FillPatternStyle.Solid)
						this.WriteColorElement(writer, "bgColor", fill.PatternBackgroundColor, Color.White);
				}

				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes borders.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteBorders(XmlTextWriter writer)
		{
			writer.WriteStartElement("borders");
			writer.WriteAttributeString("count", this.borders.Count.ToString());

			foreach (BordersData bordersData in this.borders)
			{
				writer.WriteStartElement("border");

				if ((bordersData.BordersUsed & MultipleBorders.DiagonalUp) != 0)
					writer.WriteAttributeString("diagonalUp", "1");
				if ((bordersData.BordersUsed & MultipleBorders.DiagonalDown) != 0)
					writer.WriteAttributeString("diagonalDown", "1");

				// Order: left, right, top, bottom.
				for (int i = 0; i < 4; i++)
				{
					// The index sequence 2, 3, 0, 1 maps enum order to schema order: left, right,
					// top, bottom. The diagonal style and color sit at index 4.
					int borderIndex = (i + 2) % 4;
					IndividualBorder individualBorder = (IndividualBorder)borderIndex;
					if ((bordersData.BordersUsed & CellBorder.MultipleFromIndividualBorder(individualBorder)) != 0)
						this.WriteBorder(writer, individualBorder.ToString().ToLower(), bordersData.BorderStyle[borderIndex], bordersData.BorderColor[borderIndex]);
				}

				if ((bordersData.BordersUsed & MultipleBorders.Diagonal) != 0)
					this.WriteBorder(writer, "diagonal", bordersData.BorderStyle[4], bordersData.BorderColor[4]);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes single border element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="name">Element name.</param>
		/// <param name="style">Line style.</param>
		/// <param name="color">Line color.</param>
		private void WriteBorder(XmlTextWriter writer, string name, LineStyle style, Color color)
		{
			writer.WriteStartElement(name);
			writer.WriteAttributeString("style", FirstCharToLower(style.ToString()));
			this.WriteColorElement(writer, "color", color, Color.Black);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes cellStyleXfs element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteCellStyleXfs(XmlTextWriter writer)
		{
			writer.WriteStartElement("cellStyleXfs");
			writer.WriteAttributeString("count", "1");
			this.WriteEmptyXfElement(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes default xf element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteEmptyXfElement(XmlTextWriter writer)
		{
			writer.WriteStartElement("xf");
			writer.WriteAttributeString("numFmtId", "0");
			writer.WriteAttributeString("fontId", "0");
			writer.WriteAttributeString("fillId", "0");
			writer.WriteAttributeString("borderId", "0");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes xf element for cell style.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="csData">Cell style data.</param>
		private void WriteComplexXfElement(XmlTextWriter writer, CellStyleData csData)
		{
			CellStyleDataIndexes indexes = csData.Indexes;

			writer.WriteStartElement("xf");
			writer.WriteAttributeString("numFmtId", indexes.NumberFormatIndex.ToString());
			writer.WriteAttributeString("fontId", indexes.FontIndex.ToString());
			writer.WriteAttributeString("fillId", indexes.FillPatternIndex.ToString());
			writer.WriteAttributeString("borderId", indexes.BordersIndex.ToString());
			writer.WriteAttributeString("xfId", "0");

			if (indexes.NumberFormatIndex > 0) writer.WriteAttributeString("applyNumberFormat", "1");
			if (indexes.FontIndex > 0) writer.WriteAttributeString("applyFont", "1");
			if (indexes.FillPatternIndex > 0) writer.WriteAttributeString("applyFill", "1");
			if (indexes.BordersIndex > 0) writer.WriteAttributeString("applyBorder", "1");
			writer.WriteAttributeString("applyProtection", "1");

			if (csData.HorizontalAlignment != HorizontalAlignmentStyle.General || csData.VerticalAlignment != VerticalAlignmentStyle.Bottom ||
				csData.Indent != 0 || csData.Rotation != 0 || csData.WrapText || csData.ShrinkToFit)
			{
				writer.WriteAttributeString("applyAlignment", "1");
				writer.WriteStartElement("alignment");

				if (csData.HorizontalAlignment != HorizontalAlignmentStyle.General)
				{
					string horizontal = FirstCharToLower(csData.HorizontalAlignment.ToString());
					// The enum name differs from the schema value, so it is mapped here.
					if (horizontal == "centerAcross") horizontal = "centerContinuous";
					writer.WriteAttributeString("horizontal", horizontal);
				}

				if (csData.VerticalAlignment != VerticalAlignmentStyle.Bottom)
					writer.WriteAttributeString("vertical", FirstCharToLower(csData.VerticalAlignment.ToString()));

				if (csData.Indent != 0)
					writer.WriteAttributeString("indent", csData.Indent.ToString());

				if (csData.Rotation != 0)
				{
					// Negative rotations are mapped above 90, so for example -45 becomes 135. This
					// matches the spreadsheet encoding of downward text angles.
					int rotation = csData.Rotation % 256;
					if (rotation < 0) rotation = 90 - rotation;
					writer.WriteAttributeString("textRotation", rotation.ToString());
				}

				if (csData.WrapText) writer.WriteAttributeString("wrapText", "1");
				if (csData.ShrinkToFit) writer.WriteAttributeString("shrinkToFit", "1");

				writer.WriteEndElement();
			}

			writer.WriteStartElement("protection");
			if (!csData.Locked) writer.WriteAttributeString("locked", "0");
			if (csData.FormulaHidden) writer.WriteAttributeString("hidden", "1");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes cellXfs element and resets calculated indexes.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteCellXfs(XmlTextWriter writer)
		{
			writer.WriteStartElement("cellXfs");
			writer.WriteAttributeString("count", this.cellStyles.Count.ToString());

			foreach (CellStyleData csData in this.cellStyles)
			{
				this.WriteComplexXfElement(writer, csData);
				// Indexes are cleared after writing so a later save of the same workbook builds a
				// fresh style table.
				csData.Indexes = null;
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes cellStyles element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteCellStyles(XmlTextWriter writer)
		{
			writer.WriteStartElement("cellStyles");
			writer.WriteAttributeString("count", "1");
			writer.WriteStartElement("cellStyle");
			writer.WriteAttributeString("name", "Normal");
			writer.WriteAttributeString("xfId", "0");
			writer.WriteAttributeString("builtinId", "0");
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes tableStyles element.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WriteTableStyles(XmlTextWriter writer)
		{
			writer.WriteStartElement("tableStyles");
			writer.WriteAttributeString("count", "0");
			writer.WriteAttributeString("defaultTableStyle", "TableStyleMedium9");
			writer.WriteAttributeString("defaultPivotStyle", "PivotStyleLight16");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes preserved indexed colors.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void WritePreservedColors(XmlTextWriter writer)
		{
			XlsxExcelFilePreservationData efTag = this.excelFile.Tag as XlsxExcelFilePreservationData;
			if (efTag != null && efTag.IndexedColors != null)
			{
				writer.WriteStartElement("colors");
				writer.WriteStartElement("indexedColors");

				Color[] indexedColors = efTag.IndexedColors;
				for (int i = 0; i < indexedColors.Length; i++)
				{
					writer.WriteStartElement("rgbColor");
					writer.WriteAttributeString("rgb", Utilities.ColorToRgbString(indexedColors[i]));
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Converts fill pattern to its OpenXML name.
		/// </summary>
		/// <param name="fillPattern">Fill pattern.</param>
		/// <returns>OpenXML name.</returns>
		private static string FillPatternToString(FillPatternStyle fillPattern)
		{
			XlsxFillStyle xlsxFillStyle = (XlsxFillStyle)(int)fillPattern;
			return xlsxFillStyle.ToString();
		}

		/// <summary>
		/// Converts first character of string to lower case.
		/// </summary>
		/// <param name="str">Input string.</param>
		/// <returns>Converted string.</returns>
		private static string FirstCharToLower(string str)
		{
			char[] chars = str.ToCharArray();
			chars[0] = char.ToLower(chars[0]);
			return new string(chars);
		}

		/// <summary>
		/// Writes document properties and package relationships.
		/// </summary>
		private void WriteDocumentProperties()
		{
			// Get relationships master.
			SpreadsheetRelationshipCollection relationshipCollection = new SpreadsheetRelationshipCollection();
			XmlDocument doc;
			relationshipCollection.LoadRels(string.Empty, this.excelFile.preservedXlsx);
			// The template thumbnail relationship is dropped.
			relationshipCollection.Remove("http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail");

			// Write app.
			using (Stream os = this.GetOutStreamAndXmlDocument(XlsxDirector.appXmlPath, XlsxDirector.appXmlPath, XlsxDirector.appXmlContentType,
				XlsxDirector.appXmlResourcePath, XlsxDirector.appXmlSchemaType, relationshipCollection, out doc))
			{
				WriteBuiltInProperties(doc, this.excelFile.DocumentProperties, false);
				// Saves document XmlDocument into output stream.
				doc.Save(os);
			}

			// Write core.
			using (Stream os = this.GetOutStreamAndXmlDocument(XlsxDirector.GetCoreXmlPath(this.excelFile.preservedXlsx), XlsxDirector.coreXmlPath,
				XlsxDirector.coreXmlContentType, XlsxDirector.coreXmlResourcePath, XlsxDirector.coreXmlSchemaType, relationshipCollection, out doc))
			{
				WriteBuiltInProperties(doc, this.excelFile.DocumentProperties, true);
				// Saves document XmlDocument into output stream.
				doc.Save(os);
			}

			// Write custom if needed.
			if (this.excelFile.DocumentProperties.Custom.Count > 0)
			{
				using (Stream os = this.GetOutStreamAndXmlDocument(XlsxDirector.customXmlPath, XlsxDirector.customXmlPath,
					XlsxDirector.customXmlContentType, XlsxDirector.customXmlResourcePath, XlsxDirector.customXmlSchemaType, relationshipCollection, out doc))
				{
					WriteCustomProperties(doc, this.excelFile.DocumentProperties);
					// Saves document XmlDocument into output stream.
					doc.Save(os);
				}
			} //if Document.Custom.Count > 0
			else
			{
				// With no custom properties, the template custom part and its relationship are
				// removed so no stale values are copied.
				this.sourceParts.Remove(XlsxDirector.customXmlPath);
				relationshipCollection.Remove(XlsxDirector.customXmlSchemaType);
			}

			// Saves relationship master.
			relationshipCollection.SaveRels(string.Empty, this.builder);
			this.sourceParts.Remove(SpreadsheetRelationshipCollection.GetRelationshipPathFromXmlFilePath(string.Empty));
		}

		/// <summary>
		/// Gets xmlDocument and OutStream where you will write it.
		/// </summary>
		/// <param name="inputXmlPath">Input XmlDocument path.</param>
		/// <param name="outputXmlPath">Output XmlDocument path.</param>
		/// <param name="contentType">Output content type.</param>
		/// <param name="xmlResourcePath">Schema path.</param>
		/// <param name="xmlSchemaType">Schema type.</param>
		/// <param name="relationshipCollection">RelationshipCollection including all relationship.</param>
		/// <param name="doc">XmlDocument to load.</param>
		/// <returns></returns>
		private Stream GetOutStreamAndXmlDocument(string inputXmlPath, string outputXmlPath, string contentType, string xmlResourcePath,
			string xmlSchemaType, SpreadsheetRelationshipCollection relationshipCollection, out XmlDocument doc)
		{
			Stream inputXml = null;

			if (this.excelFile.preservedXlsx.Parts.ContainsKey(inputXmlPath))
			{
				// Get xml from archive of template.
				inputXml = this.excelFile.preservedXlsx.GetPart(inputXmlPath);
				this.sourceParts.Remove(inputXmlPath);

				// Replace relationship input path with output path and delete that
				// input path from all parts.
				if (inputXmlPath != outputXmlPath)
				{
					foreach (SpreadsheetRelationship spr in relationshipCollection)
					{
						if (spr.Target == inputXmlPath)
						{
							spr.Target = outputXmlPath.Substring(1);
							break;
						}
					}
				}
			}
			else
			{
				// Loads default xml from embedded resource.
				inputXml = Assembly.GetExecutingAssembly().GetManifestResourceStream("GemBox.Spreadsheet" + xmlResourcePath);

				// Adds if is not added in source.
				relationshipCollection.Add(xmlSchemaType, outputXmlPath.Remove(0, 1), null);
			}

			doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(inputXml);

			// Finds output stream in package builder.
			return this.builder.CreatePart(outputXmlPath, contentType);
		}

		/// <summary>
		/// Writes built in properties from document to given doc Xml document.
		/// </summary>
		/// <param name="doc">Xml document where we want to write properties.</param>
		/// <param name="properties">Input document properties.</param>
		/// <param name="isCore">True for core.xml properties, false for app.xml properties</param>
		private static void WriteBuiltInProperties(XmlDocument doc, DocumentProperties properties, bool isCore)
		{
			XmlNodeList nodes = doc.DocumentElement.ChildNodes;
			BuiltInPropertyMetadata metData;

			// Remove all nodes from document.
			for (int i = 0; i < nodes.Count; i++)
			{
				// Only recognised built-in properties are removed and rewritten; unknown elements
				// in the template stay.
				metData = BuiltInPropertyMetadataSet.GetBuiltInPropertyMetadata(nodes[i].LocalName, nodes[i].NamespaceURI, isCore);
				if (metData != null)
				{
					doc.DocumentElement.RemoveChild(nodes[i]);
					// Steps back because the live node list shifts after each removal.
					i--;
				}
			} //for childs

			// Add elements which user wants to set.
			XmlElement element;
			foreach (var property in properties.BuiltIn)
			{
				metData = BuiltInPropertyMetadataSet.GetBuiltInPropertyMetadata(property.Key);
				if (metData.IsCore == isCore)
				{
					element = doc.CreateElement(doc.DocumentElement.GetPrefixOfNamespace(
						metData.NamespaceURI), metData.LocalName, metData.NamespaceURI);
					element.AppendChild(doc.CreateTextNode(property.Value));
					doc.DocumentElement.AppendChild(element);
				} //if metData.IsCore == isCore
			} //foreach BuiltInProperty
		}

		/// <summary>
		/// Write custom properties.
		/// </summary>
		/// <param name="custom">Custom property collection to write in it.</param>
		/// <param name="properties">Input document properties.</param>
		private static void WriteCustomProperties(XmlDocument custom, DocumentProperties properties)
		{
			XmlNodeList nodes = custom.DocumentElement.ChildNodes;
			CustomPropertyMetadata metData;

			// Remove all nodes from document.
			for (int i = 0; i < nodes.Count; i++)
			{
				metData = CustomPropertyMetadataSet.GetCustomPropertyMetadata(nodes[i].FirstChild.LocalName);
				if (metData != null)
				{
					custom.DocumentElement.RemoveChild(nodes[i]);
					i--;
				}
			} //for childs

			// New pids continue after the last retained property; 2 is the start when there are
			// none.
			int pid = GetNextPid(custom);

			// Add elements which user wants to set.
			XmlElement element, elementValue;
			XmlAttribute attrFmtId, attrPid, attrName;
			foreach (var property in properties.Custom)
			{
				metData = CustomPropertyMetadataSet.GetCustomPropertyMetadata(property.Value.GetType());
				if (metData != null)
				{
					element = custom.CreateElement(
						custom.DocumentElement.GetPrefixOfNamespace("http://schemas.openxmlformats.org/officeDocument/2006/custom-properties"), "property",
						"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");

					attrFmtId = custom.CreateAttribute("fmtid");
					attrPid = custom.CreateAttribute("pid");
					attrName = custom.CreateAttribute("name");
					// This is the fixed format id used for user-defined custom properties.
					attrFmtId.Value = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

					attrPid.Value = pid.ToString();
					pid++;

					attrName.Value = property.Key;
					element.Attributes.Append(attrFmtId);
					element.Attributes.Append(attrPid);
					element.Attributes.Append(attrName);

					elementValue = custom.CreateElement(custom.DocumentElement.GetPrefixOfNamespace(
						"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes"), metData.ToLocalName(property.Value),
						"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
					elementValue.AppendChild(custom.CreateTextNode(metData.ToString(property.Value)));
					element.AppendChild(elementValue);

					custom.DocumentElement.AppendChild(element);
				} //if metData != null
			} //foreach CustomProperty
		}

		/// <summary>
		/// Gets next pid of custom xml.
		/// </summary>
		/// <param name="custom">Custom file during work.</param>
		/// <returns>Next pid.</returns>
		private static int GetNextPid(XmlDocument custom)
		{
			// Suppose that pid cannot go over int.MaxValue.
			if (custom == null || custom.DocumentElement.LastChild == null)
				return 2;
			else
			{
				return int.Parse(custom.DocumentElement.LastChild.Attributes["pid"].Value, CultureInfo.InvariantCulture) + 1;
			}
		}

		/// <summary>
		/// Copy all parts not written from original template and not equal contentTypes to package.
		/// </summary>
		private void CopyTemplate()
		{
			foreach (DictionaryEntry item in this.sourceParts)
			{
				string resourcePath = (string)item.Key;
				string contentType = (string)item.Value;

				// Skips [Content_Types].xml.
				if (resourcePath == XlsxDirector.ContentTypes) continue;
				this.CopyTemplatePart(resourcePath, contentType);
			}
		}

		/// <summary>
		/// Copyes resource path and give it a content type.
		/// </summary>
		/// <param name="resourcePath">Path to copy.</param>
		/// <param name="contentType">Content type to give content.</param>
		private void CopyTemplatePart(string resourcePath, string contentType)
		{
			using (Stream partStream = this.excelFile.preservedXlsx.GetPart(resourcePath))
			{
				using (Stream copyStream = this.builder.CreatePart(resourcePath, contentType))
				{
					Utilities.CopyStream(partStream, copyStream);
				}
			}
		}

		#region static methods

		/// <summary>
		/// Writes the string as a valid OpenXML string.
		/// </summary>
		/// <param name="str">String to write.</param>
		/// <returns>Valid OpenXML string.</returns>
		internal static string WriteOpenXMLString(string str)
		{
			if (Utilities.ContainsInvalidChar(str) || Utilities.ContainsEscapeSequence(str))
				return ReplaceInvalidCharsWithEscapes(str);

			return str;
		}

		/// <summary>
		/// Replaces invalid XML chars with escape sequennces (e.g. _x0007_).
		/// Adds an extra escape char for existing escape sequences.
		/// </summary>
		/// <param name="str">String to replace invalid chars in.</param>
		/// <returns>Returns string with escaped invalid chars.</returns>
		private static string ReplaceInvalidCharsWithEscapes(string str)
		{
			StringBuilder strSb = new StringBuilder();

			int i;

			// Go from beginning to the end.
			// The length shouldn't escape string terminating zero.
			// We have "- 6" because string "_xABCD_" should terminate on rest of string ( " - 7 + 1", adding " + 1" for otherwise it's - 7) + to actual position, so we are back on string begining (" - 7 + 1 + 6= 0").
			for (i = 0; i < str.Length - 6; i++)
			{
				// found extra escape sequence
				if (Utilities.IsEscapeSequence(str, i))
				{
					// Prefixes an existing "_xHHHH_" sequence with the escaped underscore so it is
					// read back literally. For example "_x0041_" becomes "_x005F_x0041_".
					strSb.Append("_x005F_");
					strSb.Append(str.Substring(i + 1, 5));

					// Skips the remaining characters of the seven-character sequence; together
					// with the loop's own increment, i lands just past the closing underscore.
					i += 5;
				} //if _xABCD_
				else
				{
					ReplaceIfInvalid(str[i], strSb);
				}
			} //for i

			// Rest of string must be written without checking.
			for (; i < str.Length; i++)
			{
				ReplaceIfInvalid(str[i], strSb);
			} //for i

			return strSb.ToString();
		}

		/// <summary>
		/// Replaces invalid XML char with escape sequence (e.g. _x000D_).
		/// </summary>
		/// <param name="ch">Character to replace if needed.</param>
		/// <param name="sb">StringBuilder to replace character in.</param>
		private static void ReplaceIfInvalid(char ch, StringBuilder sb)
		{
			if (!Utilities.IsCharValidXml(ch))
			{
				sb.Append("_x");
				sb.Append(((int)ch).ToString("X4"));
				sb.Append("_");
			} //if invalid
			else
			{
				sb.Append(ch);
			} //if valid
		}

		#endregion
	}
}
