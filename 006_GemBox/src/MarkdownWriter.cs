/*
 * Converts a GemBox DocumentModel into Markdown text on a TextWriter, walking sections and their
 * blocks in order and dispatching paragraphs and tables to dedicated emitters. Inline content goes
 * through the shared InlineMarkdownWriter, which can call back into AddNote to register footnotes.
 * A flag records whether the last block was a list item, so the next paragraph or table can close
 * the list with a blank line. Footnote definitions are appended only after every section has been
 * written, and images are saved last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed class MarkdownWriter
{
	private readonly DocumentModel document;
	private readonly TextWriter writer;
	private readonly MarkdownSaveOptions options;
	private readonly InlineMarkdownWriter inlineWriter;
	private readonly ListItemMap listItems;
	/// <summary>
	/// Set by each list item; the next non-list paragraph or table writes the blank line that ends
	/// the list and then clears it.
	/// </summary>
	private bool afterListItem;
	// Visible width of the last list-item marker, for aligning continuation lines.
	private int listMarkerWidth;
	/// <summary>
	/// Footnotes in the order they were registered; the index plus one is the label.
	/// </summary>
	private readonly List<(string Label, Note Note)> notes = new List<(string, Note)>();

	public MarkdownWriter(DocumentModel model, TextWriter writer, MarkdownSaveOptions options,
		string outputDir, string baseName, Dictionary<byte[], PictureResource> src)
	{
		document = model;
		this.writer = writer;
		this.options = options;
		listItems = model.ckag(false);
		inlineWriter = new InlineMarkdownWriter(this, writer, options, outputDir, baseName, src);
	}

	public void WriteDocument()
	{
		bool flag = true;
		foreach (Section sect in document.Sections)
		{
			// Every section after the first is preceded by a page-break comment between blank
			// lines.
			if (!flag)
			{
				writer.WriteLine();
				writer.WriteLine("<!-- PAGEBREAK -->");
				writer.WriteLine();
			}
			WriteBlocks(sect.Blocks);
			flag = false;
		}

		// Notes come after all blocks, so every label registered while writing inlines is already
		// in the list.
		WriteNotes();
		inlineWriter.SaveImages();
	}

	internal void WriteBlocks(IList<Block> blks)
	{
		foreach (Block blk in blks)
			WriteBlock(blk);
	}

	private void WriteBlock(Block blk)
	{
		switch (blk.ElementType)
		{
			case ElementType.Paragraph:
				WriteParagraph((Paragraph)blk);
				break;
			case ElementType.Table:
				WriteTable((Table)blk);
				break;
		}
	}

	private void WriteParagraph(Paragraph para)
	{
		string styleName = para.ParagraphFormat.Style?.Name ?? string.Empty;
		int headingLevel = GetHeadingLevel(styleName);
		int quoteDepth = GetQuoteDepth(para, styleName);
		// List membership is checked before style, so a list paragraph with a heading or quote
		// style is still written as a list item.
		ListItem item = listItems.GetItem(para);
		if (item != null)
		{
			WriteListItem(para, item);
			afterListItem = true;
			return;
		}

		bool continueItem = afterListItem;
		// List items end with a single newline, so this blank line is what separates the list from
		// the following block.
		if (afterListItem)
		{
			writer.WriteLine();
			afterListItem = false;
		}

		if (string.Equals(styleName, "Quote", StringComparison.OrdinalIgnoreCase))
		{
			// A "Quote" paragraph directly after a list item, indented at least 36pt, becomes
			// indented content under that item; otherwise it becomes a fenced code block.
			if (continueItem && para.ParagraphFormat.LeftIndentation >= 36d)
			{
				WriteIndentedQuote(para);
				return;
			}
			WriteCodeBlock(para);
			return;
		}

		// Paragraphs styled "Quote" have already returned above, so only "Intense Quote"
		// paragraphs reach this branch.
		if (quoteDepth > 0)
		{
			WriteBlockQuote(para, quoteDepth);
			return;
		}

		// For example, style "Heading 2" gives level 2 and the line starts with "## ".
		if (headingLevel > 0)
		{
			writer.Write(new string('#', headingLevel));
			writer.Write(' ');
			inlineWriter.WriteInlines(para.Inlines);
			writer.WriteLine();
			writer.WriteLine();
			return;
		}

		string code = inlineWriter.InlinesToString(para.Inlines);
		// An empty paragraph produces one blank line instead of the usual two.
		if (string.IsNullOrEmpty(code))
		{
			writer.WriteLine();
			return;
		}

		writer.Write(code);
		writer.WriteLine();
		writer.WriteLine();
	}

	private void WriteBlockQuote(Paragraph para, int level)
	{
		writer.Write(new string('>', level));
		writer.Write(' ');
		inlineWriter.WriteInlines(para.Inlines);
		writer.WriteLine();
		writer.WriteLine();
	}

	private void WriteListItem(Paragraph para, ListItem item)
	{
		ListFormat fmt = para.ListFormat;
		int level = fmt.ListLevelNumber;
		// Nested levels indent by two spaces each; for example, level 1 numbered item 3 gives "
		// 3. ", a marker width of 5.
		string indent = new string(' ', level * 2);
		string marker = fmt.ListLevelFormat.NumberStyle == NumberStyle.Bullet
			? "- "
			: string.Format(CultureInfo.InvariantCulture, "{0}. ", item.Numbers[level]);

		writer.Write(indent);
		writer.Write(marker);
		inlineWriter.WriteInlines(para.Inlines);
		writer.WriteLine();
		// No blank line follows, so consecutive items form a tight list.
		listMarkerWidth = indent.Length + marker.Length;
	}

	private void WriteIndentedQuote(Paragraph para)
	{
		// Indenting four columns beyond the marker makes the text an indented code block inside
		// the list item; a marker width of 5 gives 9 spaces.
		string indentStr = new string(' ', this.listMarkerWidth + 4);
		StringBuilder buf = new StringBuilder();
		// Only run text and line breaks are kept; any other inline is dropped.
		foreach (Inline child in para.Inlines)
		{
			if (child is Run r)
			{
				buf.Append(r.Text);
				continue;
			}
			if (child is SpecialCharacter sc && sc.CharacterType == SpecialCharacterType.LineBreak)
			{
				WriteIndentedLine(indentStr, buf);
				buf.Length = 0;
			}
		}
		// Flushes the text after the last line break, then a blank line ends the block.
		WriteIndentedLine(indentStr, buf);
		writer.WriteLine();
	}

	// Emits an indented line; the indent is omitted when the buffer is blank.
	private void WriteIndentedLine(string indentStr, StringBuilder buf)
	{
		if (buf.Length > 0)
		{
			writer.Write(indentStr);
			writer.Write(buf.ToString());
		}
		writer.WriteLine();
	}

	private void WriteCodeBlock(Paragraph para)
	{
		writer.WriteLine("```");
		foreach (Inline child in para.Inlines)
		{
			if (child is Run run)
			{
				// Run text is written verbatim, with no Markdown escaping inside the fence.
				writer.Write(run.Text);
				continue;
			}

			if (child is SpecialCharacter sc
				&& sc.CharacterType == SpecialCharacterType.LineBreak)
			{
				writer.WriteLine();
			}
		}
		writer.WriteLine();
		writer.WriteLine("```");
		writer.WriteLine();
	}

	private void WriteTable(Table table)
	{
		if (afterListItem)
		{
			writer.WriteLine();
			afterListItem = false;
		}

		// How many cells to output per row.
		int width = 0;
		// The widest row sets the column count; shorter rows are padded with empty cells in
		// WriteRow.
		foreach (var row in table.Rows)
			if (row.Cells.Count > width)
				width = row.Cells.Count;

		if (width == 0)
			return;

		// The delimiter row is emitted only when the table defines columns, and then it always
		// goes directly after the first row.
		bool emittedSep = table.Columns.Count > 0;
		bool alignSent = false;
		TableRow headerRow = table.Rows.Count > 0 ? table.Rows[0] : null;

		foreach (var row in table.Rows)
		{
			WriteRow(row, width);
			if (emittedSep && !alignSent)
			{
				WriteAlignmentRow(headerRow, width);
				alignSent = true;
			}
		}

		writer.WriteLine();
	}

	private void WriteRow(TableRow row, int width)
	{
		writer.Write('|');
		for (int i = 0; i < width; i++)
		{
			string cellText = i < row.Cells.Count ? GetCellText(row.Cells[i]) : string.Empty;
			writer.Write(' ');
			writer.Write(EscapeCellText(cellText));
			writer.Write(" |");
		}
		writer.WriteLine();
	}

	private void WriteAlignmentRow(TableRow headerRow, int width)
	{
		writer.Write('|');
		for (int i = 0; i < width; i++)
		{
			HorizontalAlignment align = GetCellAlignment(headerRow, i);
			writer.Write(GetAlignmentMarker(align));
		}
		writer.WriteLine();
	}

	private static HorizontalAlignment GetCellAlignment(TableRow row, int col)
	{
		// Missing header cells, or cells with no paragraph, fall back to left alignment.
		if (row == null || col >= row.Cells.Count)
			return HorizontalAlignment.Left;

		// Only the first paragraph of the header cell decides the column's alignment.
		foreach (var block in row.Cells[col].Blocks)
			if (block is Paragraph para)
				return para.ParagraphFormat.Alignment;

		return HorizontalAlignment.Left;
	}

	private static string GetAlignmentMarker(HorizontalAlignment align)
	{
		switch (align)
		{
			case HorizontalAlignment.Center:
				return " :---: |";
			case HorizontalAlignment.Right:
				return " ---: |";
			default:
				return " --- |";
		}
	}

	private string GetCellText(TableCell cell)
	{
		using var buf = new StringWriter();
		// Non-paragraph blocks such as nested tables are skipped; paragraphs are joined with
		// single spaces so the cell stays on one row.
		foreach (Block blk in cell.Blocks)
		{
			if (blk is Paragraph para)
			{
				if (buf.GetStringBuilder().Length > 0)
					buf.Write(' ');
				inlineWriter.WriteInlinesTo(para.Inlines, buf);
			}
		}
		return buf.ToString();
	}

	private static string EscapeCellText(string text)
	{
		// Backslashes are doubled first so the backslashes added for pipes are not doubled again;
		// for example "a|b" becomes "a\|b". Line breaks become spaces to keep the row on one line.
		return text.Replace("\\", "\\\\")
			.Replace("|", "\\|")
			.Replace("\r", " ")
			.Replace("\n", " ");
	}

	private static int GetHeadingLevel(string name)
	{
		if (!name.StartsWith("Heading", StringComparison.OrdinalIgnoreCase))
			return 0;

		// Index 8 skips "Heading" and the character after it, so "Heading 3" parses "3"; values
		// outside 1 to 6 give 0.
		if (name.Length > 8 && int.TryParse(name.Substring(8), out int level) && level >= 1 && level <= 6)
			return level;

		return 0;
	}

	private static int GetQuoteDepth(Paragraph para, string styleName)
	{
		bool isQuote = string.Equals(styleName, "Quote", StringComparison.OrdinalIgnoreCase);
		bool isIntense = string.Equals(styleName, "Intense Quote", StringComparison.OrdinalIgnoreCase);
		if (!isQuote && !isIntense)
			return 0;

		// Each blockquote level indents by 0.25in (18pt).
		double left = para.ParagraphFormat.LeftIndentation;
		// For example, 36pt gives depth 2; 30pt rounds to 2 but misses 36 by more than 0.01, so
		// the style default applies.
		int depth = (int)Math.Round(left / 18d);
		if (depth > 0 && Math.Abs(left - (depth * 18d)) < 0.01)
			return depth;

		// Zero or irregular indentation gives depth 1 for "Quote" and 2 for "Intense Quote".
		return isQuote ? 1 : 2;
	}

	internal string AddNote(Note note)
	{
		// Labels are 1-based and sequential, so the third note registered gets "3".
		string label = (notes.Count + 1).ToString(CultureInfo.InvariantCulture);
		notes.Add((label, note));
		return label;
	}

	private void WriteNotes()
	{
		if (notes.Count == 0)
			return;

		writer.WriteLine();
		foreach (var item in notes)
		{
			// Each definition is written as "[^label]: " followed by the note content on one line.
			writer.Write("[^");
			writer.Write(item.Label);
			writer.Write("]: ");
			inlineWriter.WriteNoteContent(item.Note);
			writer.WriteLine();
		}
	}
}
