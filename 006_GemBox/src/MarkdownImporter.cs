/*
 * Converts Markdown text into GemBox.Document blocks in two passes. SplitDefinitions first reads
 * every line, removes link reference and footnote definitions that lie outside fenced code, and
 * queues the remaining lines. ParseBlocks then dequeues those lines, tries the block constructs in
 * a fixed order, and passes text to AppendInlines, which recursively builds runs for emphasis,
 * code spans, images, links and footnotes. The list fields are shared state across the block
 * methods and are cleared by ResetListState whenever a non-list block appears. Load puts the
 * result in a new section, while ParseToBlocks returns a detached list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.Tables;
using Drawing = GemBox.Document.Drawing;

// Lightweight Markdown importer (GFM-like subset).
// Supports headings, paragraphs, bold, italic, strikethrough, inline code, links, pictures, code fences/blocks, blockquotes, lists, tables, footnotes, reference links, and horizontal rules.
internal sealed partial class MarkdownImporter
{
	// Definitions visible to the inline parser for resolving reference-style links, images and footnotes: linkReferences maps label -> URL; footnoteDefinitions maps label -> footnote text.
	private readonly IReadOnlyDictionary<string, string> linkReferences;
	private readonly IReadOnlyDictionary<string, string> footnoteDefinitions;

	// Resolver used to load picture data referenced from inline images.
	private readonly IResourceLoader2 resourceLoader;

	/// <summary>
	/// Created lazily by GetListStyle and cleared by ResetListState, so consecutive items of one
	/// kind share a single list style and a list broken by another block starts a new one.
	/// </summary>
	private ListStyle bulletListStyle;
	private ListStyle numberedListStyle;
	/// <summary>
	/// Stack of marker indents (leading spaces halved) for the currently open nesting levels; its
	/// count minus one is the level given to the next item.
	/// </summary>
	private readonly List<int> listIndentStack = new List<int>();
	/// <summary>
	/// Offset of the current item's content within its marker line; GetListContentIndent adds 4 to
	/// it to get the indent that nested block content needs.
	/// </summary>
	private int listContentIndent;
	private int listLevel;
	/// <summary>
	/// Set when a blank line is followed by a code-indented line inside an open item, so the next
	/// continuation is joined with a line break rather than a separator run.
	/// </summary>
	private bool pendingLineBreak;

	/// <summary>
	/// Instances come only from Load and ParseToBlocks, after SplitDefinitions has produced both
	/// dictionaries.
	/// </summary>
	MarkdownImporter(DocumentModel document, IReadOnlyDictionary<string, string> linkReferences,
		IReadOnlyDictionary<string, string> footnoteDefinitions, IResourceLoader2 resourceLoader)
	{
		// Every block and inline created by this importer is constructed against this document.
		this.cxrb = document;
		this.linkReferences = linkReferences;
		this.footnoteDefinitions = footnoteDefinitions;
		this.resourceLoader = resourceLoader;
	}

	// Imports the full document body from the given stream, appending the resulting blocks to a new section.
	public static void Load(TextReader input, DocumentModel document, IResourceLoader2 resourceLoader)
	{
		// Read everything first, because the parser needs to distinguish between definitions and the content on later lines.
		SplitDefinitions(input, out var lines, out var linkReferences, out var footnoteDefinitions);

		var importer = new MarkdownImporter(document, linkReferences, footnoteDefinitions, resourceLoader);
		importer.ReadSection(lines);
	}

	/// <summary>
	/// Returns the parsed blocks without adding them to any section. Null or empty markdown gives
	/// an empty array before any loader is built.
	/// </summary>
	public static IList<Block> ParseToBlocks(string markdown, DocumentModel document, MarkdownLoadOptions options)
	{
		if (string.IsNullOrEmpty(markdown))
			return Array.Empty<Block>();

		// The base address is passed on only when the options report it as set; a null options
		// object or an unset address passes null.
		IResourceLoader2 loader = new BaseUriResourceLoader(UriHelper.cuqw(options?.IsBaseAddressSet() == true ? options.BaseAddress : null));
		// Resource loading handlers, when present, wrap the base loader so picture loads go
		// through them.
		if (options?.HasResourceLoadingHandlers() == true)
			loader = new ImageLoaderDecorator(options, loader);

		SplitDefinitions(new StringReader(markdown), out var lines, out var linkReferences, out var footnoteDefinitions);
		var blocks = new List<Block>();
		new MarkdownImporter(document, linkReferences, footnoteDefinitions, loader).ParseBlocks(lines, blocks);
		return blocks;
	}

	/// <summary>
	/// Pre-pass that separates definitions from content. Lines inside a fenced block are queued
	/// untouched, so definition-like text in code is kept. Labels compare case-insensitively and a
	/// later definition with the same label replaces the earlier one. The definition lines
	/// themselves never reach the block parser.
	/// </summary>
	private static void SplitDefinitions(TextReader reader, out Queue<string> lines, out Dictionary<string, string> linkReferences, out Dictionary<string, string> footnoteDefinitions)
	{
		var allLines = new List<string>();
		string line;
		while ((line = reader.ReadLine()) != null)
			allLines.Add(line);

		linkReferences = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		footnoteDefinitions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		lines = new Queue<string>();

		int index = 0;
		// openFenceLength greater than zero means the scan is inside a fence; the character and
		// length are needed to recognise the matching close.
		char openFenceChar = '\0';
		int openFenceLength = 0;
		while (index < allLines.Count)
		{
			string current = allLines[index];
			if (openFenceLength > 0)
			{
				// The closing line is queued as well, so ReadFencedCodeBlock sees both fence
				// lines.
				if (IsFenceClose(current.AsSpan(), openFenceChar, openFenceLength))
					openFenceLength = 0;
				lines.Enqueue(current);
				index++;
				continue;
			}
			// The out values go straight into the fence state; on failure TryParseFence resets
			// them to '\0' and 0, which keeps the scan outside a fence.
			if (TryParseFence(current.AsSpan(), out openFenceChar, out openFenceLength))
			{
				lines.Enqueue(current);
				index++;
				continue;
			}
			if (TryParseFootnoteDefinition(current.AsSpan(), out string footnoteLabel, out string footnoteText))
			{
				// Index moves past the definition line first, so ReadContinuationLines starts at
				// the line after it and leaves index on the first line it did not absorb.
				index++;
				footnoteDefinitions[footnoteLabel] = ReadContinuationLines(allLines, ref index, footnoteText);
			}
			else if (TryParseLinkReference(current.AsSpan(), out string referenceLabel, out string referenceUrl))
			{
				linkReferences[referenceLabel] = referenceUrl;
				index++;
			}
			else
			{
				lines.Enqueue(current);
				index++;
			}
		}
	}

	/// <summary>
	/// Appends the following lines indented by two spaces or a tab to a footnote's first line,
	/// stopping at the first other line; a blank line also stops it. Each line is joined with a
	/// space, or with '\n' when the text so far ends in two spaces. Example: "First  " then "
	/// second" gives "First  \nsecond"; the trailing spaces stay before the newline.
	/// </summary>
	private static string ReadContinuationLines(List<string> lines, ref int index, string firstLine)
	{
		var builder = new StringBuilder(firstLine);
		while (index < lines.Count && IsCodeIndent(lines[index].AsSpan()))
		{
			string text = StripCodeIndent(lines[index].AsSpan());
			int length = builder.Length;
			bool hardBreak = length >= 2 && builder[length - 1] == ' ' && builder[length - 2] == ' ';
			builder.Append(hardBreak ? '\n' : ' ');
			builder.Append(text);
			index++;
		}
		return builder.ToString();
	}

	private void ReadSection(Queue<string> lines)
	{
		var section = new Section(cxrb);
		cxrb.Sections.Add(section);
		ParseBlocks(lines, section.Blocks);
	}

	/// <summary>
	/// Consumes the queue one block at a time; the order of the checks decides which construct wins
	/// when a line could match several. afterBlank starts true so indented list content is possible
	/// on the first line.
	/// </summary>
	private void ParseBlocks(Queue<string> lines, IList<Block> blocks)
	{
		bool afterBlank = true;
		while (lines.Count > 0)
		{
			string line = lines.Dequeue();
			// A blank line keeps list state only when the next non-empty line continues the list;
			// a code-indented continuation also asks for a line break before the next appended
			// text.
			if (string.IsNullOrEmpty(line))
			{
				if (!IsListContinuation(lines, out bool isCodeContinuation))
					ResetListState();
				else if (isCodeContinuation)
					pendingLineBreak = true;
				afterBlank = true;
				continue;
			}

			ReadOnlySpan<char> span = line.AsSpan();
			bool wasAfterBlank = afterBlank;
			afterBlank = false;

			// Fences are tried first so their contents are never read as other markup.
			if (TryParseFencedCode(blocks, lines, span))
				continue;
			// Nested list content needs a preceding blank line; without one, an indented line
			// falls through to TryAppendListContinuation.
			if (wasAfterBlank && TryParseIndentedBlock(blocks, lines, span))
				continue;
			// Short-circuit order matters: a line such as "- - -" is taken as a horizontal rule
			// before it can be read as a list item.
			if (TryParseTable(blocks, lines, line, span) || TryParseHorizontalRule(blocks, span) || TryParseBlockQuote(blocks, lines, span) || TryParseListItem(blocks, span) || TryAppendListContinuation(span))
				continue;

			// Reached only when no list item is open or the line lacks a code indent, because
			// TryAppendListContinuation would otherwise have taken it.
			if (TryParseIndentedCodeBlock(blocks, lines, line))
			{
				ResetListState();
				continue;
			}

			// Headings and paragraphs end any open list.
			ResetListState();
			int headingLevel = GetAtxHeadingLevel(span);
			if (headingLevel > 0)
			{
				// The slice skips the hashes and the space GetAtxHeadingLevel requires; "## Title
				// ##" gives level 2 and the text "Title".
				blocks.Add(CreateHeadingParagraph(headingLevel, TrimClosingHashes(span.Slice(headingLevel + 1))));
			}
			else if (lines.Count > 0 && TryParseSetextUnderline(lines.Peek().AsSpan(), out int setextLevel))
			{
				// The underline line is consumed here, so it is not parsed as a rule or list item
				// afterwards.
				lines.Dequeue();
				blocks.Add(CreateHeadingParagraph(setextLevel, span));
			}
			else
			{
				blocks.Add(CreateTextParagraph(line, lines));
			}
		}
	}

	/// <summary>
	/// Clears all list state so the next list item starts a new list style, numbering and nesting.
	/// </summary>
	private void ResetListState()
	{
		bulletListStyle = null;
		numberedListStyle = null;
		listIndentStack.Clear();
		cxri = null;
		pendingLineBreak = false;
		listContentIndent = 0;
		listLevel = 0;
	}

	/// <summary>
	/// Looks ahead past empty lines to the first non-empty one without consuming anything. With an
	/// item open, a code-indented line continues it. A list marker continues the list only when it
	/// is indented deeper than the current level or is numbered while a numbered list is active. A
	/// bullet at the same or a shallower indent returns false, so the list is reset and that bullet
	/// starts a new list.
	/// </summary>
	private bool IsListContinuation(Queue<string> lines, out bool isCodeContinuation)
	{
		isCodeContinuation = false;
		if (bulletListStyle == null && numberedListStyle == null)
			return false;

		foreach (string line in lines)
		{
			if (string.IsNullOrEmpty(line))
				continue;

			ReadOnlySpan<char> span = line.AsSpan();
			if (cxri != null && TryGetCodeIndent(span, out _))
			{
				isCodeContinuation = true;
				return true;
			}

			if (TryParseListMarker(span, out int indent, out bool isBullet, out _))
			{
				int currentIndent = listIndentStack.Count > 0 ? listIndentStack[listIndentStack.Count - 1] : 0;
				return indent > currentIndent || !isBullet && numberedListStyle != null;
			}

			return false;
		}

		return false;
	}

	private bool TryParseFencedCode(IList<Block> blocks, Queue<string> lines, ReadOnlySpan<char> line)
	{
		if (!TryParseFence(line, out char fenceChar, out int fenceLength))
			return false;

		ResetListState();
		blocks.Add(ReadFencedCodeBlock(lines, fenceChar, fenceLength));
		return true;
	}

	/// <summary>
	/// Takes lines verbatim up to the closing fence; an unclosed fence consumes the rest of the
	/// input. The fence lines themselves are not included.
	/// </summary>
	private Paragraph ReadFencedCodeBlock(Queue<string> lines, char fenceChar, int fenceLength)
	{
		var codeLines = new List<string>();
		while (lines.Count > 0)
		{
			string line = lines.Dequeue();
			if (IsFenceClose(line.AsSpan(), fenceChar, fenceLength))
				break;
			codeLines.Add(line);
		}
		return CreateParagraph(codeLines);
	}

	/// <summary>
	/// Gathers consecutive lines that start with a tab or four spaces; an empty line ends the block
	/// because it has no indent.
	/// </summary>
	private bool TryParseIndentedCodeBlock(IList<Block> blocks, Queue<string> lines, string line)
	{
		if (!TryGetCodeIndent(line.AsSpan(), out var content))
			return false;

		var codeLines = new List<string> { content.ToString() };
		while (lines.Count > 0 && TryGetCodeIndent(lines.Peek().AsSpan(), out var next))
		{
			lines.Dequeue();
			codeLines.Add(next.ToString());
		}

		blocks.Add(CreateParagraph(codeLines));
		return true;
	}

	/// <summary>
	/// Reads a block nested in the open list item after a blank line. The required indent is the
	/// item's content offset plus 4: for "- item", listContentIndent is 2, so lines need 6 columns.
	/// Blank lines inside are kept only when a later line has that indent again, and they become
	/// bare line breaks in the paragraph.
	/// </summary>
	private bool TryParseIndentedBlock(IList<Block> blocks, Queue<string> lines, ReadOnlySpan<char> line)
	{
		int indent = GetListContentIndent();
		// A line that is blank once the indent is removed does not start a block.
		if (indent < 0 || !TryStripIndent(line, indent, out string first) || IsBlank(first.AsSpan()))
			return false;

		var contentLines = new List<string> { first };
		int blankCount = 0;
		while (lines.Count > 0)
		{
			ReadOnlySpan<char> next = lines.Peek().AsSpan();
			if (TryStripIndent(next, indent, out string stripped))
			{
				lines.Dequeue();
				// Blank lines held back are replayed only after a following indented line confirms
				// the block goes on.
				for (int i = 0; i < blankCount; i++)
					contentLines.Add(string.Empty);
				blankCount = 0;
				contentLines.Add(stripped);
			}
			else
			{
				// A blank line ends the block unless the next non-blank line still has the
				// required indent.
				if (!IsBlank(next) || !IsNestedContinuation(lines, indent))
					break;
				lines.Dequeue();
				blankCount++;
			}
		}

		Paragraph paragraph = CreateParagraph(contentLines);
		// Indentation grows by 36 per list level: level 0 gives 36, level 1 gives 72.
		paragraph.ParagraphFormat.LeftIndentation = (listLevel + 1) * 36d;
		blocks.Add(paragraph);
		pendingLineBreak = false;
		return true;
	}

	/// <summary>
	/// Returns -1 when no list item is open, which disables TryParseIndentedBlock.
	/// </summary>
	private int GetListContentIndent()
	{
		if (cxri == null)
			return -1;
		return listContentIndent + 4;
	}

	/// <summary>
	/// Checks, without consuming, whether the first non-blank line ahead has at least the given
	/// indent; a queue of only blank lines returns false.
	/// </summary>
	private static bool IsNestedContinuation(Queue<string> lines, int indent)
	{
		foreach (string line in lines)
		{
			ReadOnlySpan<char> span = line.AsSpan();
			if (!IsBlank(span))
				return TryStripIndent(span, indent, out _);
		}
		return false;
	}

	/// <summary>
	/// Builds a code-styled paragraph with a line break between lines; the text is not parsed for
	/// inline markup, and an empty line contributes only its break.
	/// </summary>
	private Paragraph CreateParagraph(IList<string> lines)
	{
		var paragraph = new Paragraph(cxrb);
		paragraph.ParagraphFormat.Style = EnsureBodyStyle();
		for (int i = 0; i < lines.Count; i++)
		{
			if (i > 0)
				paragraph.Inlines.Add(new SpecialCharacter(cxrb, SpecialCharacterType.LineBreak));
			if (lines[i].Length > 0)
				CollectionHelper.bgsf<Inline>(paragraph.Inlines, Run.cmly(cxrb, lines[i], null, null));
		}
		return paragraph;
	}

	private bool TryParseTable(IList<Block> blocks, Queue<string> lines, string line, ReadOnlySpan<char> span)
	{
		if (!IsTableStart(lines, span))
			return false;

		ResetListState();
		blocks.Add(CreateTable(CollectTableRows(lines, line, span)));
		return true;
	}

	private bool TryParseHorizontalRule(IList<Block> blocks, ReadOnlySpan<char> line)
	{
		if (!IsHorizontalRule(line))
			return false;

		ResetListState();
		blocks.Add(CreateHorizontalRule());
		return true;
	}

	/// <summary>
	/// Builds a rule as an inline rectangle shape of zero width and 1.5 height, given a grey solid
	/// brush and a pen with a null fill.
	/// </summary>
	private Paragraph CreateHorizontalRule()
	{
		var paragraph = new Paragraph(cxrb);
		InlineCollection inlines = paragraph.Inlines;
		var shape = new Drawing.Shape(cxrb, Drawing.ShapeType.Rectangle, new InlineLayout(new Size(0d, 1.5)));
		shape.ckoa(true);
		shape.ckot(new Drawing.SolidColorBrush { Color = new Color((byte)160, (byte)160, (byte)160) });
		shape.ckov(new Drawing.Pen { Fill = null });
		inlines.Add(shape);
		return paragraph;
	}

	/// <summary>
	/// A line starting with a pipe is enough on its own; otherwise the line needs an unescaped pipe
	/// and the next line must be a delimiter row.
	/// </summary>
	private static bool IsTableStart(Queue<string> lines, ReadOnlySpan<char> line)
	{
		return IsTablePipeStart(line) || ContainsUnescapedPipe(line) && lines.Count > 0 && IsTableDelimiterRow(lines.Peek().AsSpan());
	}

	/// <summary>
	/// Rows continue while the next line contains an unescaped pipe; the first line without one
	/// ends the table.
	/// </summary>
	private static List<string> CollectTableRows(Queue<string> lines, string firstLine, ReadOnlySpan<char> firstSpan)
	{
		var rows = new List<string> { firstLine };
		if (IsTablePipeStart(firstSpan))
		{
			while (lines.Count > 0 && (IsTablePipeStart(lines.Peek().AsSpan()) || ContainsUnescapedPipe(lines.Peek().AsSpan())))
				rows.Add(lines.Dequeue());
		}
		else
		{
			while (lines.Count > 0 && ContainsUnescapedPipe(lines.Peek().AsSpan()))
				rows.Add(lines.Dequeue());
		}
		return rows;
	}

	private bool TryParseBlockQuote(IList<Block> blocks, Queue<string> lines, ReadOnlySpan<char> line)
	{
		if (!TryParseQuoteMarker(line, out int level, out var content))
			return false;

		ResetListState();
		List<(int, string, bool)> entries = CollectQuoteLines(lines, level, content.ToString());
		foreach (Paragraph paragraph in EnumerateQuoteParagraphs(entries))
			blocks.Add(paragraph);
		return true;
	}

	/// <summary>
	/// Decides the extent of the quote before consuming anything: it scans a snapshot array, counts
	/// qualifying lines, then dequeues exactly that many. A line without a marker is accepted
	/// lazily only when it is plain text and the line after it is a quote line; it takes the
	/// previous entry's level and is flagged true. An empty line ends the quote.
	/// </summary>
	private List<(int, string, bool)> CollectQuoteLines(Queue<string> lines, int level, string text)
	{
		var entries = new List<(int, string, bool)> { (level, text, false) };
		string[] pending = lines.ToArray();
		int count = 0;
		for (int i = 0; i < pending.Length; i++)
		{
			ReadOnlySpan<char> span = pending[i].AsSpan();
			bool isQuote = TryParseQuoteMarker(span, out _, out _);
			bool isLazy = !isQuote
				&& !string.IsNullOrEmpty(pending[i])
				&& !IsHorizontalRule(span)
				&& !IsTablePipeStart(span)
				&& GetAtxHeadingLevel(span) == 0
				&& !TryParseListMarker(span, out _, out _, out _)
				&& i + 1 < pending.Length
				&& TryParseQuoteMarker(pending[i + 1].AsSpan(), out _, out _);
			if (!(isQuote || isLazy))
				break;
			count = i + 1;
		}

		for (int i = 0; i < count; i++)
		{
			string line = lines.Dequeue();
			if (TryParseQuoteMarker(line.AsSpan(), out int lineLevel, out var lineContent))
				entries.Add((lineLevel, lineContent.ToString(), false));
			else
				entries.Add((entries[entries.Count - 1].Item1, line, true));
		}
		return entries;
	}

	/// <summary>
	/// Level 1 uses the Quote style and deeper levels use IntenseQuote; indentation is 18 per
	/// level, so level 2 gets 36.
	/// </summary>
	private Paragraph CreateIndentedParagraph(int level, ReadOnlySpan<char> text)
	{
		var paragraph = new Paragraph(cxrb);
		paragraph.ParagraphFormat.Style = (ParagraphStyle)cxrb.Styles.GetOrAdd(level == 1 ? StyleTemplateType.Quote : StyleTemplateType.IntenseQuote);
		paragraph.ParagraphFormat.LeftIndentation = level * 18d;
		AppendInlines(paragraph.Inlines, text, false, false, false);
		return paragraph;
	}

	/// <summary>
	/// Each item becomes one list paragraph, which is remembered in cxri so later indented lines
	/// can be appended to it or nested under it.
	/// </summary>
	private bool TryParseListItem(IList<Block> blocks, ReadOnlySpan<char> line)
	{
		if (!TryParseListMarker(line, out int indent, out bool isBullet, out int startAt, out var content))
			return false;

		// Must run before the level is read, since the stack count decides the level.
		AdjustListLevels(indent);
		int level = listIndentStack.Count - 1;
		var paragraph = new Paragraph(cxrb);
		paragraph.ParagraphFormat.Style = (ParagraphStyle)cxrb.Styles.GetOrAdd(StyleTemplateType.ListParagraph);
		paragraph.ListFormat.Style = GetListStyle(isBullet, level, startAt);
		paragraph.ListFormat.ListLevelNumber = level;
		AppendInlines(paragraph.Inlines, content, false, false, false);
		blocks.Add(paragraph);
		cxri = paragraph;
		pendingLineBreak = false;
		// Marker width plus leading spaces: "  - item" gives 8 - 4 = 4.
		listContentIndent = line.Length - content.Length;
		listLevel = level;
		return true;
	}

	/// <summary>
	/// Appends a code-indented line to the open item. The separator is a line break after a
	/// blank-line continuation and otherwise a run built from a resource string. No separator is
	/// added when the item is empty or the new content is empty.
	/// </summary>
	private bool TryAppendListContinuation(ReadOnlySpan<char> line)
	{
		if (cxri == null || !TryGetCodeIndent(line, out var content))
			return false;

		if (cxri.Inlines.Count > 0 && content.Length > 0)
		{
			if (pendingLineBreak)
				cxri.Inlines.Add(new SpecialCharacter(cxrb, SpecialCharacterType.LineBreak));
			else
				cxri.Inlines.Add(new Run(cxrb, ResourceStrings.GetString(-1865220374)));
		}

		AppendInlines(cxri.Inlines, content, false, false, false);
		pendingLineBreak = false;
		return true;
	}

	/// <summary>
	/// Pops levels deeper than the new indent, then pushes the indent if it is deeper than the top.
	/// Example: [0,1] with indent 0 gives [0]; [0] with indent 2 gives [0,2]; [0,2] with indent 1
	/// pops 2 and pushes 1, giving [0,1].
	/// </summary>
	private void AdjustListLevels(int indent)
	{
		while (listIndentStack.Count > 0 && listIndentStack[listIndentStack.Count - 1] > indent)
			listIndentStack.RemoveAt(listIndentStack.Count - 1);

		if (listIndentStack.Count == 0 || listIndentStack[listIndentStack.Count - 1] < indent)
			listIndentStack.Add(indent);
	}

	/// <summary>
	/// One bullet style and one numbered style serve the whole list run. The start number is taken
	/// only when the numbered style is first created, at that first item's level; "3. a" starts the
	/// list at 3, and numbers on later items are ignored.
	/// </summary>
	private ListStyle GetListStyle(bool isBullet, int level, int startAt)
	{
		if (isBullet)
			return bulletListStyle ?? (bulletListStyle = new ListStyle(ListTemplateType.Bullet));

		if (numberedListStyle == null)
		{
			numberedListStyle = new ListStyle(ListTemplateType.NumberWithDot);
			numberedListStyle.ListLevelFormats[level].StartAt = startAt;
		}
		return numberedListStyle;
	}

	private Paragraph CreateHeadingParagraph(int level, ReadOnlySpan<char> text)
	{
		var paragraph = new Paragraph(cxrb);
		paragraph.ParagraphFormat.Style = (ParagraphStyle)cxrb.Styles.GetOrAdd(GetHeadingTemplate(level));
		AppendInlines(paragraph.Inlines, text, false, false, false);
		return paragraph;
	}

	private Paragraph CreateTextParagraph(string firstLine, Queue<string> lines)
	{
		var paragraph = new Paragraph(cxrb);
		AppendParagraphText(paragraph.Inlines, firstLine, lines);
		return paragraph;
	}

	/// <summary>
	/// Joins the first line and the following lines until a paragraph break or the end of the
	/// queue. Ordinary lines are joined with one space. A line ending in the hard-break suffix has
	/// its last two characters dropped, its text emitted, then a line break added; so emphasis
	/// cannot span a hard break. Also used for multi-line footnote text.
	/// </summary>
	private void AppendParagraphText(InlineCollection inlines, string firstLine, Queue<string> lines)
	{
		var builder = new StringBuilder();
		string line = firstLine;
		while (true)
		{
			ReadOnlySpan<char> span = line.AsSpan();
			bool hardBreak = span.EndsWith(ResourceStrings.GetString(-1865163501).AsSpan());
			if (hardBreak)
			{
				StringExtensions.cvjs(builder, span.Slice(0, span.Length - 2));
				AppendInlines(inlines, builder.ToString().AsSpan(), false, false, false);
				builder.Clear();
				inlines.Add(new SpecialCharacter(cxrb, SpecialCharacterType.LineBreak));
			}
			else
			{
				StringExtensions.cvjs(builder, span);
			}

			if (lines.Count == 0 || IsParagraphBreak(lines.Peek()))
				break;

			// A space is added only when the text does not already end in one, to avoid doubled
			// spaces.
			if (!hardBreak && builder.Length > 0 && builder[builder.Length - 1] != ' ')
				builder.Append(' ');

			line = lines.Dequeue();
		}

		if (builder.Length > 0)
			AppendInlines(inlines, builder.ToString().AsSpan(), false, false, false);
	}

	/// <summary>
	/// Lines that start another block end a paragraph; an indented line or a table line without a
	/// leading pipe does not, and is folded into the paragraph text.
	/// </summary>
	private static bool IsParagraphBreak(string line)
	{
		ReadOnlySpan<char> span = line.AsSpan();
		return string.IsNullOrEmpty(line)
			|| IsTablePipeStart(span)
			|| GetAtxHeadingLevel(span) > 0
			|| TryParseSetextUnderline(span, out _)
			|| TryParseListMarker(span, out _, out _, out _)
			|| TryParseQuoteMarker(span, out _, out _)
			|| IsFence(span)
			|| IsHorizontalRule(span);
	}

	/// <summary>
	/// Scans left to right, buffering plain characters and flushing them as one run with the
	/// current formatting whenever a construct begins. The flags pass down through the recursion,
	/// so "**a _b_**" yields a bold run and a bold italic run. A backslash before an escapable
	/// character appends that character literally.
	/// </summary>
	private void AppendInlines(InlineCollection inlines, ReadOnlySpan<char> text, bool bold, bool italic, bool strikethrough)
	{
		int position = 0;
		var buffer = new StringBuilder();
		while (position < text.Length)
		{
			char current = text[position];
			if (current == '\\' && position + 1 < text.Length && IsEscapable(text[position + 1]))
			{
				buffer.Append(text[position + 1]);
				position += 2;
			}
			else if (!TryAppendEmphasis(inlines, buffer, text, ref position, bold, italic, strikethrough)
				&& !TryAppendCodeSpan(inlines, buffer, text, ref position, bold, italic, strikethrough)
				&& !TryAppendImage(inlines, buffer, text, ref position, bold, italic, strikethrough)
				&& !TryAppendLink(inlines, buffer, text, ref position, bold, italic, strikethrough))
			{
				buffer.Append(current);
				position++;
			}
		}
		FlushText(inlines, buffer, bold, italic, strikethrough);
	}

	/// <summary>
	/// Tries the longest marker run first and closes at the first later occurrence of the same run,
	/// with no flanking rules. "***x***" gives bold italic "x" and advances 7 characters. A triple
	/// with no triple closer falls back to the double and then the single form.
	/// </summary>
	private bool TryAppendEmphasis(InlineCollection inlines, StringBuilder buffer, ReadOnlySpan<char> text, ref int position, bool bold, bool italic, bool strikethrough)
	{
		char marker = text[position];
		if (marker == '*' || marker == '_')
		{
			if (position + 2 < text.Length && text[position + 1] == marker && text[position + 2] == marker)
			{
				ReadOnlySpan<char> tripleMarker = stackalloc char[] { marker, marker, marker };
				int tripleEnd = text.Slice(position + 3).IndexOf(tripleMarker);
				if (tripleEnd >= 0)
				{
					FlushText(inlines, buffer, bold, italic, strikethrough);
					AppendInlines(inlines, text.Slice(position + 3, tripleEnd), true, true, strikethrough);
					position += 3 + tripleEnd + 3;
					return true;
				}
			}

			if (position + 1 < text.Length && text[position + 1] == marker)
			{
				ReadOnlySpan<char> doubleMarker = stackalloc char[] { marker, marker };
				int doubleEnd = text.Slice(position + 2).IndexOf(doubleMarker);
				if (doubleEnd >= 0)
				{
					FlushText(inlines, buffer, bold, italic, strikethrough);
					AppendInlines(inlines, text.Slice(position + 2, doubleEnd), true, italic, strikethrough);
					position += 2 + doubleEnd + 2;
					return true;
				}
			}

			// A result of zero means the next character is the same marker, so "**" without a
			// closer is not read as empty emphasis and stays literal.
			int singleEnd = text.Slice(position + 1).IndexOf(marker);
			if (singleEnd > 0)
			{
				FlushText(inlines, buffer, bold, italic, strikethrough);
				AppendInlines(inlines, text.Slice(position + 1, singleEnd), bold, true, strikethrough);
				position += 1 + singleEnd + 1;
				return true;
			}
		}

		// Both the double and the single tilde forms produce strikethrough.
		if (marker == '~')
		{
			if (position + 1 < text.Length && text[position + 1] == '~')
			{
				int doubleTildeEnd = text.Slice(position + 2).IndexOf(ResourceStrings.GetString(-1864959053).AsSpan());
				if (doubleTildeEnd >= 0)
				{
					FlushText(inlines, buffer, bold, italic, strikethrough);
					AppendInlines(inlines, text.Slice(position + 2, doubleTildeEnd), bold, italic, true);
					position += 2 + doubleTildeEnd + 2;
					return true;
				}
			}

			int tildeEnd = text.Slice(position + 1).IndexOf('~');
			if (tildeEnd > 0)
			{
				FlushText(inlines, buffer, bold, italic, strikethrough);
				AppendInlines(inlines, text.Slice(position + 1, tildeEnd), bold, italic, true);
				position += 1 + tildeEnd + 1;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts the opening backtick run; the close must be a run of exactly the same length. An
	/// unmatched run is appended literally and consumed whole, so it is not retried one backtick at
	/// a time. One leading and one trailing space are stripped when both are present. The code run
	/// takes a clone of the default format with a fixed font, so surrounding bold or italic flags
	/// are not applied.
	/// </summary>
	private bool TryAppendCodeSpan(InlineCollection inlines, StringBuilder buffer, ReadOnlySpan<char> text, ref int position, bool bold, bool italic, bool strikethrough)
	{
		if (text[position] != '`')
			return false;

		int fenceLength = 1;
		while (position + fenceLength < text.Length && text[position + fenceLength] == '`')
			fenceLength++;

		int start = position + fenceLength;
		int end = FindClosingFence(text, start, fenceLength);
		if (end < 0)
		{
			buffer.Append(text.Slice(position, fenceLength).ToString());
			position += fenceLength;
			return true;
		}

		FlushText(inlines, buffer, bold, italic, strikethrough);
		string code = text.Slice(start, end - start).ToString();
		if (code.Length >= 2 && code[0] == ' ' && code[code.Length - 1] == ' ')
			code = code.Substring(1, code.Length - 2);

		CharacterFormat format = cxrb.DefaultCharacterFormat.Clone();
		format.FontName = ResourceStrings.GetString(-1865350853);
		CollectionHelper.bgsf<Inline>(inlines, Run.cmly(cxrb, code, format, null));
		position = end + fenceLength;
		return true;
	}

	/// <summary>
	/// Accepts three forms: inline "![alt](target)", full reference "![alt][label]" where an empty
	/// label falls back to the alt text, and shortcut "![alt]". The inline target runs to the first
	/// ')'. An unknown full-reference label can still match as a shortcut, leaving "[label]" as
	/// following text. Once matched, the markup is consumed even if the picture fails to load.
	/// </summary>
	private bool TryAppendImage(InlineCollection inlines, StringBuilder buffer, ReadOnlySpan<char> text, ref int position, bool bold, bool italic, bool strikethrough)
	{
		if (text[position] != '!' || position + 1 >= text.Length || text[position + 1] != '[')
			return false;

		int textEnd = FindLinkTextEnd(text, position + 2);
		if (textEnd == -1)
			return false;

		string altText = UnescapeText(text.Slice(position + 2, textEnd - position - 2));

		if (textEnd + 1 < text.Length && text[textEnd + 1] == '(')
		{
			int close = text.Slice(textEnd + 2).IndexOf(')');
			if (close >= 0)
			{
				FlushText(inlines, buffer, bold, italic, strikethrough);
				AppendPicture(inlines, altText, text.Slice(textEnd + 2, close).ToString());
				position = textEnd + 2 + close + 1;
				return true;
			}
		}

		if (linkReferences != null && textEnd + 1 < text.Length && text[textEnd + 1] == '[')
		{
			int close = text.Slice(textEnd + 2).IndexOf(']');
			if (close >= 0)
			{
				string label = text.Slice(textEnd + 2, close).ToString();
				if (label.Length == 0)
					label = altText;

				if (linkReferences.TryGetValue(label, out string referenceUrl))
				{
					FlushText(inlines, buffer, bold, italic, strikethrough);
					AppendPicture(inlines, altText, referenceUrl);
					position = textEnd + 2 + close + 1;
					return true;
				}
			}
		}

		if (linkReferences != null && linkReferences.TryGetValue(altText, out string shortcutUrl))
		{
			FlushText(inlines, buffer, bold, italic, strikethrough);
			AppendPicture(inlines, altText, shortcutUrl);
			position = textEnd + 1;
			return true;
		}

		return false;
	}

	/// <summary>
	/// A "[^" prefix tries a footnote first; unknown footnote labels fall through to link handling.
	/// The same inline, full-reference and shortcut forms as images are accepted. Link text is
	/// unescaped but not parsed for inline markup, and only inline targets pass through
	/// UnescapeLinkTarget.
	/// </summary>
	private bool TryAppendLink(InlineCollection inlines, StringBuilder buffer, ReadOnlySpan<char> text, ref int position, bool bold, bool italic, bool strikethrough)
	{
		if (text[position] != '[')
			return false;

		int textEnd = FindLinkTextEnd(text, position + 1);
		if (textEnd == -1)
			return false;

		if (position + 1 < text.Length && text[position + 1] == '^' && footnoteDefinitions != null && TryAppendFootnote(inlines, buffer, text, ref position, textEnd, bold, italic, strikethrough))
			return true;

		string linkText = UnescapeText(text.Slice(position + 1, textEnd - position - 1));

		if (textEnd + 1 < text.Length && text[textEnd + 1] == '(')
		{
			int close = text.Slice(textEnd + 2).IndexOf(')');
			if (close >= 0)
			{
				int end = textEnd + 2 + close;
				FlushText(inlines, buffer, bold, italic, strikethrough);
				string url = UnescapeLinkTarget(text.Slice(textEnd + 2, end - textEnd - 2).ToString());
				inlines.Add(new Hyperlink(cxrb, url, linkText));
				position = end + 1;
				return true;
			}
		}

		if (linkReferences != null && textEnd + 1 < text.Length && text[textEnd + 1] == '[')
		{
			int close = text.Slice(textEnd + 2).IndexOf(']');
			if (close >= 0)
			{
				string label = text.Slice(textEnd + 2, close).ToString();
				if (label.Length == 0)
					label = linkText;

				if (linkReferences.TryGetValue(label, out string referenceUrl))
				{
					FlushText(inlines, buffer, bold, italic, strikethrough);
					inlines.Add(new Hyperlink(cxrb, referenceUrl, linkText));
					position = textEnd + 2 + close + 1;
					return true;
				}
			}
		}

		if (linkReferences != null && linkReferences.TryGetValue(linkText, out string shortcutUrl))
		{
			FlushText(inlines, buffer, bold, italic, strikethrough);
			inlines.Add(new Hyperlink(cxrb, shortcutUrl, linkText));
			position = textEnd + 1;
			return true;
		}

		return false;
	}

	/// <summary>
	/// The label is the text between "[^" and "]". A definition with newlines, which come from hard
	/// breaks in ReadContinuationLines, is split and run through AppendParagraphText so the breaks
	/// are kept. The first block of the new note is used as a paragraph.
	/// </summary>
	private bool TryAppendFootnote(InlineCollection inlines, StringBuilder buffer, ReadOnlySpan<char> text, ref int position, int labelEnd, bool bold, bool italic, bool strikethrough)
	{
		string label = text.Slice(position + 2, labelEnd - position - 2).ToString();
		if (string.IsNullOrEmpty(label) || !footnoteDefinitions.TryGetValue(label, out string definition))
			return false;

		FlushText(inlines, buffer, bold, italic, strikethrough);
		var note = new Note(cxrb, NoteType.Footnote);
		var paragraph = (Paragraph)note.Blocks[0];
		if (definition.IndexOf('\n') < 0)
		{
			AppendInlines(paragraph.Inlines, definition.AsSpan(), false, false, false);
		}
		else
		{
			string[] parts = definition.Split('\n');
			var remaining = new Queue<string>();
			for (int i = 1; i < parts.Length; i++)
				remaining.Enqueue(parts[i]);
			AppendParagraphText(paragraph.Inlines, parts[0], remaining);
		}

		inlines.Add(note);
		position = labelEnd + 1;
		return true;
	}

	/// <summary>
	/// A null picture is dropped silently, so an unloadable image leaves no inline.
	/// </summary>
	private void AppendPicture(InlineCollection inlines, string altText, string target)
	{
		Picture picture = LoadPicture(altText, target);
		if (picture != null)
			inlines.Add(picture);
	}

	// Resolves a parsed image URL + title pair. Non-data URLs are handed to the resource loader when one is available; otherwise the target is handled as a data URL. Returns null whenever no data could be obtained.
	private Picture LoadPicture(string altText, string target)
	{
		SplitLinkTarget(target, out var url, out var title);
		if (!url.StartsWith(ResourceStrings.GetString(-1865283787), StringComparison.OrdinalIgnoreCase) && resourceLoader is not null)
		{
			// Any exception from the loader or the picture constructor is swallowed and yields
			// null, so one bad image does not stop the import.
			try
			{
				var stream = resourceLoader.LoadResource(url, ResourceKind.Image);
				if (stream is null || stream.Length == 0)
					return null;

				var picture = new Picture(cxrb, stream);
				if (!string.IsNullOrEmpty(altText))
					picture.Metadata.Description = altText;
				if (!string.IsNullOrEmpty(title))
					picture.Metadata.Title = title;

				return picture;
			}
			catch
			{
				return null;
			}
		}

		// Data URLs are decoded directly.
		return LoadDataUriPicture(altText, target);
	}

	/// <summary>
	/// Re-splits the target, then needs the prefix, a comma, and a media part (from index 5 up to
	/// the comma) ending in the expected resource string. Everything after the first comma is
	/// decoded as base64; invalid base64 throws and the catch returns null.
	/// </summary>
	private Picture LoadDataUriPicture(string altText, string target)
	{
		SplitLinkTarget(target, out string url, out string title);
		if (!url.StartsWith(ResourceStrings.GetString(-1865283787), StringComparison.OrdinalIgnoreCase))
			return null;

		int comma = url.IndexOf(',');
		if (comma < 0)
			return null;

		if (!url.Substring(5, comma - 5).EndsWith(ResourceStrings.GetString(-1864958996), StringComparison.OrdinalIgnoreCase))
			return null;

		try
		{
			byte[] data = Convert.FromBase64String(url.Substring(comma + 1));
			var picture = new Picture(cxrb, new MemoryStream(data));
			if (!string.IsNullOrEmpty(altText))
				picture.Metadata.Description = altText;
			if (!string.IsNullOrEmpty(title))
				picture.Metadata.Title = title;

			return picture;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Does nothing on an empty buffer; otherwise it sets only the true flags on a clone of the
	/// default format and clears the buffer for the next segment.
	/// </summary>
	private void FlushText(InlineCollection inlines, StringBuilder buffer, bool bold, bool italic, bool strikethrough)
	{
		if (buffer.Length == 0)
			return;

		CharacterFormat format = cxrb.DefaultCharacterFormat.Clone();
		if (bold)
			format.Bold = true;
		if (italic)
			format.Italic = true;
		if (strikethrough)
			format.Strikethrough = true;

		CollectionHelper.bgsf<Inline>(inlines, Run.cmly(cxrb, buffer.ToString(), format, null));
		buffer.Clear();
	}

	/// <summary>
	/// Creates the named style on first use, with the same font as inline code spans, and looks it
	/// up by name on every call.
	/// </summary>
	private ParagraphStyle EnsureBodyStyle()
	{
		if (!cxrb.Styles.Contains(ResourceStrings.GetString(-1865349934)))
		{
			var style = new ParagraphStyle(ResourceStrings.GetString(-1865349934));
			style.CharacterFormat.FontName = ResourceStrings.GetString(-1865350853);
			cxrb.Styles.Add(style);
		}
		return (ParagraphStyle)cxrb.Styles[ResourceStrings.GetString(-1865349934)];
	}

	/// <summary>
	/// Any delimiter row is consumed as alignment information instead of a row, and the last one
	/// found wins. The header row is not treated differently from the body rows.
	/// </summary>
	private Table CreateTable(List<string> rows)
	{
		var table = new Table(cxrb);
		HorizontalAlignment[] alignments = null;
		foreach (string row in rows)
		{
			ReadOnlySpan<char> span = row.AsSpan();
			if (IsTableDelimiterRow(span))
			{
				alignments = ParseColumnAlignments(span);
			}
			else
			{
				var tableRow = new TableRow(cxrb);
				ReadTableRow(tableRow, span);
				table.Rows.Add(tableRow);
			}
		}

		if (alignments != null && table.Rows.Count > 0)
			ApplyColumnAlignment(table, alignments);

		return table;
	}

	/// <summary>
	/// Adds one column per cell in the first row. Left is skipped because it is the default. Cells
	/// beyond the alignment count keep their alignment.
	/// </summary>
	private void ApplyColumnAlignment(Table table, HorizontalAlignment[] alignments)
	{
		int columnCount = table.Rows[0].Cells.Count;
		for (int i = 0; i < columnCount; i++)
			table.Columns.Add(new TableColumn());

		foreach (TableRow row in table.Rows)
		{
			for (int column = 0; column < alignments.Length && column < row.Cells.Count; column++)
			{
				if (alignments[column] == HorizontalAlignment.Left)
					continue;

				foreach (Block block in row.Cells[column].Blocks)
				{
					if (block is Paragraph paragraph)
						paragraph.ParagraphFormat.Alignment = alignments[column];
				}
			}
		}
	}

	/// <summary>
	/// Splits on unescaped pipes after skipping one leading pipe. An escaped "\|" stays in the cell
	/// text, and AppendInlines later unescapes it. An empty cell at the very end is dropped: "| a |
	/// b |" gives two cells, while "a||b" keeps its empty middle cell.
	/// </summary>
	private void ReadTableRow(TableRow row, ReadOnlySpan<char> line)
	{
		int position = 0;
		if (position < line.Length && line[position] == '|')
			position++;

		while (position < line.Length)
		{
			int start = position;
			while (position < line.Length)
			{
				if (line[position] == '\\' && position + 1 < line.Length && line[position + 1] == '|')
					position += 2;
				else if (line[position] == '|')
					break;
				else
					position++;
			}

			ReadOnlySpan<char> cellText = line.Slice(start, position - start).Trim();
			if (position == line.Length && cellText.IsEmpty)
				break;

			var cell = new TableCell(cxrb);
			var paragraph = new Paragraph(cxrb);
			AppendInlines(paragraph.Inlines, cellText, false, false, false);
			cell.Blocks.Add(paragraph);
			row.Cells.Add(cell);

			if (position < line.Length)
				position++;
		}
	}

	private static bool IsTablePipeStart(ReadOnlySpan<char> line)
	{
		return !line.IsEmpty && line[0] == '|';
	}

	/// <summary>
	/// A backslash skips the character after it, so "\|" does not count.
	/// </summary>
	private static bool ContainsUnescapedPipe(ReadOnlySpan<char> line)
	{
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == '\\' && i + 1 < line.Length)
				i++;
			else if (line[i] == '|')
				return true;
		}
		return false;
	}

	/// <summary>
	/// Requires a pipe; every non-empty cell may hold only dashes and colons with at least one
	/// dash, and at least one such cell must exist. "|---|:-:|" is accepted; "|:|" is rejected.
	/// </summary>
	private static bool IsTableDelimiterRow(ReadOnlySpan<char> line)
	{
		if (line.IsEmpty)
			return false;

		if (line.IndexOf('|') < 0)
			return false;

		int position = line[0] == '|' ? 1 : 0;
		bool hasColumn = false;
		while (position < line.Length)
		{
			int start = position;
			while (position < line.Length && line[position] != '|')
				position++;

			ReadOnlySpan<char> cell = line.Slice(start, position - start).Trim();
			if (!cell.IsEmpty)
			{
				bool hasDash = false;
				for (int i = 0; i < cell.Length; i++)
				{
					if (cell[i] == '-')
						hasDash = true;
					else if (cell[i] != ':')
						return false;
				}

				if (!hasDash)
					return false;

				hasColumn = true;
			}

			if (position < line.Length)
				position++;
		}
		return hasColumn;
	}

	/// <summary>
	/// Maps ":-:" to Center, "--:" to Right and everything else to Left. Empty cells are skipped,
	/// so they do not take an alignment slot.
	/// </summary>
	private static HorizontalAlignment[] ParseColumnAlignments(ReadOnlySpan<char> line)
	{
		var alignments = new List<HorizontalAlignment>();
		int position = line.Length > 0 && line[0] == '|' ? 1 : 0;
		while (position < line.Length)
		{
			int start = position;
			while (position < line.Length && line[position] != '|')
				position++;

			ReadOnlySpan<char> cell = line.Slice(start, position - start).Trim();
			if (!cell.IsEmpty)
			{
				bool leftColon = cell[0] == ':';
				bool rightColon = cell[cell.Length - 1] == ':';
				if (leftColon && rightColon)
					alignments.Add(HorizontalAlignment.Center);
				else if (rightColon)
					alignments.Add(HorizontalAlignment.Right);
				else
					alignments.Add(HorizontalAlignment.Left);
			}

			if (position < line.Length)
				position++;
		}
		return alignments.ToArray();
	}

	/// <summary>
	/// Spaces and tabs are ignored anywhere; all other characters must be one repeated '*', '-' or
	/// '_', at least three of them. "* * *" passes, while "--" and an empty line fail.
	/// </summary>
	private static bool IsHorizontalRule(ReadOnlySpan<char> line)
	{
		int count = 0;
		char marker = '\0';
		for (int i = 0; i < line.Length; i++)
		{
			char current = line[i];
			if (current == ' ' || current == '\t')
				continue;

			if (marker == '\0')
			{
				if (current != '*' && current != '-' && current != '_')
					return false;
				marker = current;
			}
			else if (current != marker)
			{
				return false;
			}

			count++;
		}
		return count >= 3;
	}

	/// <summary>
	/// Accepts a single tab or exactly four leading spaces; three spaces do not count.
	/// </summary>
	private static bool TryGetCodeIndent(ReadOnlySpan<char> line, out ReadOnlySpan<char> content)
	{
		if (line.Length > 0 && line[0] == '\t')
		{
			content = line.Slice(1);
			return true;
		}

		if (line.Length >= 4 && line[0] == ' ' && line[1] == ' ' && line[2] == ' ' && line[3] == ' ')
		{
			content = line.Slice(4);
			return true;
		}

		content = default;
		return false;
	}

	/// <summary>
	/// Consumes leading whitespace up to the column count, expanding tabs to the next multiple of
	/// 4. It fails on a short line or any other character first. When a tab overshoots, the extra
	/// columns come back as spaces: indent 6 with "\t\tx" reaches column 8 and returns "  x".
	/// </summary>
	private static bool TryStripIndent(ReadOnlySpan<char> line, int indent, out string content)
	{
		content = null;
		int position = 0;
		int column = 0;
		while (column < indent)
		{
			if (position >= line.Length)
				return false;

			if (line[position] == ' ')
				column++;
			else if (line[position] == '\t')
				column += 4 - column % 4;
			else
				return false;

			position++;
		}

		int extra = column - indent;
		content = extra > 0 ? new string(' ', extra) + line.Slice(position).ToString() : line.Slice(position).ToString();
		return true;
	}

	/// <summary>
	/// True for an empty line too, as the loop never runs.
	/// </summary>
	private static bool IsBlank(ReadOnlySpan<char> line)
	{
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] != ' ' && line[i] != '\t')
				return false;
		}
		return true;
	}

	/// <summary>
	/// Inserts a single space between words unless the builder is empty or already ends in a space;
	/// an empty word adds nothing.
	/// </summary>
	private static void AppendWord(StringBuilder builder, string word)
	{
		if (builder.Length > 0 && word.Length > 0 && builder[builder.Length - 1] != ' ')
			builder.Append(' ');
		builder.Append(word);
	}

	private static bool TryParseListMarker(ReadOnlySpan<char> line, out int indent, out bool isBullet, out ReadOnlySpan<char> content)
	{
		return TryParseListMarker(line, out indent, out isBullet, out int _, out content);
	}

	/// <summary>
	/// The indent is the number of leading spaces halved, and tabs are not counted. A bullet is
	/// '-', '*' or '+' followed by a space; an ordered marker is digits, '.' and a space. "    12.
	/// x" gives indent 2, startAt 12 and content "x". Digits that do not parse as an int, for
	/// example on overflow, return false.
	/// </summary>
	private static bool TryParseListMarker(ReadOnlySpan<char> line, out int indent, out bool isBullet, out int startAt, out ReadOnlySpan<char> content)
	{
		indent = 0;
		isBullet = false;
		startAt = 0;
		content = default;

		int spaces = 0;
		while (spaces < line.Length && line[spaces] == ' ')
			spaces++;

		indent = spaces / 2;
		if (spaces >= line.Length)
			return false;

		if (spaces + 1 < line.Length && (line[spaces] == '-' || line[spaces] == '*' || line[spaces] == '+') && line[spaces + 1] == ' ')
		{
			isBullet = true;
			content = line.Slice(spaces + 2);
			return true;
		}

		int digitsEnd = spaces;
		while (digitsEnd < line.Length && char.IsDigit(line[digitsEnd]))
			digitsEnd++;

		if (digitsEnd > spaces && digitsEnd + 1 < line.Length && line[digitsEnd] == '.' && line[digitsEnd + 1] == ' ')
		{
			if (!int.TryParse(line.Slice(spaces, digitsEnd - spaces).ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out startAt))
				return false;

			isBullet = false;
			content = line.Slice(digitsEnd + 2);
			return true;
		}

		return false;
	}

	/// <summary>
	/// The first '&gt;' must be in column 0; further markers may be separated by spaces. "&gt; &gt;
	/// x" gives level 2 and content "x".
	/// </summary>
	private static bool TryParseQuoteMarker(ReadOnlySpan<char> line, out int level, out ReadOnlySpan<char> content)
	{
		level = 0;
		content = default;
		if (line.IsEmpty || line[0] != '>')
			return false;

		int position = 0;
		while (position < line.Length)
		{
			while (position < line.Length && line[position] == ' ')
				position++;

			if (position >= line.Length || line[position] != '>')
				break;

			level++;
			position++;
		}

		while (position < line.Length && line[position] == ' ')
			position++;

		content = line.Slice(position);
		return true;
	}

	/// <summary>
	/// A line made only of '=' gives level 1 and only of '-' gives level 2, except for one excluded
	/// string. Any other character, including a trailing space, rejects the line.
	/// </summary>
	private static bool TryParseSetextUnderline(ReadOnlySpan<char> line, out int level)
	{
		level = 0;
		if (line.IsEmpty)
			return false;

		char marker = line[0];
		if (marker != '=' && marker != '-')
			return false;

		if (line.SequenceEqual(ResourceStrings.GetString(-1865349908).AsSpan()))
			return false;

		for (int i = 1; i < line.Length; i++)
		{
			if (line[i] != marker)
				return false;
		}

		level = marker == '=' ? 1 : 2;
		return true;
	}

	/// <summary>
	/// Levels outside 1 to 6 map to Normal.
	/// </summary>
	private static StyleTemplateType GetHeadingTemplate(int level)
	{
		switch (level)
		{
			case 1:
				return StyleTemplateType.Heading1;
			case 2:
				return StyleTemplateType.Heading2;
			case 3:
				return StyleTemplateType.Heading3;
			case 4:
				return StyleTemplateType.Heading4;
			case 5:
				return StyleTemplateType.Heading5;
			case 6:
				return StyleTemplateType.Heading6;
			default:
				return StyleTemplateType.Normal;
		}
	}

	/// <summary>
	/// Needs one to six hashes followed by a space. "#Title", a bare "#" and seven hashes all
	/// return 0.
	/// </summary>
	private static int GetAtxHeadingLevel(ReadOnlySpan<char> line)
	{
		int count = 0;
		while (count < line.Length && line[count] == '#')
			count++;

		if (count == 0 || count > 6 || count >= line.Length || line[count] != ' ')
			return 0;

		return count;
	}

	/// <summary>
	/// Removes trailing whitespace and then a closing hash run only when whitespace precedes it.
	/// "Title ##  " becomes "Title", while "C#" is kept whole.
	/// </summary>
	private static ReadOnlySpan<char> TrimClosingHashes(ReadOnlySpan<char> text)
	{
		int end = text.Length;
		while (end > 0 && char.IsWhiteSpace(text[end - 1]))
			end--;

		int hashStart = end;
		while (hashStart > 0 && text[hashStart - 1] == '#')
			hashStart--;

		if (hashStart < end && hashStart > 0 && char.IsWhiteSpace(text[hashStart - 1]))
		{
			end = hashStart - 1;
			while (end > 0 && char.IsWhiteSpace(text[end - 1]))
				end--;
		}

		return text.Slice(0, end);
	}

	/// <summary>
	/// Returns the first unescaped ']' with no nesting support; in "[a\]b]" the escaped bracket is
	/// skipped.
	/// </summary>
	private static int FindLinkTextEnd(ReadOnlySpan<char> text, int start)
	{
		for (int i = start; i < text.Length; i++)
		{
			if (text[i] == '\\' && i + 1 < text.Length && IsEscapable(text[i + 1]))
				i++;
			else if (text[i] == ']')
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Drops the backslash only before escapable characters; other backslashes are kept.
	/// </summary>
	private static string UnescapeText(ReadOnlySpan<char> text)
	{
		var builder = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '\\' && i + 1 < text.Length && IsEscapable(text[i + 1]))
			{
				builder.Append(text[i + 1]);
				i++;
			}
			else
			{
				builder.Append(text[i]);
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// The set of characters a backslash can escape in inline text, link text and link labels.
	/// </summary>
	private static bool IsEscapable(char c)
	{
		switch (c)
		{
			case '!':
			case '#':
			case '*':
			case '+':
			case '-':
			case '.':
			case '<':
			case '>':
			case '[':
			case '\\':
			case ']':
			case '_':
			case '`':
			case '|':
			case '~':
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Matches "[^label]: text" at the start of a line; the minimum length of 5 admits "[^a]:". The
	/// label must not be blank, and the text may be empty.
	/// </summary>
	private static bool TryParseFootnoteDefinition(ReadOnlySpan<char> line, out string label, out string text)
	{
		label = null;
		text = null;
		if (line.Length < 5 || line[0] != '[' || line[1] != '^')
			return false;

		int labelEnd = -1;
		for (int i = 2; i < line.Length; i++)
		{
			if (line[i] == ']')
			{
				labelEnd = i;
				break;
			}
		}

		if (labelEnd <= 2 || labelEnd + 1 >= line.Length || line[labelEnd + 1] != ':')
			return false;

		string name = line.Slice(2, labelEnd - 2).ToString();
		if (string.IsNullOrWhiteSpace(name))
			return false;

		int position = labelEnd + 2;
		while (position < line.Length && line[position] == ' ')
			position++;

		label = name;
		text = position < line.Length ? line.Slice(position).ToString() : string.Empty;
		return true;
	}

	/// <summary>
	/// Continuation indent for footnotes, which is two spaces or a tab, lower than the four spaces
	/// used for code blocks.
	/// </summary>
	private static bool IsCodeIndent(ReadOnlySpan<char> line)
	{
		return line.Length >= 2 && line[0] == ' ' && line[1] == ' ' || !line.IsEmpty && line[0] == '\t';
	}

	private static string StripCodeIndent(ReadOnlySpan<char> line)
	{
		if (line.Length >= 2 && line[0] == ' ' && line[1] == ' ')
			return line.Slice(2).ToString();

		if (!line.IsEmpty && line[0] == '\t')
			return line.Slice(1).ToString();

		return line.ToString();
	}

	/// <summary>
	/// Matches "[label]: url". An angle-bracketed url may contain spaces; a bare url ends at the
	/// first space or tab, and anything after it is ignored. An empty "&lt;&gt;" target is
	/// rejected. A footnote line would also match here, so SplitDefinitions tests footnotes first.
	/// </summary>
	private static bool TryParseLinkReference(ReadOnlySpan<char> line, out string label, out string url)
	{
		label = null;
		url = null;
		if (line.IsEmpty || line[0] != '[')
			return false;

		int labelEnd = -1;
		for (int i = 1; i < line.Length; i++)
		{
			if (line[i] == ']')
			{
				labelEnd = i;
				break;
			}
		}

		if (labelEnd <= 0 || labelEnd + 1 >= line.Length || line[labelEnd + 1] != ':')
			return false;

		string name = line.Slice(1, labelEnd - 1).ToString();
		if (string.IsNullOrEmpty(name))
			return false;

		int position = labelEnd + 2;
		while (position < line.Length && line[position] == ' ')
			position++;

		if (position >= line.Length)
			return false;

		int start;
		int end;
		if (line[position] == '<')
		{
			start = position + 1;
			end = -1;
			for (int i = start; i < line.Length; i++)
			{
				if (line[i] == '>')
				{
					end = i;
					break;
				}
			}

			if (end < 0)
				return false;
		}
		else
		{
			start = position;
			end = position;
			while (end < line.Length && line[end] != ' ' && line[end] != '\t')
				end++;
		}

		if (end <= start)
			return false;

		label = name;
		url = line.Slice(start, end - start).ToString();
		return true;
	}

	/// <summary>
	/// Splits at the first space; the rest is a title only when wrapped in matching quotes.
	/// 'img.png "Logo"' gives url "img.png" and title "Logo"; an unquoted remainder is dropped.
	/// </summary>
	private static void SplitLinkTarget(string target, out string url, out string title)
	{
		title = null;
		int space = target.IndexOf(' ');
		if (space < 0)
		{
			url = target;
			return;
		}

		url = target.Substring(0, space);
		string rest = target.Substring(space + 1).Trim();
		if (rest.Length >= 2)
		{
			char first = rest[0];
			char last = rest[rest.Length - 1];
			if (first == '"' && last == '"' || first == '\'' && last == '\'')
				title = rest.Substring(1, rest.Length - 2);
		}
	}

	/// <summary>
	/// Needs three or more backticks or tildes from column 0; any text after the run is not
	/// examined.
	/// </summary>
	private static bool TryParseFence(ReadOnlySpan<char> line, out char fenceChar, out int fenceLength)
	{
		fenceChar = '\0';
		fenceLength = 0;
		if (line.IsEmpty)
			return false;

		char marker = line[0];
		if (marker != '`' && marker != '~')
			return false;

		int count = 0;
		while (count < line.Length && line[count] == marker)
			count++;

		if (count < 3)
			return false;

		fenceChar = marker;
		fenceLength = count;
		return true;
	}

	private static bool IsFence(ReadOnlySpan<char> line)
	{
		return TryParseFence(line, out _, out _);
	}

	/// <summary>
	/// Closes on at least as many fence characters as the opening run, followed only by spaces, so
	/// a longer close is accepted.
	/// </summary>
	private static bool IsFenceClose(ReadOnlySpan<char> line, char fenceChar, int fenceLength)
	{
		int count = 0;
		while (count < line.Length && line[count] == fenceChar)
			count++;

		if (count < fenceLength)
			return false;

		for (int i = count; i < line.Length; i++)
		{
			if (line[i] != ' ')
				return false;
		}
		return true;
	}

	/// <summary>
	/// Finds a backtick run of exactly the given length; runs of other lengths are skipped whole.
	/// For "``a`b``" searched from index 2, the single backtick is skipped and the final pair at
	/// index 5 is returned.
	/// </summary>
	private static int FindClosingFence(ReadOnlySpan<char> text, int start, int fenceLength)
	{
		int position = start;
		while (position <= text.Length - fenceLength)
		{
			if (text[position] == '`')
			{
				int count = 0;
				while (position + count < text.Length && text[position + count] == '`')
					count++;

				if (count == fenceLength)
					return position;

				position += count;
			}
			else
			{
				position++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Applies two literal replacements, in order, to the whole target string.
	/// </summary>
	private static string UnescapeLinkTarget(string target)
	{
		return target.Replace(ResourceStrings.GetString(-1864959071), ResourceStrings.GetString(-1865221118)).Replace(ResourceStrings.GetString(-1864959081), ResourceStrings.GetString(-1865221033));
	}
}
