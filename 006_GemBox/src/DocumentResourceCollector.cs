/*
 * Walks a whole DocumentModel with the visitor pattern and gathers the resources it uses: font
 * names, colors, list definitions, list styles and bullet pictures. Sections are visited first,
 * with their page setup, headers, footers and blocks, and document styles come after them. Formats
 * on paragraphs, runs, tables, cells and borders feed two private helpers that give each font and
 * color an index in order of first appearance. Lists are deduplicated with Contains. The getters
 * return the live collections, so they should be read after Visit(DocumentModel), and a second
 * walk appends to the same state.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

/// <summary>
/// Collects fonts, colors, list styles, list definitions and bullet pictures used by a document.
/// </summary>
internal sealed partial class DocumentResourceCollector : ElementVisitor
{
	/// <summary>
	/// Maps each font name to its index in order of first appearance, so the first font found gets
	/// 0.
	/// </summary>
	private readonly Dictionary<string, int> fontIndexes;
	/// <summary>
	/// The empty color is preassigned 0, so the first real color gets 1.
	/// </summary>
	private readonly Dictionary<Color, int> colorIndexes;
	private readonly List<ListStyle> listStyles;
	/// <summary>
	/// Each list override is stored once; Contains does a linear scan on every check.
	/// </summary>
	private readonly List<ListStyleOverrides> listInfoParts;

	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentResourceCollector" /> class.
	/// </summary>
	public DocumentResourceCollector()
	{
		fontIndexes = new Dictionary<string, int>();
		// Example: visiting red, then blue, then red again gives Empty=0, red=1, blue=2.
		colorIndexes = new Dictionary<Color, int>() { { Color.EmptyColor, 0 } };
		listStyles = new List<ListStyle>();
		listInfoParts = new List<ListStyleOverrides>();
		imageParts = new List<Picture>();
	}

	/// <summary>
	/// Returns the dictionary itself, so later visits change what the caller already holds.
	/// </summary>
	public Dictionary<string, int> GetFontIndexes()
	{
		return fontIndexes;
	}

	public Dictionary<Color, int> GetColorIndexes()
	{
		return colorIndexes;
	}

	public List<ListStyle> GetListStyles()
	{
		return listStyles;
	}

	public List<ListStyleOverrides> GetListDefinitions()
	{
		return listInfoParts;
	}

	public List<Picture> GetBulletPictures()
	{
		return imageParts;
	}

	/// <summary>
	/// The order matters: colors and fonts in section content get lower indexes than those found
	/// only in styles.
	/// </summary>
	public void Visit(DocumentModel documentModel)
	{
		foreach (Section section in documentModel.Sections)
			section.Accept(this);

		foreach (Style style in documentModel.Styles)
			Visit(style);
	}

	public void Visit(Section section)
	{
		// Page setup adds only the colors of the page borders.
		Visit(section.PageSetup);

		foreach (HeaderFooter headerFooter in section.HeadersFooters)
			headerFooter.Accept(this);

		foreach (Block block in section.Blocks)
			block.Accept(this);
	}

	public void Visit(HeaderFooter headerFooter)
	{
		foreach (Block block in headerFooter.Blocks)
			block.Accept(this);
	}

	public void Visit(Paragraph paragraph)
	{
		// Paragraph borders and background come first, then list resources, then the inline
		// content.
		Visit(paragraph.ParagraphFormat);
		Visit(paragraph.ListFormat);

		foreach (Inline inline in paragraph.Inlines)
			inline.Accept(this);
	}

	public void Visit(Table table)
	{
		TableFormat tableFormat = table.TableFormat;
		Visit(tableFormat.BackgroundColor);
		Visit(tableFormat.Borders);

		foreach (TableRow row in table.Rows)
			row.Accept(this);
	}

	public void Visit(TableRow row)
	{
		foreach (TableCell cell in row.Cells)
			cell.Accept(this);
	}

	public void Visit(TableCell cell)
	{
		TableCellFormat tableCellFormat = cell.CellFormat;
		Visit(tableCellFormat.BackgroundColor);
		Visit(tableCellFormat.Borders);

		foreach (Block block in cell.Blocks)
			block.Accept(this);
	}

	/// <summary>
	/// Markers, pictures, shapes, charts, notes and comments add no resources, and nothing inside
	/// them is visited.
	/// </summary>
	public void Visit(BookmarkStart bookmarkStart) { }

	public void Visit(BookmarkEnd bookmarkEnd) { }

	public void Visit(Field field)
	{
		Visit(field.CharacterFormat);

		foreach (Element element in field.InstructionElements)
			element.Accept(this);

		foreach (Element element in field.ResultElements)
			element.Accept(this);
	}

	public void Visit(Hyperlink hyperlink)
	{
		foreach (Inline inline in hyperlink.DisplayInlines)
			inline.Accept(this);
	}

	/// <summary>
	/// Blocks inside the box are walked like body blocks.
	/// </summary>
	public void Visit(TextBox changeBar)
	{
		foreach (Block block in changeBar.Blocks)
			block.Accept(this);
	}

	public void Visit(Picture picture) { }

	public void Visit(Group group)
	{
		foreach (DrawingElement drawingElement in group.GetElements())
			drawingElement.Accept(this);
	}

	public void Visit(PreservedDrawingElement preservedDrawingElement) { }

	public void Visit(Shape shape) { }

	public void Visit(OleObject oleObject) { }

	public void Visit(Run run)
	{
		Visit(run.CharacterFormat);
	}

	public void Visit(SpecialCharacter specialCharacter) { }

	public void Visit(PreservedInline tabChar)
	{
		// The character format is read through GetCharacterFormat.
		Visit(tabChar.GetCharacterFormat());
	}

	public void Visit(TableOfEntries tableOfContent)
	{
		foreach (Block block in tableOfContent.Entries)
			block.Accept(this);
	}

	public void Visit(Note note) { }

	public void Visit(BlockContentControl blockContentControl)
	{
		foreach (Block block in blockContentControl.Blocks)
			block.Accept(this);
	}

	public void Visit(InlineContentControl inlineContentControl)
	{
		foreach (Inline inline in inlineContentControl.Inlines)
			inline.Accept(this);
	}

	public void Visit(Chart chart) { }

	public void Visit(CommentStart commentStart) { }

	public void Visit(CommentEnd commentEnd) { }

	public void Visit(Comment comment) { }

	public void Visit(MoveRangeSeparator moveRangeSeparator) { }

	public void Visit(AlignmentTab alignmentTab) { }

	public void Visit(EditableRangeStart editableRangeStart) { }

	public void Visit(EditableRangeEnd editableRangeEnd) { }

	#region Helper methods

	private void Visit(MultipleBorders borders)
	{
		// Only the border colors are collected; the other border settings add nothing.
		foreach (SingleBorder border in borders)
			Visit(border.Color);
	}

	private void Visit(PageSetup pageSetup)
	{
		Visit(pageSetup.PageBorders);
	}

	private void Visit(ParagraphFormat paragraphFormat)
	{
		Visit(paragraphFormat.BackgroundColor);
		Visit(paragraphFormat.Borders);
	}

	private void Visit(CharacterFormat characterFormat)
	{
		// A null or empty font name is skipped, so it never takes an index.
		if (!String.IsNullOrEmpty(characterFormat.FontName))
			AddFontNameIfMissing(characterFormat.FontName);
		Visit(characterFormat.FontColor);
		Visit(characterFormat.BackgroundColor);
		Visit(characterFormat.HighlightColor);
		Visit(characterFormat.UnderlineColor);
		Visit(characterFormat.Border.Color);
	}

	private void Visit(ListFormat listFormat)
	{
		// A paragraph or style with no list adds nothing, not even its level formatting.
		if (!listFormat.IsList)
			return;

		var listOverride = listFormat.GetList();
		if (!listInfoParts.Contains(listOverride))
			listInfoParts.Add(listOverride);
		// The override's style is added here even when the style is never visited through the
		// document's Styles.
		if (!listStyles.Contains(listOverride.Style))
			listStyles.Add(listOverride.Style);

		// A bullet picture is added only when one is set, and only once.
		if (listFormat.ListLevelFormat.BulletPicture != null && !imageParts.Contains(listFormat.ListLevelFormat.BulletPicture))
			imageParts.Add(listFormat.ListLevelFormat.BulletPicture);

		// Fonts and colors used by the list level's numbering text are collected as well.
		Visit(listFormat.ListLevelFormat.CharacterFormat);
	}

	private void Visit(Style style)
	{
		// Any other style type falls through without adding anything.
		switch (style.StyleType)
		{
			case StyleType.Paragraph:
				Visit((ParagraphStyle)style);
				break;
			case StyleType.Character:
				Visit((CharacterStyle)style);
				break;
			case StyleType.List:
				Visit((ListStyle)style);
				break;
		}
	}

	private void Visit(ParagraphStyle paragraphStyle)
	{
		Visit(paragraphStyle.ParagraphFormat);
		// List formats on paragraph styles can add list definitions and list styles too.
		Visit(paragraphStyle.ListFormat);
		Visit(paragraphStyle.CharacterFormat);
	}

	private void Visit(CharacterStyle paragraphStyle)
	{
		Visit(paragraphStyle.CharacterFormat);
	}

	private void Visit(ListStyle listStyle)
	{
		// Only the character formats of the levels are collected here; listStyles is filled only
		// from ListFormat visits.
		foreach (var listLevel in listStyle.ListLevelFormats)
		{
			Visit(listLevel.CharacterFormat);
		}
	}

	private void AddFontNameIfMissing(string fontName)
	{
		if (!fontIndexes.ContainsKey(fontName))
			fontIndexes.Add(fontName, fontIndexes.Count);
	}

	private void Visit(Color color)
	{
		// Empty colors are skipped because Empty already holds index 0.
		if (!color.IsEmpty && !colorIndexes.ContainsKey(color))
			colorIndexes.Add(color, colorIndexes.Count);
	}

	#endregion
}
