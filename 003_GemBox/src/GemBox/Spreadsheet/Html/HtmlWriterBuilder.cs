/*
 * Writes HTML output to a main writer and, for whole-file export, to a companion directory holding
 * one page per sheet, the tab strip and extracted pictures. The constructor requires that
 * directory in EntireFile mode and creates it up front. Header and footer hooks write nothing.
 */
using System;
using System.Web;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Linq;
using System.Globalization;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.StyleConvertors.Html;
using System.IO;
using IOPath = System.IO.Path;

namespace GemBox.Spreadsheet.Html
{
    internal sealed class HtmlWriterBuilder : HtmlWriterBuilderBase
    {
		#region Constructors

		public HtmlWriterBuilder(HtmlSaveOptions options, XWriter writer, string path, ExcelFile ef)
			: base(options, writer, path, ef)
		{
			// With an empty path, as when saving to a Stream or XmlWriter, EntireFile output has
			// nowhere to put its companion files unless FilesDirectoryPath is set.
			if (this.options.SelectionType == SelectionType.EntireFile && string.IsNullOrEmpty(path) && string.IsNullOrEmpty(filesDirectoryPath))
				throw new SpreadsheetException("HtmlSaveOptions.FilesDirectoryPath property must be specified when saving to Stream or XmlWriter if HtmlSaveOptions.SelectionType is EntireFile.");

			if (this.options.SelectionType == SelectionType.EntireFile)
				Utilities.CreateDirectory(filesDirectoryPath, null);
		}

		#endregion

		#region Methods

			#region Write

		public override void WriteAllWorksheets()
		{
			var fileName = IOPath.GetFileNameWithoutExtension(path);
			// Appending '/' and then trimming leading slashes turns "pics" into "pics/" and an
			// empty source path into "".
			var folder = $"{filesDirectorySrcPath}/".TrimStart('/', '\\');
			WriteAllWorksheetsContent(mainWriter, fileName, folder);
        }

		public override void CreateTabStrip()
		{
			// FileMode.Create overwrites any existing tabstrip.html.
			using (Stream file = new FileStream(IOPath.Combine(filesDirectoryPath, "tabstrip.html"), FileMode.Create))
			using (var writer = new XWriter(XmlWriter.Create(file, options.GetXmlWriterSettings())))
			    WriteTabStripContent(writer, null);
        }

		public override void WriteData(CellRange range)
		{
			WriteData(range, mainWriter);
		}

		public override void WriteSheet(int sheetIndex, string fileName)
		{
			// Each sheet page is written into the files directory and covers the sheet's rendering
			// cell range.
			var filePath = IOPath.Combine(filesDirectoryPath, fileName);
			using (Stream file = File.Create(filePath))
			using (var writer = new XWriter(XmlWriter.Create(file, options.GetXmlWriterSettings())))
			    WritePageToHtml(ef.Worksheets[sheetIndex].GetRenderingCellRange(), filePath, writer);
        }

		public override void ExtractPictures()
		{
			// Nothing is written when there are no cached pictures or when images are embedded
			// inline.
			if (drawingSourceCache.Values.Count == 0 || useInlineEmbeddedImages)
				return;

			if (!string.IsNullOrEmpty(filesDirectoryPath))
				Utilities.CreateDirectory(filesDirectoryPath, null);

			// Each cached picture is written under its own FileName. A null directory makes the
			// path relative to the current directory.
			foreach (var value in drawingSourceCache.Values)
				File.WriteAllBytes(IOPath.Combine(filesDirectoryPath ?? string.Empty, value.FileName), value.PictureStream.ToArray());
		}

		public override string GetPicturesSrcFolder()
		{
			// Returns "" in EntireFile mode or without a source path, otherwise the source path
			// plus '/'.
			return string.IsNullOrEmpty(filesDirectorySrcPath) || options.SelectionType == SelectionType.EntireFile ?
				string.Empty :
				string.Format(CultureInfo.InvariantCulture, "{0}/", filesDirectorySrcPath);
		}

		public override void WritePageHeader(string filePath)
		{
		}

		public override void WriteHeader()
		{
		}

		public override void WriteFooter()
		{
		}
		#endregion

		#endregion
		}
}
