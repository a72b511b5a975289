/*
 * Collects the drawings that lie inside a cell range as PictureInfo entries sorted by row, then by
 * column, and later writes them out cell by cell through XmlWriter2. WriteMatchingEntries consumes
 * the shared list from its front, so cells must be visited in ascending row and column order for
 * pictures to match. An entry that is examined but not anchored at the current cell is dropped
 * unwritten. Each image's position is made relative to its cell by summing the sizes of the
 * visible rows and columns before it. The image is then embedded as Base64 or referenced by path,
 * optionally wrapped in an external hyperlink element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;

internal sealed class SelectionExporter {
	private readonly SelectionType selectionType;
	private readonly List<PictureInfo> pictures;

	public SelectionExporter(SelectionType type, List<PictureInfo> entries) {
		selectionType = type;
		pictures = entries;
	}

	/// <summary>
	/// True when item sits at index. Otherwise the method walks back through GetPrevItem and
	/// returns false at the first visible item it reaches, including the one at index itself. So a
	/// picture matches a later cell only when its own row or column, and every one in between, is
	/// hidden.
	/// </summary>
	private static bool IsAnchoredAt(int index, ExcelColumnRowBase item) {
		if (item.Index == index)
			return true;

		while (index >= 0 && item != null && item.Index != index) {
			item = item.GetParentCollection().GetPrevItem(item.Index - 1);
			if (!item.Hidden)
				return false;
		}

		return item.Index == index;
	}

	private static bool IsAnchoredAt(PictureInfo picture, CellContext cell) {
		// The row and the column must both match.
		return IsAnchoredAt(picture.GetRow(), cell.Row()) && IsAnchoredAt(picture.GetColumn(), cell.Column());
	}
	
	public bool WriteMatchingEntries(CellContext cell, XmlWriter2 writer, int columnSpan, int rowSpan, string imagePath, bool embedImages) {
		bool hasImage = false;
		bool isOptimized = true;
		// Looks only at front entries lying at or above and to the left of this cell. Because the
		// list is sorted, the loop stops at the first front entry whose column lies right of this
		// cell, even when later entries would fit.
		while (pictures.Count > 0 && pictures[0].GetRow() <= cell.Row().Index && pictures[0].GetColumn() <= cell.Column().Index) {
			if (IsAnchoredAt(pictures[0], cell)) {
				// Span and gridline attributes go on the enclosing element once, before the first
				// image child is opened.
				if (isOptimized) {
					if (columnSpan > 1)
						writer.WriteAttribute(StringTable.GetLabel(-535505162), columnSpan);
					if (rowSpan > 1)
						writer.WriteAttribute(StringTable.GetLabel(-535365996), rowSpan);

					if (cell.Range().Parent.PrintOptions.PrintGridlines)
						writer.WriteAttribute(StringTable.GetLabel(-535819276), StringTable.GetLabel(-535505180));

					isOptimized = false;
				}

				writer.WriteStartElement(StringTable.GetLabel(-535366014));

				var img = pictures[0].GetAnchor();
				// The formatted string holds the anchor's offsets from this cell's top-left corner
				// followed by the image width and height.
				writer.WriteAttribute(StringTable.GetLabel(-535819276), string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535505407), GetColumnOffset(img.GetLeft(), cell), GetRowOffset(img.GetTop(), cell), img.GetWidth(), img.GetHeight()));

				WriteLinkedImage(writer, pictures[0], imagePath, embedImages);

				writer.WriteEndElement();

				hasImage = true;
			}

			// Every examined entry is removed, whether it was written or not.
			pictures.RemoveAt(0);
		}

		return hasImage;
	}

	private void WriteLinkedImage(XmlWriter2 writer, PictureInfo picture, string imagePath, bool embedImages) {
		// An external hyperlink wraps the image in an extra element that carries the link
		// location. A non-external link is ignored, and the image is written on its own.
		if (picture.GetHyperlink() != null && picture.GetHyperlink().IsExternal) {
			writer.WriteStartElement(StringTable.GetLabel(-535599710));
			writer.WriteAttribute(StringTable.GetLabel(-535819533), picture.GetHyperlink().Location);

			// This extra attribute is added only when the entire file is exported.
			if (selectionType == SelectionType.EntireFile)
				writer.WriteAttribute(StringTable.GetLabel(-535578777), StringTable.GetLabel(-535504493));

			WriteImage(writer, picture, imagePath, embedImages);

			writer.WriteEndElement();
		} else {
			WriteImage(writer, picture, imagePath, embedImages);
		}
	}

	public static List<PictureInfo> CollectEntries(CellRange range, IDictionary<Stream, ImageResource> imageCache) {
		// A null range yields null rather than an empty list.
		if (range == null)
			return null;

		var positions = new List<PictureInfo>();
		foreach (var shape in range.Parent.GetAllDrawings()) {
			// Skips drawings with zero width or height, pictures without a stream, and form
			// controls.
			if (IsInRange(shape, range) && shape.Position.Width != 0d && shape.Position.Height != 0d) {
				if (shape is ExcelPicture { PictureStream: null })
					continue;
				if (shape is GemBox.Spreadsheet.Drawing.ExcelFormControl)
					continue;

				ImageResource img;
				// A drawing whose image cannot be created is skipped silently, and so is one for
				// which Create returns null.
				try {
					img = ImageResource.Create(shape, imageCache);
				} catch {
					continue;
				}

				if (img != null)
					positions.Add(new PictureInfo(
							img.GetName(),
							shape.Position,
							shape.Hyperlink.Exists ? shape.Hyperlink : null,
							img.GetData().ToArray(),
							img.GetDescription()));
			}
		}

		// Order positions by first row and first column, so that the images that are lower and more to a right
		// are drawn after the images which are higher and more to the left.
		positions.Sort(ByPositionComparer.Instance);
		return positions;
	}

	private static bool IsInRange(ExcelDrawing shape, CellRange range) {
		var shapeFromAnchorCell = shape.Position.From;
		var shapeToAnchorCell = shape.Position.To;

		// Counts the shape as inside when its From cell is in range and a point before its To cell
		// is too. That point lies half the spanned rows back, at least one. For example, From row
		// 2 and To row 10 give 10 - 4 = 6, while From 5 and To 6 give 5.
		int shapeLastRowIndex = shapeToAnchorCell.Row.Index - Math.Max(1, (shapeToAnchorCell.Row.Index - shapeFromAnchorCell.Row.Index) / 2);
		int shapeLastColumnIndex = shapeToAnchorCell.Column.Index - Math.Max(1, (shapeToAnchorCell.Column.Index - shapeFromAnchorCell.Column.Index) / 2);

		return shapeFromAnchorCell.Row.Index >= range.FirstRowIndex &&
		       shapeLastRowIndex <= range.LastRowIndex &&
		       shapeFromAnchorCell.Column.Index >= range.FirstColumnIndex &&
		       shapeLastColumnIndex <= range.LastColumnIndex;
	}

	private static void WriteImage(XmlWriter2 writer, PictureInfo picture, string imagePath, bool embedImages) {
		writer.WriteStartElement(StringTable.GetLabel(-535819538));
		writer.WriteAttribute(StringTable.GetLabel(-535369306), 0);
		writer.WriteAttribute(StringTable.GetLabel(-535607400), LengthUnitConverter.ToPixels(picture.GetWidth(), LengthUnit.Point));
		writer.WriteAttribute(StringTable.GetLabel(-535607404), LengthUnitConverter.ToPixels(picture.GetHeight(), LengthUnit.Point));
		// Drops only the last extension, so "chart.v2.png" becomes "chart.v2". A name with no dot
		// is kept whole.
		writer.WriteAttribute(StringTable.GetLabel(-535777469), picture.GetName().IndexOf('.') > -1 ? picture.GetName().Substring(0, picture.GetName().LastIndexOf('.')) : picture.GetName());
		// With embedImages, the description and the Base64 of the image bytes are written.
		// Otherwise imagePath and the picture name are written.
		writer.WriteAttribute(StringTable.GetLabel(-535819752), embedImages ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535504511), picture.GetDescription(), Convert.ToBase64String(picture.GetImageData())) : string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535804562), imagePath, picture.GetName()));
		writer.WriteEndElement();
	}

	private static int GetRowOffset(int top, CellContext cell) {
		int height = 0;
		// Each visible row height above the cell is converted from twips and rounded to whole
		// pixels on its own, then the total is subtracted from top.
		for (int i = 0; i < cell.Row().Index; i++)
			if (!cell.Range().Parent.Rows[i].Hidden)
				height += Convert.ToInt32(LengthUnitConverter.Convert(cell.Range().Parent.Rows[i].Height, LengthUnit.Twip, LengthUnit.Pixel));
		return top - height;
	}

	private static int GetColumnOffset(int left, CellContext cell) {
		double width = 0;
		// Unlike row heights, column widths are summed as doubles and rounded only once at the
		// end.
		for (int i = 0; i < cell.Column().Index; i++)
			if (!cell.Range().Parent.Columns[i].Hidden)
				width += cell.Range().Parent.Columns[i].GetWidth(LengthUnit.Pixel);
		return left - Convert.ToInt32(width);
	}

	private sealed class ByPositionComparer : IComparer<PictureInfo> {
		private ByPositionComparer() {
		}

		public int Compare(PictureInfo x, PictureInfo y) {
			// Orders by row first, then by the column difference.
			if (x.GetRow() > y.GetRow())
				return 1;
			else if (x.GetRow() < y.GetRow())
				return -1;

			return x.GetColumn() - y.GetColumn();
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly ByPositionComparer Instance = new ByPositionComparer();
	}
}
