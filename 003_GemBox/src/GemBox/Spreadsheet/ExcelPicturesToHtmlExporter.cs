/*
 * Exports worksheet pictures to HTML output, keeping only GIF, JPEG or PNG pictures whose anchor
 * corners both lie inside a cell range. Each picture is saved as an image file, and markup is
 * emitted in two forms. The script form embeds a JavaScript array giving each picture's anchor
 * cell and fractional offsets, then places img elements over the rendered table on load and on
 * window resize. The noscript form places images at absolute pixel coordinates. File names come
 * from imageCache, keyed by image stream, so ExtractPicturesToFiles must run before either export:
 * it only saves streams that are not yet named.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace GemBox.Spreadsheet
{
	internal sealed class ExcelPicturesToHtmlExporter
	{
		private readonly List<ExcelPicture> pictures;
		private readonly HtmlExporterOptions options;
		private readonly CellRange range;
		/// <summary>
		/// Maps each distinct image stream to its generated file name. It is shared by file
		/// extraction and both markup forms, so they all refer to the same names.
		/// </summary>
		private readonly IDictionary<Stream, string> imageCache = new Dictionary<Stream, string>();

		public ExcelPicturesToHtmlExporter(List<ExcelPicture> pictures, HtmlExporterOptions options, CellRange range)
		{
			this.pictures = pictures;
			this.options = options;
			this.range = range;
		}

		/// <summary>
		/// Returns a new list. Null input gives an empty list, and null entries are skipped.
		/// </summary>
		public static List<ExcelPicture> GetSupportedPictures(CellRange range, IEnumerable<ExcelPicture> pictures)
		{
			var result = new List<ExcelPicture>();
			if (pictures != null)
			{
				foreach (var p in pictures)
				{
					if (p != null && IsInRange(p, range) && IsSupportedFormat(p.PictureFormat))
					{
						result.Add(p);
					}
				}
			}
			return result;
		}

		private static bool IsInRange(ExcelPicture picture, CellRange range)
		{
			// Both bounds are inclusive, so a picture ending exactly on the range's last row or
			// column still counts.
			return picture.TopLeftCell.Row.Index >= range.FirstRowIndex && picture.BottomRightCell.Row.Index <= range.LastRowIndex &&
				picture.TopLeftCell.Column.Index >= range.FirstColumnIndex && picture.BottomRightCell.Column.Index <= range.LastColumnIndex;
		}

		private static bool IsSupportedFormat(ExcelPictureFormat format)
		{
			return format == ExcelPictureFormat.Gif || format == ExcelPictureFormat.Jpeg || format == ExcelPictureFormat.Png;
		}

		public void ExtractPicturesToFiles(string htmlFilePath)
		{
			// The pictures directory is resolved against the HTML file's directory. A null
			// PicturesDirectoryPath is treated as empty.
			string picturesDirectoryPath = Utilities.CreateDirectory(options.PicturesDirectoryPath ?? string.Empty, Path.GetDirectoryName(htmlFilePath));

			foreach (var pic in pictures)
			{
				// Pictures sharing a stream are saved once, because naming the first one inside
				// ExcelPictureToFile adds its stream to the cache.
				if (!imageCache.ContainsKey(pic.ImageStream))
				{
					ExcelPictureToFile(pic, picturesDirectoryPath);
				}
			}
		}

		private void ExcelPictureToFile(ExcelPicture picture, string directoryPath)
		{
			picture.Image.Save(Path.Combine(directoryPath, GetExcelPictureFileName(picture)), GetImageFormat(picture.PictureFormat));
		}

		private static ImageFormat GetImageFormat(ExcelPictureFormat format)
		{
			switch (format)
			{
				case ExcelPictureFormat.Gif:
					return ImageFormat.Gif;
				case ExcelPictureFormat.Png:
					return ImageFormat.Png;
				case ExcelPictureFormat.Jpeg:
					return ImageFormat.Jpeg;
				default:
					// Only reached by formats that GetSupportedPictures would have filtered out.
					throw new InvalidOperationException("Unsupported excel picture format.");
			}
		}

		public XmlNode ExportPicturesToScript()
		{
			var script = options.ExportingXmlDocument.CreateElement("script");

			var type = options.ExportingXmlDocument.CreateAttribute("type");
			type.Value = "text/javascript";
			script.Attributes.Append(type);

			script.AppendChild(options.ExportingXmlDocument.CreateTextNode("/*"));
			script.AppendChild(ExcelPicturesToCData());
			script.AppendChild(options.ExportingXmlDocument.CreateTextNode("*/"));

			return script;
		}

		private XmlNode ExcelPicturesToCData()
		{
			return options.ExportingXmlDocument.CreateCDataSection(ExcelPicturesToScriptCode());
		}

		private string ExcelPicturesToScriptCode()
		{
			// Uses tab indentation and invariant culture.
			var writer = new IndentedTextWriter(new StringWriter(CultureInfo.InvariantCulture), "\t");

			writer.WriteLine("*/");
			writer.Indent++;
			writer.WriteLine("var arrangeImages = function () {");
			writer.WriteLine();
			writer.Indent++;
			writer.WriteLine("var images = [");
			writer.Indent++;
			WriteJson(writer);
			writer.Indent--;
			writer.WriteLine("];");
			writer.WriteLine();
			// These flags tell the script to skip the header row and column when the table has
			// them.
			writer.WriteLine("var showRowNumbers = {0};", options.ShowRowNumbers ? "true" : "false");
			writer.WriteLine("var showColumnLetters = {0};", options.ShowColumnLetters ? "true" : "false");
			writer.WriteLine();
			writer.WriteLine("var table = document.getElementsByTagName('table')[0];");
			writer.WriteLine();
			writer.WriteLine("var getElementRectangle = function (element) {");
			writer.Indent++;
			writer.WriteLine("var rectangle = { x: 0, y: 0, width: element.offsetWidth, height: element.offsetHeight };");
			writer.WriteLine("do {");
			writer.Indent++;
			writer.WriteLine("rectangle.x += element.offsetLeft;");
			writer.WriteLine("rectangle.y += element.offsetTop;");
			writer.Indent--;
			writer.WriteLine("} while (element = element.offsetParent);");
			writer.WriteLine("return rectangle;");
			writer.Indent--;
			writer.WriteLine("};");
			writer.WriteLine();
			writer.WriteLine("var getAnchorPosition = function (anchor) {");
			writer.Indent++;
			// Skips the header row produced when row numbers are shown.
			writer.WriteLine("var row = table.getElementsByTagName('tr')[anchor.rowIndex + (showRowNumbers ? 1 : 0)];");
			writer.WriteLine("if (!row)");
			writer.Indent++;
			writer.WriteLine("return null;");
			writer.Indent--;
			writer.WriteLine("var element = row.getElementsByTagName('td')[anchor.columnIndex + (showColumnLetters ? 1 : 0)];");
			writer.WriteLine("if (!element)");
			writer.Indent++;
			writer.WriteLine("return null;");
			writer.Indent--;
			writer.WriteLine("var rectangle = getElementRectangle(element);");
			// Offsets are fractions of the cell's size. For example, a columnOffset of 0.5 on a
			// 100px-wide cell gives x = cell left + 50.
			writer.WriteLine("return { x: rectangle.x + Math.round(anchor.columnOffset * rectangle.width), y: rectangle.y + Math.round(anchor.rowOffset * rectangle.height) };");
			writer.Indent--;
			writer.WriteLine("};");
			writer.WriteLine();
			writer.WriteLine("var arrangeImage = function (imgData, img) {");
			writer.Indent++;
			// Stores the data on the element so the resize handler can re-run placement, and only
			// for images created here.
			writer.WriteLine("img.data = imgData;");
			writer.WriteLine("img.src = imgData.src;");
			writer.WriteLine("var topLeftPosition = getAnchorPosition(imgData.topLeft);");
			writer.WriteLine("if(topLeftPosition) {");
			writer.Indent++;
			writer.WriteLine("img.width = imgData.width;");
			writer.WriteLine("img.height = imgData.height;");
			writer.WriteLine("img.style.position = 'absolute';");
			writer.WriteLine("img.style.zIndex = 1;");
			writer.WriteLine("img.style.left = topLeftPosition.x + 'px';");
			writer.WriteLine("img.style.top = topLeftPosition.y + 'px';");
			writer.Indent--;
			writer.WriteLine("}");
			writer.Indent--;
			writer.WriteLine("};");
			writer.WriteLine();
			writer.WriteLine("var body = document.getElementsByTagName('body')[0];");
			writer.WriteLine();
			writer.WriteLine("for (var i = 0; i < images.length; ++i) {");
			writer.Indent++;
			writer.WriteLine("var imgData = images[i];");
			writer.WriteLine("var img = document.createElement('img');");
			writer.WriteLine("arrangeImage(imgData, img);");
			writer.WriteLine("body.appendChild(img);");
			writer.Indent--;
			writer.WriteLine("}");
			writer.WriteLine();
			writer.WriteLine("window.onresize = function() {");
			writer.Indent++;
			writer.WriteLine("var imgs = document.getElementsByTagName('img');");
			writer.WriteLine("for (var i = 0; i < imgs.length; ++i) {");
			writer.Indent++;
			writer.WriteLine("var img = imgs[i];");
			writer.WriteLine("var imgData = img.data;");
			writer.WriteLine("if (imgData)");
			writer.Indent++;
			writer.WriteLine("arrangeImage(imgData, img);");
			// Closes both the if body and the for body indentation levels at once.
			writer.Indent -= 2;
			writer.WriteLine("}");
			writer.Indent--;
			writer.WriteLine("};");
			writer.Indent--;
			// The function is invoked immediately after it is defined.
			writer.WriteLine("} ();");
			writer.Indent--;
			writer.WriteLine("/*");

			return ((StringWriter)writer.InnerWriter).GetStringBuilder().ToString();
		}

		private void WriteJson(IndentedTextWriter writer)
		{
			for (int i = 0; i < pictures.Count; i++)
			{
				writer.Write(ExcelPictureToJson(pictures[i]));
				// Adds a comma after every entry except the last. An empty list writes nothing.
				writer.WriteLine(i < pictures.Count - 1 ? "," : string.Empty);
			}
		}

		private string ExcelPictureToJson(ExcelPicture picture)
		{
			return "{ " +
				string.Format("src: '{0}', topLeft: {1}, width: {2}, height: {3}", GetExcelPictureFilePath(picture), AnchorCellToJson(picture.TopLeftCell),
				picture.BoundingRectangle.Width, picture.BoundingRectangle.Height) + " }";
		}

		private string GetExcelPictureFilePath(ExcelPicture picture)
		{
			if (!string.IsNullOrEmpty(options.PicturesDirectoryImgSrcPath))
			{
				// Joined with a forward slash because the result is used as a URL in src.
				return options.PicturesDirectoryImgSrcPath + '/' + GetExcelPictureFileName(picture);
			}
			else
			{
				return GetExcelPictureFileName(picture);
			}
		}

		private string GetExcelPictureFileName(ExcelPicture picture)
		{
			string fileName;
			if (imageCache.TryGetValue(picture.ImageStream, out fileName))
			{
				return fileName;
			}
			else
			{
				// Numbering follows the order in which distinct streams are first requested. For
				// example, the second new stream in JPEG format becomes "Image2.jpeg", using the
				// lowercased enum name as the extension.
				return imageCache[picture.ImageStream] = string.Format("Image{0}.{1}", imageCache.Count + 1, picture.PictureFormat.ToString().ToLowerInvariant());
			}
		}

		private static string AnchorCellToJson(AnchorCell anchorCell)
		{
			// These factors scale Column.Width and Row.Height so they can be divided against sums
			// that include ColumnOffset and RowOffset.
			const double columnWidthFactor = 260.044922;

			const double rowHeightFactor = 630.5;

			var ws = anchorCell.Column.Parent.Parent;
			var rowIndex = anchorCell.Row.Index;
			double left = anchorCell.Column.Width * columnWidthFactor;
			double sumLeft = 0;
			double top = anchorCell.Row.Height * rowHeightFactor;
			double sumTop = 0;

			// The merge check applies only when the anchor column has an allocated cell in the
			// anchor row.
			if (anchorCell.Column.Index < anchorCell.Row.AllocatedCells.Count)
			{
				var cell = anchorCell.Row.AllocatedCells[anchorCell.Column.Index];
				var mergedRange = cell.MergedRange;
				// Inside a merged region, the sums measure the distance from the merge start to
				// the anchor cell, and the totals extend to cover that span. For example, two
				// preceding columns of width w plus an anchor column of width w, with offset c,
				// give a columnOffset of (2w + c) / 3w.
				if (mergedRange != null)
				{
					for (int j = mergedRange.FirstColumnIndex; j < anchorCell.Column.Index; j++)
					{
						sumLeft += ws.Columns[j].Width * columnWidthFactor;
					}
					for (int j = mergedRange.FirstRowIndex; j < anchorCell.Row.Index; j++)
					{
						sumTop += ws.Rows[j].Height * rowHeightFactor;
					}

					left += sumLeft;
					top += sumTop;

					// The HTML holds the merged cell in its first row, so the anchor row moves
					// there.
					rowIndex = mergedRange.FirstRowIndex;
				}
			}

			sumLeft += anchorCell.ColumnOffset;
			sumTop += anchorCell.RowOffset;

			return "{ " +
				string.Format(CultureInfo.InvariantCulture, "rowIndex: {0}, columnIndex: {1}, rowOffset: {2}, columnOffset: {3}",
				rowIndex, GetAdjustedColumnIndex(ws, rowIndex, anchorCell.Column.Index),
				CalculateOffset(sumTop, top), CalculateOffset(sumLeft, left)) + " }";
		}

		/// <summary>
		/// Converts a worksheet column index into a td index within an HTML row. It subtracts one
		/// for each earlier or equal cell covered by a merge that emits no td of its own. That is a
		/// cell whose merge starts in another row (other than the target column itself), or in this
		/// row but at a different column. For example, in row 0 with columns 0–2 merged, column 4
		/// maps to 2.
		/// </summary>
		private static int GetAdjustedColumnIndex(ExcelWorksheet ws, int rowIndex, int columnIndex)
		{
			ExcelCellCollection row = ws.Rows[rowIndex].AllocatedCells;
			int result = columnIndex;
			for (int i = 0; i <= columnIndex && i < row.Count; i++)
			{
				var mergedRange = row[i].MergedRange;
				if (mergedRange != null)
				{
					if (mergedRange.FirstRowIndex != rowIndex && i != columnIndex || mergedRange.FirstRowIndex == rowIndex && mergedRange.FirstColumnIndex != i)
					{
						result--;
					}
				}
			}
			return result;
		}

		private static double CalculateOffset(double part, double total)
		{
			// Rounds to three decimals. For example, 130 / 260 gives 0.5.
			return Math.Round(part / total, 3);
		}

		public XmlNode ExportPicturesToNoScript()
		{
			// A fallback for browsers with scripting disabled.
			var htmlNode = options.ExportingXmlDocument.CreateElement("noscript");

			foreach (var pic in this.pictures)
			{
				htmlNode.AppendChild(ExcelPictureToHtmlImage(pic));
			}

			return htmlNode;
		}

		private XmlNode ExcelPictureToHtmlImage(ExcelPicture picture)
		{
			var document = options.ExportingXmlDocument;
			var imgNode = document.CreateNode(XmlNodeType.Element, "img", string.Empty);
			// Uses the same path logic as the script, so both forms name identical files.
			imgNode.Attributes.Append(document.CreateAttribute("src")).Value = GetExcelPictureFilePath(picture);
			imgNode.Attributes.Append(document.CreateAttribute("width")).Value = picture.BoundingRectangle.Width.ToString();
			imgNode.Attributes.Append(document.CreateAttribute("height")).Value = picture.BoundingRectangle.Height.ToString();
			// Uses the bounding rectangle's absolute coordinates rather than cell anchors, so the
			// images do not follow the table's rendered layout.
			imgNode.Attributes.Append(document.CreateAttribute("style")).Value = string.Format("position: absolute; z-index: 1; left: {0}px; top: {1}px;",
				picture.BoundingRectangle.Left, picture.BoundingRectangle.Top);
			return imgNode;
		}
	}
}
