/*
 * Writes a worksheet's legacy VML drawing parts: a main drawing with cell comments, form controls,
 * embedded objects and preserved raw markup, and a separate part for header/footer pictures. Each
 * static entry point builds an instance for one PartKind and calls the inherited Save. The
 * overrides supply the write decision, the base name, the namespace and the content, and
 * WriteContent dispatches on the kind. The package behind GetPackage supplies image parts, shape
 * ids and comment positions, while GetRelations collects the image relationships. Anchors come
 * from a drawing's stored anchor cells or, for comments without them, from default pixel offsets
 * walked across visible rows and columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

/// <summary>
/// Each entry point creates a fresh instance, and every field is readonly, so an instance writes
/// exactly one part for one worksheet.
/// </summary>
internal sealed class LegacyDrawingWriter : ImagePartWriter
{
	readonly ExcelWorksheet worksheet;
	readonly PartKind type;
	/// <summary>
	/// Preserved raw VML from a loaded file. The constructor never leaves this null, and GetParts
	/// hands this same object to the base writer for the main drawing.
	/// </summary>
	readonly NameFilter preservedParts;

	LegacyDrawingWriter(WorkbookWriter part, ExcelWorksheet worksheet, PartKind type)
		: base(part)
	{
		this.worksheet = worksheet;
		this.type = type;
		// PreservedData is used only when it is a RenderState2 whose GetAlignment result is
		// non-null. Otherwise an empty filter is used, so a worksheet built in memory writes no
		// preserved markup.
		var state = worksheet.PreservedData as RenderState2;
		this.preservedParts = state == null || state.GetAlignment() == null ? new NameFilter() : state.GetAlignment();
	}

	public static string WriteLegacyDrawing(WorkbookWriter part, ExcelWorksheet worksheet)
	{
		// Main drawing: comments, form controls, embedded objects and preserved markup.
		var generator = new LegacyDrawingWriter(part, worksheet, PartKind.LegacyDrawing);
		return generator.Save();
	}

	public static string WriteLegacyDrawingHeaderFooter(WorkbookWriter part, ExcelWorksheet worksheet)
	{
		// Separate part that holds only header/footer pictures.
		var generator = new LegacyDrawingWriter(part, worksheet, PartKind.LegacyDrawingHF);
		return generator.Save();
	}

	protected override bool ShouldWrite()
	{
		// The main drawing is needed if any of the four sources has content. Form controls are
		// searched inside group shapes too, so a control nested only in a group still counts.
		if (type == PartKind.LegacyDrawing)
			return worksheet.Comments.Count > 0 || HasVmlDrawingObjects(worksheet) || worksheet.EmbeddedObjects.Count > 0 || (preservedParts != null && !preservedParts.IsEmpty());

		// The header/footer part needs headers/footers that contain at least one picture.
		return worksheet.HasHeadersFooters && worksheet.HeadersFooters.HasPictures();
	}

	protected override UniqueItemSet GetParts()
	{
		// Only the main drawing exposes the preserved parts; the header/footer part reports none.
		return (type == PartKind.LegacyDrawing) ? preservedParts : null;
	}

	protected override string GetBaseName()
	{
		return StringTable.GetLabel(-535073525);
	}

	protected override string GetContentNamespace()
	{
		return VmlNamespaces.Vml.GetNamespace();
	}

	protected override void WriteContent(XmlWriter2 writer)
	{
		// Debug.Fail acts only in debug builds, so in a release build an unknown kind writes no
		// content.
		switch (type)
		{
			case PartKind.LegacyDrawing:
				WriteVmlDrawing(writer);
				break;

			case PartKind.LegacyDrawingHF:
				WriteVmlDrawingHF(writer);
				break;

			default:
				Debug.Fail("Invalid switch case");
				break;
		}
	}

	void WriteVmlDrawing(XmlWriter2 writer)
	{
		// Sections follow a fixed order: root and its three namespace declarations, header markup,
		// comment shapes, form controls, embedded objects, and finally preserved raw markup, so
		// preserved shapes follow every generated one.
		writer.WriteStartElement(VmlNamespaces.Vml.GetRootElement());
		writer.WriteNamespace(VmlNamespaces.Vml.GetPrefix(), VmlNamespaces.Vml.GetUri());
		writer.WriteNamespace(VmlNamespaces.Office.GetPrefix(), VmlNamespaces.Office.GetUri());
		writer.WriteNamespace(FunctionDescriptors.FunctionEntry15.GetPrefix(), FunctionDescriptors.FunctionEntry15.GetUri());

		// Preserved header markup from the loaded file replaces the default label, which is used
		// only when GetPattern yields null.
		writer.WriteRaw(preservedParts?.GetPattern() ?? StringTable.GetLabel(-535073503));

		// This block is emitted once, ahead of all comment shapes, and only when there are
		// comments.
		if (worksheet.Comments.Count > 0)
			writer.WriteRaw(StringTable.GetLabel(-535073644));

		// Comment shape ids restart at 1 for each drawing and advance only when a shape is
		// written, so skipped comments leave no gaps.
		int sheetCommentDesignerShapeId = 1;
		foreach (ExcelComment comment in worksheet.Comments)
		{
			// The stored position for this comment is split into a row and a column, which feed
			// both the anchor and the shape markup.
			CellRange.PositionToRowColumn(GetPackage().GetCommentPositions()[comment], out var row, out var column);

			// A comment is skipped only when all three tests fail: count minus margin equals 150,
			// the row is at or past that value, and the package does not ignore the limit. For
			// example, with that value at 150 and limits in force, row 149 is written and row 150
			// is not.
			if (worksheet.Parent.LimitedRowCount - worksheet.Parent.LimitedRowMargin + 5 != 155 ||
				worksheet.Parent.LimitedRowCount - worksheet.Parent.LimitedRowMargin > row ||
				GetPackage().IsLimitIgnored())
			{
				WriteCommentShape(writer, comment, sheetCommentDesignerShapeId, row, column);

				++sheetCommentDesignerShapeId;
			}
		}

		// Form controls follow a fixed marker label, and the walk descends into group shapes.
		if (HasVmlDrawingObjects(worksheet))
		{
			writer.WriteRaw(StringTable.GetLabel(-535073717));
			WriteWorksheetDrawingControlShapes(writer, worksheet);
		}

		if (worksheet.EmbeddedObjects.Count > 0)
		{
			// The same label precedes the picture shapes in WriteVmlDrawingHF.
			writer.WriteRaw(StringTable.GetLabel(-535072903));
			foreach (ExcelEmbeddedObject embeddedObject in worksheet.EmbeddedObjects)
				WriteEmbeddedObjectShape(writer, embeddedObject);
		}

		// Included names are written before excluded names. Both are emitted verbatim as raw
		// markup, so each must already be well-formed VML.
		if (preservedParts != null && !preservedParts.IsEmpty())
		{
			foreach (var value in preservedParts.GetIncludedNames())
				writer.WriteRaw(value);

			foreach (var value in preservedParts.GetExcludedNames())
				writer.WriteRaw(value);
		}

		writer.WriteEndElement();
	}

	void WriteVmlDrawingHF(XmlWriter2 writer)
	{
		// Mirrors the main drawing's root and namespaces, but this part always writes the default
		// header label and never preserved markup.
		writer.WriteStartElement(VmlNamespaces.Vml.GetRootElement());
		writer.WriteNamespace(VmlNamespaces.Vml.GetPrefix(), VmlNamespaces.Vml.GetUri());
		writer.WriteNamespace(VmlNamespaces.Office.GetPrefix(), VmlNamespaces.Office.GetUri());
		writer.WriteNamespace(FunctionDescriptors.FunctionEntry15.GetPrefix(), FunctionDescriptors.FunctionEntry15.GetUri());

		writer.WriteRaw(StringTable.GetLabel(-535073503));

		writer.WriteRaw(StringTable.GetLabel(-535072903));
		WriteWorksheetDrawingHFShape(writer, worksheet.HeadersFooters);

		writer.WriteEndElement();
	}

	void WriteCommentShape(XmlWriter2 writer, ExcelComment comment, int sheetCommentDesignerShapeId, int row, int column)
	{
		// The template takes six arguments: {0} shape id, {1} a visibility-dependent label, {2} an
		// extra label only for visible comments, {3} the anchor, {4} row and {5} column, all
		// formatted with the invariant culture.
		var markup = string.Format(CultureInfo.InvariantCulture,
			StringTable.GetLabel(-535072508),
			sheetCommentDesignerShapeId.ToString(CultureInfo.InvariantCulture),
			comment.IsVisible ? StringTable.GetLabel(-535794645) : StringTable.GetLabel(-535713030),
			comment.IsVisible ? StringTable.GetLabel(-535071886) : string.Empty,
			GetCommentAnchorString(comment, row, column),
			row.ToString(CultureInfo.InvariantCulture),
			column.ToString(CultureInfo.InvariantCulture));

		writer.WriteRaw(markup);
	}

	string GetCommentAnchorString(ExcelComment comment, int row, int column)
	{
		int leftColumn = 0;
		int topRow = 0;
		int columnInclusive = 0;
		int rowInclusive = 0;

		// Stored anchor cells win. The computed layout below is used only when either cell is
		// missing.
		var topLeftCell = comment.TopLeftCell;
		var bottomRightCell = comment.BottomRightCell;

		// It may be that the worksheet was created in memory and the comment was not initialized.
		if (topLeftCell != null && bottomRightCell != null)
		{
			return GetCommentAnchorString(topLeftCell, bottomRightCell);
		}

		// Pixel defaults: offsets inside the start column and row, and offsets inside the end
		// column and row when the comment has no size.
		var commentLeft = 15; // px
		var commentTop = 10; // px

		var commentWidth = 15; // px
		var commentHeight = 4; // px

		// The start column is one visible column right of the comment's column, skipping hidden
		// ones. At or beyond MaxColumns it is clamped to MaxColumns.
		var maxColumn = ExportOptions.GetDefault().MaxColumns;
		if (column < maxColumn)
		{
			leftColumn = AddRowColumnOffset(worksheet.Columns, column, 1, 16383);
		}
		else
		{
			leftColumn = maxColumn;
		}

		// With a size, the width in points is walked across columns from a 15 px offset in
		// leftColumn. Item2, the offset inside the end column, is converted from EMU to pixels and
		// becomes the end-column offset. With every column 100 units wide, a start offset of 10
		// and a width of 250 end two columns further on, at offset 60.
		var size = comment.GetSize();
		if (size.HasValue)
		{
			var columnSize = AddRowColumnOffset(worksheet.Columns, leftColumn,
				LengthUnitConverter.ToBaseUnitsExact(commentLeft, LengthUnit.Pixel),
				LengthUnitConverter.ToBaseUnitsExact(size.Value.GetWidth(), LengthUnit.Point), 16383);
			columnInclusive = columnSize.Item1;

			commentWidth = LengthUnitConverter.ToPixels(columnSize.Item2, LengthUnit.Emu);
		}
		else if (leftColumn <= maxColumn - 2)
			columnInclusive = AddRowColumnOffset(worksheet.Columns, leftColumn, 2, 16383);
		else
			columnInclusive = maxColumn;

		// The top row is one visible row above the comment's row; row 0 stays at 0.
		if (row > 0)
			topRow = AddRowColumnOffset(worksheet.Rows, row, -1, 1048575);
		else
			topRow = 0;

		// Height mirrors the width logic. A size walks rows from a 10 px offset; otherwise the
		// comment spans four visible rows below topRow, or is clamped to MaxRows.
		var maxRow = ExportOptions.GetDefault().MaxRows;
		size = comment.GetSize();
		if (size.HasValue)
		{
			var rowSize = AddRowColumnOffset(worksheet.Rows, topRow,
				LengthUnitConverter.ToBaseUnitsExact(commentTop, LengthUnit.Pixel),
				LengthUnitConverter.ToBaseUnitsExact(size.Value.GetHeight(), LengthUnit.Point), 1048575);
			rowInclusive = rowSize.Item1;

			commentHeight = LengthUnitConverter.ToPixels(rowSize.Item2, LengthUnit.Emu);
		}
		else if (topRow <= maxRow - 4)
			rowInclusive = AddRowColumnOffset(worksheet.Rows, topRow, 4, 1048575);
		else
			rowInclusive = maxRow;

		// Eight values in anchor order (start column, offset, start row, offset, end column,
		// offset, end row, offset) are joined by one separator label. A comment at row 5, column 3
		// with no size and nothing hidden gives 4, 15, 4, 10, 6, 15, 8, 4.
		return leftColumn.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			commentLeft.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			topRow.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			commentTop.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			columnInclusive.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			commentWidth.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			rowInclusive.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			commentHeight.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Builds the same eight-value anchor from explicit anchor cells, using their indexes as stored
	/// and converting their base-unit offsets. Form controls and embedded objects use this overload
	/// as well.
	/// </summary>
	static string GetCommentAnchorString(AnchorCell topLeftCell, AnchorCell bottomRightCell)
	{
		var topLeftColumnIndex_Column = topLeftCell.Column.Index;
		var topLeftColumnOffset_PX = LengthUnitConverter.FromBaseUnitsRounded(topLeftCell.ColumnOffset); // rounded to nearest int.
		var topLeftRowIndex_Row = topLeftCell.Row.Index;
		var topLeftRowOffset_PX = LengthUnitConverter.FromBaseUnitsRounded(topLeftCell.RowOffset); // rounded to nearest int.
		var bottomRightColumnIndex_Column = bottomRightCell.Column.Index;
		var bottomRightColumnOffset_PX = LengthUnitConverter.FromBaseUnitsRounded(bottomRightCell.ColumnOffset); // rounded to nearest int.
		var bottomRightRowIndex_Row = bottomRightCell.Row.Index;
		var bottomRightRowOffset_PX = LengthUnitConverter.FromBaseUnitsRounded(bottomRightCell.RowOffset); // rounded to nearest int.

		return topLeftColumnIndex_Column.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			topLeftColumnOffset_PX.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			topLeftRowIndex_Row.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			topLeftRowOffset_PX.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			bottomRightColumnIndex_Column.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			bottomRightColumnOffset_PX.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			bottomRightRowIndex_Row.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535621664) +
			bottomRightRowOffset_PX.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Walks forward from an offset inside entry index until the length maxOffset is covered,
	/// counting only ExtentEmuVisible. It returns the entry where that length ends and the offset
	/// inside that entry.
	/// </summary>
	static Tuple<int, long> AddRowColumnOffset(ExcelRowColumnCollectionBase rowColumns, int index, long offset, long maxOffset, int maxRowColumnIndex)
	{
		var currentRowColumn = rowColumns.UnsafeGetAtIndex(index);

		// If the rest of the start entry is longer than the length, the end lies in the same entry
		// at offset plus length.
		if (currentRowColumn.ExtentEmuVisible - offset > maxOffset)
			return new Tuple<int, long>(index, offset + maxOffset);
		else
		{
			var i = index;
			// sumOffset holds what is already covered: the remainder of the start entry, then each
			// whole entry passed.
			var sumOffset = currentRowColumn.ExtentEmuVisible - offset;

			// The loop stops before the first next entry that is at least as long as the length
			// still left, and the increment adds the extent of the entry just moved onto. With
			// extents of 100, offset 10 and length 250, the remainder is 90, then 190, and the
			// next entry (100 ≥ 60) holds the end at offset 60.
			for (; i + 1 <= maxRowColumnIndex; i++, sumOffset += rowColumns.UnsafeGetAtIndex(i).ExtentEmuVisible)
			{
				if (rowColumns.UnsafeGetAtIndex(i + 1).ExtentEmuVisible >= maxOffset - sumOffset)
					break;
			}

			// Running out of entries clamps the end to the last one, at its full visible extent.
			if (i == maxRowColumnIndex)
				return new Tuple<int, long>(maxRowColumnIndex, rowColumns.UnsafeGetAtIndex(maxRowColumnIndex).ExtentEmuVisible);
			else
				return new Tuple<int, long>(i + 1, maxOffset - sumOffset);
		}
	}

	/// <summary>
	/// Visits the default, first and even pages in that order; the default page adds no name
	/// fragment.
	/// </summary>
	void WriteWorksheetDrawingHFShape(XmlWriter2 writer, SheetHeaderFooter worksheetHeadersFooters)
	{
		if (worksheetHeadersFooters.IsDefaultPageDefined())
			WriteWorksheetDrawingHFShape(writer, worksheetHeadersFooters.DefaultPage, string.Empty);

		if (worksheetHeadersFooters.HasFirstPage)
			WriteWorksheetDrawingHFShape(writer, worksheetHeadersFooters.FirstPage, StringTable.GetLabel(-535073319));

		if (worksheetHeadersFooters.HasEvenPage)
			WriteWorksheetDrawingHFShape(writer, worksheetHeadersFooters.EvenPage, StringTable.GetLabel(-535529686));
	}

	void WriteWorksheetDrawingHFShape(XmlWriter2 writer, HeaderFooterPage headerFooterPage, string sheetHeaderFooterNameFragment)
	{
		// The header or footer label is prefixed to the page fragment.
		if (headerFooterPage.IsHeaderDefined())
			WriteWorksheetDrawingHFShape(writer, headerFooterPage.Header, StringTable.GetLabel(-535603895) + sheetHeaderFooterNameFragment);

		if (headerFooterPage.IsFooterDefined())
			WriteWorksheetDrawingHFShape(writer, headerFooterPage.Footer, StringTable.GetLabel(-535600478) + sheetHeaderFooterNameFragment);
	}

	void WriteWorksheetDrawingHFShape(XmlWriter2 writer, HeaderFooter headerFooter, string sheetHeaderFooterName)
	{
		// The section label is prefixed again, so a name reads section, then header/footer, then
		// page.
		if (headerFooter.IsLeftSectionDefined())
			WriteWorksheetDrawingHFShape(writer, headerFooter.LeftSection, StringTable.GetLabel(-535600390) + sheetHeaderFooterName);
		if (headerFooter.IsCenterSectionDefined())
			WriteWorksheetDrawingHFShape(writer, headerFooter.CenterSection, StringTable.GetLabel(-535600454) + sheetHeaderFooterName);
		if (headerFooter.IsRightSectionDefined())
			WriteWorksheetDrawingHFShape(writer, headerFooter.RightSection, StringTable.GetLabel(-535603741) + sheetHeaderFooterName);
	}

	void WriteWorksheetDrawingHFShape(XmlWriter2 writer, HeaderFooterSection headerFooterSection, string sheetHeaderFooterName)
	{
		// A section without a picture produces no shape, image part or shape id.
		ImageSource picture = headerFooterSection.Picture;
		if (picture == null)
			return;

		// The image part and a package shape id are created before any markup, so the relationship
		// and the title below can refer to them.
		var part = GetPackage().AddImagePart(PartName(), picture, null);
		var designerShapeId = GetPackage().GetNextShapeId();

		writer.WriteStartElement(StringTable.GetLabel(-535074619));
		writer.WriteAttribute(StringTable.GetLabel(-535811653), sheetHeaderFooterName);
		writer.WriteAttribute(StringTable.GetLabel(-535074793), StringTable.GetLabel(-535513098) + designerShapeId.ToString());
		writer.WriteAttribute(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535071899));
		// Style is the format label filled with the picture's width and height in the invariant
		// culture.
		writer.WriteAttribute(StringTable.GetLabel(-535819276), string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535072105), picture.GetWidth(), picture.GetHeight()));

		writer.WriteStartElement(StringTable.GetLabel(-535074712));
		// The relationship from this part to the image part supplies the id that links the element
		// to the picture.
		writer.WriteAttribute(StringTable.GetLabel(-535084551), GetRelations().AddRelationship(null, VmlNamespaces.Image.GetRelationshipType(), part, false).GetId());
		// The suffix is the shape id minus 1025, so shape id 1026 gives 1.
		writer.WriteAttribute(StringTable.GetLabel(-535072013), StringTable.GetLabel(-535467478) + (designerShapeId - 1025).ToString(CultureInfo.InvariantCulture));
		writer.WriteEndElement();

		// A child element with two fixed attributes closes the shape.
		writer.WriteStartElement(StringTable.GetLabel(-535072031));
		writer.WriteAttribute(StringTable.GetLabel(-535072226), StringTable.GetLabel(-535072246));
		writer.WriteAttribute(StringTable.GetLabel(-535713247), StringTable.GetLabel(-535599838));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Moves offset steps from index, counting only visible entries. Hidden entries are passed
	/// without using a step, and indices past Count count as visible without a lookup. The result
	/// is clamped to 0 or maxRowColumnIndex, and offset 0 returns index unchanged. With column 4
	/// hidden, index 3 and offset 2 pass 4, count 5 and 6, and return 6.
	/// </summary>
	static int AddRowColumnOffset(ExcelRowColumnCollectionBase rowColumns, int index, int offset, int maxRowColumnIndex)
	{
		var visibleIndex_Row = index;
		var step = offset;

		while (step != 0)
		{
			visibleIndex_Row += (step > 0) ? 1 : -1;
			if (visibleIndex_Row < 0)
			{
				visibleIndex_Row = 0;
				break;
			}
			else if (visibleIndex_Row > maxRowColumnIndex)
			{
				visibleIndex_Row = maxRowColumnIndex;
				break;
			}

			if (visibleIndex_Row > rowColumns.Count || !rowColumns.UnsafeGetAtIndex(visibleIndex_Row).Hidden)
				step += (step > 0) ? -1 : 1;
		}

		return visibleIndex_Row;
	}

	/// <summary>
	/// Depth first: a container's own controls are written before those of its groups, and each
	/// group is handled the same way.
	/// </summary>
	void WriteWorksheetDrawingControlShapes(XmlWriter2 writer, DrawingOwner worksheetDrawings)
	{
		foreach (ExcelFormControl formControl in worksheetDrawings.FormControls)
			WriteWorksheetDrawingControlShape(writer, formControl);

		foreach (ExcelGroupShape groupShape in worksheetDrawings.GroupShapes)
			WriteWorksheetDrawingControlShapes(writer, groupShape);
	}

	void WriteWorksheetDrawingControlShape(XmlWriter2 writer, ExcelFormControl formControl)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535074619));
		// VmlId becomes the shape identifier, and the name attribute is left out when empty.
		writer.WriteAttribute(StringTable.GetLabel(-535811653), formControl.VmlId);
		if (!string.IsNullOrEmpty(formControl.GetName()))
			writer.WriteAttribute(StringTable.GetLabel(-535074793), formControl.GetName());

		writer.WriteAttribute(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535072251));

		// Preserved content is replayed as attribute entries first, each with one label's text
		// removed from its value, then raw element entries. All attributes come before any child
		// content, as XML requires.
		if (formControl.Content is PropertyBag properties)
		{
			foreach (KeyValuePair<string, string> attribute in properties.GetEntries(StringTable.GetLabel(-535074771)))
				writer.WriteAttribute(attribute.Key, attribute.Value.Replace(StringTable.GetLabel(-535736933), string.Empty));

			foreach (KeyValuePair<string, string> element in properties.GetEntries(StringTable.GetLabel(-535073910)))
				writer.WriteRaw(element.Value);
		}
		else if (formControl is CheckBox || formControl is OptionButton || formControl is Label)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535072216), StringTable.GetLabel(-535599622));
			writer.WriteAttribute(StringTable.GetLabel(-535086241), StringTable.GetLabel(-535599622));
		}

		// A text box is written only when there is text, and client data always follows as the
		// last child.
		if (formControl.TextFrame.Paragraphs.Count > 0)
			WriteVmlTextbox(writer, formControl.TextFrame);

		WriteWorksheetDrawingObjectClientData(writer, formControl);

		writer.WriteEndElement();
	}

	void WriteEmbeddedObjectShape(XmlWriter2 writer, ExcelEmbeddedObject embeddedObject)
	{
		int designerShapeId;
		string referenceId;
		// The object's id decides the shape id and reference. With no id, a new package id is used
		// and stored back on the object, so a later write reuses it. An all-digit id is parsed and
		// reused. Any other id stays the reference, and a new package id feeds only the image
		// title.
		if (embeddedObject.GetId() == null)
		{
			designerShapeId = GetPackage().GetNextShapeId();
			embeddedObject.SetId(designerShapeId.ToString());

			referenceId = StringTable.GetLabel(-535513098) + designerShapeId;
		}
		else if (embeddedObject.GetId().All(char.IsDigit))
		{
			designerShapeId = int.Parse(embeddedObject.GetId());
			referenceId = StringTable.GetLabel(-535513098) + designerShapeId;
		}
		else
		{
			designerShapeId = GetPackage().GetNextShapeId();
			referenceId = embeddedObject.GetId();
		}

		writer.WriteStartElement(StringTable.GetLabel(-535074619));
		writer.WriteAttribute(StringTable.GetLabel(-535811653), referenceId);
		writer.WriteAttribute(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535071899));

		// Preserved attributes are written unchanged here, unlike form controls, whose values are
		// filtered.
		var vmlFormControlContent = embeddedObject.Content as PropertyBag;
		if (vmlFormControlContent != null)
		{
			foreach (var pair in vmlFormControlContent.GetEntries(StringTable.GetLabel(-535074771)))
				writer.WriteAttribute(pair.Key, pair.Value);

			foreach (var pair in vmlFormControlContent.GetEntries(StringTable.GetLabel(-535073910)))
				writer.WriteRaw(pair.Value);
		}
		else
		{
			// Without preserved content, two attributes get the same fixed label.
			writer.WriteAttribute(StringTable.GetLabel(-535072216), StringTable.GetLabel(-535599838));
			writer.WriteAttribute(StringTable.GetLabel(-535086241), StringTable.GetLabel(-535599838));
		}

		// The picture stream and format go into a new image part, and the relationship to it names
		// the image element below.
		var pictureId = GetPackage().AddImagePart(PartName(), embeddedObject.Picture.PictureStream, embeddedObject.Picture.PictureFormat, null);

		writer.WriteStartElement(StringTable.GetLabel(-535074712));
		writer.WriteAttribute(StringTable.GetLabel(-535084551), GetRelations().AddRelationship(null, VmlNamespaces.Image.GetRelationshipType(), pictureId, false).GetId());
		// The title suffix is the shape id minus 1025, as for header/footer pictures.
		writer.WriteAttribute(StringTable.GetLabel(-535072013), StringTable.GetLabel(-535467478) + (designerShapeId - 1025).ToString(CultureInfo.InvariantCulture));
		writer.WriteEndElement();

		// Client data comes last inside the shape.
		WriteEmbeddedObjectClientData(writer, embeddedObject, embeddedObject.IsLinked());

		writer.WriteEndElement();
	}

	static void WriteVmlTextbox(XmlWriter2 writer, TextBox textBox)
	{
		var format = textBox.Format;

		// The inset attribute lists the four internal margins in left, top, right, bottom order,
		// and the text body follows.
		writer.WriteStartElement(StringTable.GetLabel(-535073894));
		writer.WriteAttribute(StringTable.GetLabel(-535366542), SpreadsheetFormatter.FormatMargins(format.InternalMarginLeft, format.InternalMarginTop, format.InternalMarginRight, format.InternalMarginBottom));

		TextBodyWriter.Write(writer, textBox);

		writer.WriteEndElement();
	}

	static void WriteWorksheetDrawingObjectClientData(XmlWriter2 writer, ExcelFormControl formControl)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535074731));
		// The object type comes from the control's concrete type.
		writer.WriteAttribute(StringTable.GetLabel(-535073831), SpreadsheetFormatter.GetControlTypeName(formControl));

		FormControlState state = formControl.State;

		// Preserved raw elements from a loaded file come first, before any generated element.
		if (state.GetValue() is PropertyBag preservedElements)
		{
			foreach (KeyValuePair<string, string> element in preservedElements.GetEntries(string.Empty))
				writer.WriteRaw(element.Value);
		}

		// Free-floating drawings get both flags, MoveAndSize gets neither, and any other mode gets
		// only the second.
		if (formControl.Position.Mode == PositioningMode.FreeFloating)
			writer.WriteElement(StringTable.GetLabel(-535073846));
		if (formControl.Position.Mode != PositioningMode.MoveAndSize)
			writer.WriteElement(StringTable.GetLabel(-535073808));
		// The anchor uses the stored From/To cells through the static overload.
		writer.WriteElement(StringTable.GetLabel(-535073818), GetCommentAnchorString(formControl.Position.From, formControl.Position.To));

		// Combo boxes always get this element, with 8 when the state has no row index.
		if (formControl is ComboBox)
			writer.WriteElement(StringTable.GetLabel(-535074254), state.GetRowIndex().GetValueOrDefault(8));

		var locked = state.GetLocked();
		if (locked.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535074085), locked.Value);

		var visible = state.GetVisible();
		if (visible.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535074100), visible.Value);

		if (state.GetAnchorCell() != null)
		{
			var cellReference = new CellRangeReference(state.GetAnchorCell().Parent.Parent, state.GetAnchorCell()).ToString();
			writer.WriteElement(StringTable.GetLabel(-535074051), cellReference);
		}

		if (state.GetRange() != null)
		{
			// A stored source reference is preferred; otherwise one is built from the range, in
			// the same way as for the anchor cell.
			FormulaReference rangeReference = state.GetRangeSource() ?? new CellRangeReference(state.GetRange().Parent.Parent, state.GetRange());
			writer.WriteElement(StringTable.GetLabel(-535074304), rangeReference.ToString());
		}

		var columnIndex = state.GetColumnIndex();
		if (columnIndex.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073954), columnIndex.GetValueOrDefault().ToString(CultureInfo.InvariantCulture));

		var indices = state.GetIndices();
		// Indices are invariant-formatted and joined by a separator label; a null or empty list
		// writes nothing.
		if (indices != null && indices.Count > 0)
			writer.WriteElement(StringTable.GetLabel(-535074066), string.Join(StringTable.GetLabel(-535625524), indices.Select(index => index.ToString(CultureInfo.InvariantCulture)).ToArray()));

		// Written when unset or true, with a different label for each case; an explicit false
		// writes nothing.
		var autoSize = state.GetAutoSize();
		if (!autoSize.HasValue || autoSize.Value)
			writer.WriteElement(StringTable.GetLabel(-535074166), autoSize.HasValue ? StringTable.GetLabel(-535703666) : StringTable.GetLabel(-535604531));

		// A hidden border uses one element name for list and combo boxes and another for all other
		// controls.
		if (!state.GetShowBorder())
		{
			if (formControl is ComboBox || formControl is ListBox)
				writer.WriteElement(StringTable.GetLabel(-535074268));
			else
				writer.WriteElement(StringTable.GetLabel(-535074273));
		}

		var width = state.GetWidth();
		if (width.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073974), width.Value.ToString(CultureInfo.InvariantCulture));

		var height = state.GetHeight();
		if (height.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073978), height.Value.ToString(CultureInfo.InvariantCulture));

		var offsetX = state.GetOffsetX();
		if (offsetX.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073934), offsetX.Value.ToString(CultureInfo.InvariantCulture));

		var offsetY = state.GetOffsetY();
		if (offsetY.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535074184), offsetY.Value.ToString(CultureInfo.InvariantCulture));

		var zIndex = state.GetZIndex();
		if (zIndex.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073938), zIndex.Value.ToString(CultureInfo.InvariantCulture));

		var selectionType = state.GetSelectionType();
		if (selectionType.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535074118), SpreadsheetFormatter.FormatSelectionType(selectionType.Value));

		if (state.Label != null)
			writer.WriteElement(StringTable.GetLabel(-535074218), state.Label);

		var horizontalAlignment = state.GetHorizontalAlignment();
		// An explicit alignment wins. Otherwise the first paragraph's alignment is written only
		// when it isn't Left.
		if (horizontalAlignment.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535074187), SpreadsheetFormatter.FormatHorizontalAlignment(horizontalAlignment.Value));
		else if (formControl.TextFrame.Paragraphs.Count > 0 && formControl.TextFrame.Paragraphs[0].Format.Alignment != HorizontalAlignment.Left)
			writer.WriteElement(StringTable.GetLabel(-535074187), SpreadsheetFormatter.FormatHorizontalAlignment(formControl.TextFrame.Paragraphs[0].Format.Alignment));

		var verticalAlignment = state.GetVerticalAlignment();
		// Vertical alignment follows the same rule, with Top from the text frame left out.
		if (verticalAlignment.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073384), SpreadsheetFormatter.FormatVerticalAlignment(verticalAlignment.Value));
		else if (formControl.TextFrame.Format.VerticalAlignment != VerticalAlignment.Top)
			writer.WriteElement(StringTable.GetLabel(-535073384), SpreadsheetFormatter.FormatVerticalAlignment(formControl.TextFrame.Format.VerticalAlignment));

		var scrollBar = formControl as ScrollBar;
		// A scroll bar wider than it is tall gets this element.
		if (scrollBar != null && scrollBar.Position.Width > scrollBar.Position.Height)
			writer.WriteElement(StringTable.GetLabel(-535073397));

		var printable = state.GetPrintable();
		// bool.ToString writes True or False.
		if (printable.HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073351), printable.Value.ToString());

		if (state.GetEnabled().HasValue)
			writer.WriteElement(StringTable.GetLabel(-535073997));

		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns true as soon as a form control is found at any group depth. Group shapes on their
	/// own count for nothing.
	/// </summary>
	bool HasVmlDrawingObjects(DrawingOwner drawingContainerShape)
	{
		if (drawingContainerShape.FormControls.Count > 0)
			return true;

		foreach (ExcelGroupShape groupShape in drawingContainerShape.GroupShapes)
		{
			if (HasVmlDrawingObjects(groupShape))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Writes the same mode flags and anchor as form controls, then fixed object-type elements, and
	/// a link element only for linked objects.
	/// </summary>
	static void WriteEmbeddedObjectClientData(XmlWriter2 writer, ExcelDrawing excelDrawing, bool isLinked)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535074731));
		writer.WriteAttribute(StringTable.GetLabel(-535073831), StringTable.GetLabel(-535072218));
		if (excelDrawing.Position.Mode == PositioningMode.FreeFloating)
			writer.WriteElement(StringTable.GetLabel(-535073846));
		if (excelDrawing.Position.Mode != PositioningMode.MoveAndSize)
			writer.WriteElement(StringTable.GetLabel(-535073808));
		writer.WriteElement(StringTable.GetLabel(-535073818), GetCommentAnchorString(excelDrawing.Position.From, excelDrawing.Position.To));
		writer.WriteElement(StringTable.GetLabel(-535072175), StringTable.GetLabel(-535072218));
		writer.WriteElement(StringTable.GetLabel(-535072180));

		if (isLinked)
			writer.WriteElement(StringTable.GetLabel(-535072131));

		writer.WriteEndElement();
	}

	/// <summary>
	/// Selects which of the two VML parts an instance writes.
	/// </summary>
	enum PartKind
	{
		LegacyDrawing = 0,
		LegacyDrawingHF = 1,
	}
}
