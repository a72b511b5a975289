/*
 * Converts Markdown text into GemBox.Document blocks in two passes. A static pre-pass reads every
 * line, moves reference link definitions and footnote definitions (with their indented
 * continuation lines) into case-insensitive dictionaries, and queues the remaining lines, leaving
 * fenced code untouched. A parser instance then drains that queue, trying each line as a code
 * fence, table, block quote, list item, ATX heading, setext heading or paragraph in that order;
 * handlers dequeue any extra lines they consume. Text inside blocks goes through ParseInlines,
 * which recurses for nested emphasis and emits runs, hyperlinks, footnotes and pictures. The list
 * styles and the nesting stack are shared state, cleared whenever a non-list block or blank line
 * appears. Load writes into document sections split on "---" lines, while ConvertMarkdown returns
 * a flat block list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class MarkdownParser
{
    /// <summary>
    /// Label-to-URL map from the pre-pass, matched case-insensitively; read by both image and link
    /// parsing for full and shortcut reference forms, and null-checked before each use.
    /// </summary>
    private readonly IReadOnlyDictionary<string,string> linkDefinitions;   // reference-style link definitions
    /// <summary>
    /// Label-to-text map; a footnote whose continuation followed a line ending in two spaces holds
    /// '\n' at that point, which TryParseFootnoteReference turns into line breaks.
    /// </summary>
    private readonly IReadOnlyDictionary<string,string> footnoteDefinitions;   // footnote definitions
    /// <summary>
    /// When null, only data-URI images can produce pictures; other sources yield nothing.
    /// </summary>
    private readonly IResourceLoader resourceLoader;                                // embedded-image resolver (nullable)
    /// <summary>
    /// Created by the first bullet item after a reset and reused by following bullet items so they
    /// form one list; once cleared, the next item gets a new ListStyle and so starts a new list.
    /// </summary>
    private ListStyle bulletListStyle;      // lazily-created bullet list style
    private ListStyle numberedListStyle;      // lazily-created numbered list style
    /// <summary>
    /// Each entry is the indentation depth (spaces / 2) of an open list level, strictly increasing
    /// from bottom to top; the index of the top entry becomes the paragraph's ListLevelNumber.
    /// </summary>
    private readonly List<int> listLevels = new List<int>(); // active nesting stack [lvl0, lvl1, …]

    /// <summary>
    /// Instances are only made by Load and ConvertMarkdown, after Preprocess has built both
    /// definition maps.
    /// </summary>
    private MarkdownParser(DocumentModel doc,
        IReadOnlyDictionary<string,string> linkDefs,
        IReadOnlyDictionary<string,string> footnoteDefs,
        IResourceLoader imageResolver)
    {
        // cvjs holds the target document; every paragraph, run, table and picture is created
        // against it and styles are added to it.
        cvjs = doc;
        linkDefinitions = linkDefs;
        footnoteDefinitions = footnoteDefs;
        resourceLoader = imageResolver;
    }

    // --------------------------- Entry points -----------------------------

    public static void Load(TextReader reader, DocumentModel doc, IResourceLoader imageResolver)
    {
        // The pre-pass must run before any parsing so that definitions placed after their use,
        // even at the end of the text, still resolve.
        Preprocess(reader, out Queue<string> lines, out Dictionary<string, string> linkDefs,
            out Dictionary<string, string> footnoteDefs);

        var parser = new MarkdownParser(doc, linkDefs, footnoteDefs, imageResolver);
        // ParseDocument appends sections to doc rather than returning blocks.
        parser.ParseDocument(lines);
    }

    /// <summary>Parses a Markdown string into a block collection.</summary>
    public static IList<Block> ConvertMarkdown(string text, DocumentModel doc, MarkdownLoadOptions opts)
    {
        // Null or empty text returns an empty array without touching doc.
        if (string.IsNullOrEmpty(text)) return System.Array.Empty<Block>();
        // The base address is passed to UriUtilities.aupt only when opts is non-null and cjea
        // returns true; otherwise null is passed.
        IResourceLoader resolver = new UriResourceLoader(UriUtilities.aupt(opts?.cjea() == true ? opts.BaseAddress : null));
        // When cjdz returns true, the loader is wrapped in a FilteredResourceLoader built from the
        // same options.
        if (opts?.cjdz() == true) resolver = new FilteredResourceLoader(opts, resolver);
        var blocks = new List<Block>();
        Preprocess(new StringReader(text), out Queue<string> lines,
            out Dictionary<string, string> linkDefs, out Dictionary<string, string> fnDefs);
        // Unlike Load, blocks go into the caller's list and no sections are created, so "---"
        // lines only separate blocks.
        new MarkdownParser(doc, linkDefs, fnDefs, resolver).ParseBlocks(lines, blocks);
        return blocks;
    }

    // -------------------------- Pre-pass ----------------------------------

    private static void Preprocess(TextReader reader, out Queue<string> queue,
        out Dictionary<string,string> defs, out Dictionary<string,string> footnoteDefs)
    {
        // Read all lines so multiline footnote definitions can be collected.
        var allLines = new List<string>();
        // The whole input is buffered because footnote continuation collection needs to look ahead
        // with a plain index.
        string raw;
        while ((raw = reader.ReadLine()) != null) allLines.Add(raw);

        // Both maps ignore case, so [Foo] and [foo] share one entry; a later definition with the
        // same label overwrites the earlier one.
        defs = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
        footnoteDefs = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
        queue = new Queue<string>();

        // While inFence is set, lines that look like definitions are kept as code; fenceCh and
        // fenceLen remember the opener for matching its closer.
        int i = 0;
        bool inFence = false; char fenceCh = '\0'; int fenceLen = 0;
        while (i < allLines.Count)
        {
            string line = allLines[i];
            if (inFence)
            {
                // Lines inside a fenced code block are kept as they are.
                if (IsClosingFence(line.AsSpan(), fenceCh, fenceLen)) inFence = false;
                queue.Enqueue(line);
                i++;
            }
            else if (TryParseCodeFence(line.AsSpan(), out fenceCh, out fenceLen))
            {
                // The opening fence line itself stays in the queue so ReadCodeBlock's caller can
                // recognise it again.
                inFence = true;
                queue.Enqueue(line);
                i++;
            }
            else if (TryParseFootnoteDefinition(line.AsSpan(), out string fnLabel, out string fnFirst))
            {
                // The definition line is skipped first, so i points at the first candidate
                // continuation line.
                i++;
                // Collect indented continuation lines into the footnote text.
                fnFirst = CollectFootnoteContinuation(allLines, ref i, fnFirst);
                // Footnote definition lines are not enqueued, so they never render as paragraphs;
                // their text only appears where referenced.
                footnoteDefs[fnLabel] = fnFirst;
            }
            else if (TryParseLinkDefinition(line.AsSpan(), out string label, out string url))
            {
                // Link definition lines are likewise dropped from the output.
                defs[label] = url;
                i++;
            }
            else
            {
                queue.Enqueue(line);
                i++;
            }
        }
    }

    /// <summary>Collects indented continuation lines for a footnote definition starting at <paramref name="i"/>.
    /// Advances <paramref name="i"/> past the collected lines. Returns the full definition text.</summary>
    private static string CollectFootnoteContinuation(List<string> allLines, ref int i, string first)
    {
        // Continuation lines join with a space, or with '\n' when the text so far ends in two
        // spaces: "Note" + "  more" gives "Note more", while "Note  " + "  more" gives "Note
        // \nmore".
        var sb = new StringBuilder(first);
        while (i < allLines.Count && IsIndentedContinuation(allLines[i].AsSpan()))
        {
            string content = RemoveIndent(allLines[i].AsSpan());
            int slen = sb.Length;
            // The two-space check looks at the whole accumulated text, so it sees the end of the
            // previous line.
            bool dblSpace = slen >= 2 && sb[slen - 1] == ' ' && sb[slen - 2] == ' ';
            sb.Append(dblSpace ? '\n' : ' ');
            sb.Append(content);
            i++;
        }
        return sb.ToString();
    }

    // --------------------------- Parse loop -------------------------------

    private void ParseDocument(Queue<string> queue)
    {
        // A first section is always created, so doc gets at least one section even for input
        // without content.
        var section = new Section(cvjs);
        cvjs.Sections.Add(section);

        while (queue.Count > 0)
        {
            string line = queue.Dequeue();

            // Only a line that is exactly "---" starts a new section; list state is reset there
            // too.
            if (line == @"---")              { section = StartNewSection();                                   continue; }
            // A blank line ends any list, so the next list item starts a fresh list.
            if (string.IsNullOrEmpty(line))  { ResetListState();                                             continue; }

            var span = line.AsSpan();
            // Order matters: fences are checked first so their lines are never read as other
            // blocks, and tables precede quotes and lists so a pipe-led line is always a table.
            if (TryAddCodeBlock(section.Blocks, queue, span))  continue;
            if (TryAddTable(section.Blocks, queue, line, span)) continue;
            if (TryAddBlockQuote(section.Blocks, queue, span))  continue;
            if (TryAddListItem(section.Blocks, span))          continue;
            // Reached only when the line is not a list item, so any heading or paragraph ends the
            // current list.
            ResetListState();

            // For "## Title", h is 2 and the slice skips the hashes and one space, leaving
            // "Title".
            int h = GetHeadingLevel(span);
            if (h > 0)
            {
                section.Blocks.Add(CreateHeading(h, span.Slice(h + 1)));
                continue;
            }

            // Setext heading: paragraph text line followed by === or --- underline
            if (queue.Count > 0 && IsSetextUnderline(queue.Peek().AsSpan(), out int setextLevel))
            {
                queue.Dequeue();
                section.Blocks.Add(CreateHeading(setextLevel, span));
                continue;
            }

            // CreateParagraph also consumes following lines until one starts another block.
            section.Blocks.Add(CreateParagraph(line, queue));
        }
    }

    /// <summary>
    /// Resetting list state keeps a list from continuing across a section break.
    /// </summary>
    private Section StartNewSection()
    {
        ResetListState();
        var next = new Section(cvjs);
        cvjs.Sections.Add(next);
        return next;
    }

    private void ParseBlocks(Queue<string> queue, IList<Block> target)
    {
        while (queue.Count > 0)
        {
            string line = queue.Dequeue();

            // In block mode "---" is just a separator and ends any list, like a blank line.
            if (line == @"---" || string.IsNullOrEmpty(line)) { ResetListState(); continue; }

            var span = line.AsSpan();
            if (TryAddCodeBlock(target, queue, span))  continue;
            if (TryAddTable(target, queue, line, span)) continue;
            if (TryAddBlockQuote(target, queue, span))  continue;
            if (TryAddListItem(target, span))          continue;
            ResetListState();

            int h = GetHeadingLevel(span);
            if (h > 0) { target.Add(CreateHeading(h, span.Slice(h + 1))); continue; }

            // Setext heading
            if (queue.Count > 0 && IsSetextUnderline(queue.Peek().AsSpan(), out int setextLevel))
            {
                queue.Dequeue();
                target.Add(CreateHeading(setextLevel, span));
                continue;
            }

            target.Add(CreateParagraph(line, queue));
        }
    }

    // --------------------------- Per-type handlers ------------------------

    private void ResetListState()
    {
        // Dropping both styles means the next list item creates new ListStyle objects, which
        // restarts numbering.
        bulletListStyle = null;
        numberedListStyle = null;
        listLevels.Clear();
    }

    private bool TryAddCodeBlock(IList<Block> target, Queue<string> queue, ReadOnlySpan<char> span)
    {
        // fenceCount is kept so only a fence of the same character and at least that length closes
        // the block; text after the opening fence characters is not used.
        if (!TryParseCodeFence(span, out char fenceChar, out int fenceCount)) return false;
        ResetListState();
        target.Add(ReadCodeBlock(queue, fenceChar, fenceCount));
        return true;
    }

    /// <summary>
    /// Reads until a closing fence or the end of the queue, so an unclosed fence takes the rest of
    /// the input; the opening fence line was already dequeued by the caller.
    /// </summary>
    private Paragraph ReadCodeBlock(Queue<string> queue, char fenceChar, int open)
    {
        var codeLines = new List<string>();
        while (queue.Count > 0)
        {
            string ln = queue.Dequeue();
            if (IsClosingFence(ln.AsSpan(), fenceChar, open)) break;
            codeLines.Add(ln);
        }

        var para = new Paragraph(cvjs);
        // The "Code" style is created on first use and reused afterwards.
        para.ParagraphFormat.Style = GetCodeStyle();
        for (int k = 0; k < codeLines.Count; k++)
        {
            // All code lines share one paragraph separated by line breaks; an empty line adds a
            // break but no run, so ["a", "", "b"] gives Run a, break, break, Run b.
            if (k > 0) para.Inlines.Add(new SpecialCharacter(cvjs, SpecialCharacterType.LineBreak));
            if (codeLines[k].Length > 0) para.Inlines.Add(new Run(cvjs, codeLines[k]));
        }
        return para;
    }

    private bool TryAddTable(IList<Block> target, Queue<string> queue, string line, ReadOnlySpan<char> span)
    {
        // List state is reset only once a table is confirmed, so a failed check leaves an open
        // list intact.
        if (!IsTableStart(queue, span)) return false;
        ResetListState();
        target.Add(CreateTable(CollectTableRows(queue, line, span)));
        return true;
    }

    /// <summary>
    /// A table starts at a line beginning with '|', or at a line with an unescaped pipe whose next
    /// line is a delimiter row such as "--- | :-:".
    /// </summary>
    private static bool IsTableStart(Queue<string> queue, ReadOnlySpan<char> span) =>
        StartsWithPipe(span) || (ContainsUnescapedPipe(span) && queue.Count > 0 && IsTableDelimiterRow(queue.Peek().AsSpan()));

    /// <summary>
    /// The first line is passed as a string so it becomes the first row; pipe-led tables continue
    /// while the next line starts with or contains an unescaped pipe, others while it contains an
    /// unescaped pipe.
    /// </summary>
    private static List<string> CollectTableRows(Queue<string> queue, string first, ReadOnlySpan<char> span)
    {
        var rows = new List<string> { first };
        if (StartsWithPipe(span))
            while (queue.Count > 0 && (StartsWithPipe(queue.Peek().AsSpan()) || ContainsUnescapedPipe(queue.Peek().AsSpan())))
                rows.Add(queue.Dequeue());
        else
            while (queue.Count > 0 && ContainsUnescapedPipe(queue.Peek().AsSpan()))
                rows.Add(queue.Dequeue());
        return rows;
    }

    /// <summary>
    /// A quote line is one starting with '&gt;'; its content after the markers and one space seeds
    /// the item list.
    /// </summary>
    private bool TryAddBlockQuote(IList<Block> target, Queue<string> queue, ReadOnlySpan<char> span)
    {
        if (!TryParseQuoteLine(span, out int firstLevel, out var firstContent)) return false;
        ResetListState();
        var items = CollectQuoteItems(queue, firstLevel, firstContent.ToString());
        foreach (var para in CreateQuoteParagraphs(items))
            target.Add(para);
        return true;
    }

    /// <summary>
    /// Looks ahead on a snapshot to count the lines that belong to the quote, then dequeues exactly
    /// that many. A non-quote line joins as a continuation only if it is no other block kind and
    /// the next line is a quote line: "&gt; a", "b", "&gt; c" gives (1,a), (1,b,continuation),
    /// (1,c), but "&gt; a", "b", "" stops before "b".
    /// </summary>
    private List<(int level, string content, bool isContinuation)> CollectQuoteItems(Queue<string> queue, int firstLevel, string firstContent)
    {
        var items = new List<(int, string, bool)> { (firstLevel, firstContent, false) };
        // The snapshot allows peeking past the queue's head without dequeuing anything yet.
        var remaining = queue.ToArray();
        int blockEnd = 0;
        for (int i = 0; i < remaining.Length; i++)
        {
            bool isItem = TryParseQuoteLine(remaining[i].AsSpan(), out _, out _);
            bool isContinuation = !isItem
                && !string.IsNullOrEmpty(remaining[i])
                && remaining[i] != @"---"
                && !StartsWithPipe(remaining[i].AsSpan())
                && GetHeadingLevel(remaining[i].AsSpan()) == 0
                && !TryParseListItem(remaining[i].AsSpan(), out _, out _, out _)
                && i + 1 < remaining.Length
                && TryParseQuoteLine(remaining[i + 1].AsSpan(), out _, out _);
            // The first line that is neither a quote line nor a bridged continuation ends the
            // block and stays queued.
            if (!isItem && !isContinuation) break;
            blockEnd = i + 1;
        }
        // The snapshot pass proved these lines belong to the quote, so dequeuing exactly blockEnd
        // of them keeps the queue in step.
        for (int k = 0; k < blockEnd; k++)
        {
            string raw = queue.Dequeue();
            if (TryParseQuoteLine(raw.AsSpan(), out int rawLevel, out var rawContent))
                items.Add((rawLevel, rawContent.ToString(), false));
            else
                items.Add((items[items.Count - 1].Item1, raw, true));
        }
        return items;
    }

    /// <summary>
    /// Yields one paragraph per non-continuation item and appends each continuation to the
    /// paragraph yielded last, so the caller must enumerate fully. The first item is never a
    /// continuation, so last is set before any continuation uses it.
    /// </summary>
    private IEnumerable<Paragraph> CreateQuoteParagraphs(List<(int level, string content, bool isContinuation)> items)
    {
        Paragraph last = null;
        for (int k = 0; k < items.Count; k++)
        {
            var (lvl, content, isCont) = items[k];
            if (isCont)
            {
                // The previous item's raw content decides the joiner: two trailing spaces give a
                // line break, anything else a single space run.
                string previous = items[k - 1].content;
                int slen2 = previous.Length;
                bool dblSpace2 = slen2 >= 2 && previous[slen2 - 1] == ' ' && previous[slen2 - 2] == ' ';
                if (dblSpace2) last.Inlines.Add(new SpecialCharacter(cvjs, SpecialCharacterType.LineBreak));
                else last.Inlines.Add(new Run(cvjs, " "));
                if (content.Length > 0) ParseInlines(last.Inlines, content.AsSpan());
            }
            else
            {
                last = CreateQuoteParagraph(lvl, content.AsSpan());
                yield return last;
            }
        }
    }

    private Paragraph CreateQuoteParagraph(int level, ReadOnlySpan<char> content)
    {
        var para = new Paragraph(cvjs);
        // Level 1 uses the Quote style and every deeper level (">>" or more) uses IntenseQuote.
        para.ParagraphFormat.Style = cvjs.Styles.GetOrAdd(
            level == 1 ? StyleTemplateType.Quote : StyleTemplateType.IntenseQuote);
        ParseInlines(para.Inlines, content);
        return para;
    }

    private bool TryAddListItem(IList<Block> target, ReadOnlySpan<char> span)
    {
        // depth comes from leading spaces, two per level, and content starts after the marker and
        // its space.
        if (!TryParseListItem(span, out int depth, out bool ordered, out var content)) return false;
        // Adjusts the nesting stack before the level number is read from it.
        UpdateListLevels(depth);
        var para = new Paragraph(cvjs);
        para.ParagraphFormat.Style = cvjs.Styles.GetOrAdd(StyleTemplateType.ListParagraph);
        para.ListFormat.Style = GetListStyle(ordered);
        // The level is the position in the stack, not the raw depth: items indented 0 and 4 spaces
        // (depths 0 and 2) get levels 0 and 1.
        para.ListFormat.ListLevelNumber = listLevels.Count - 1;
        ParseInlines(para.Inlines, content);
        target.Add(para);
        return true;
    }

    /// <summary>
    /// Example: stack [0, 2] and depth 1 pops 2, then pushes 1, giving [0, 1]; an equal depth
    /// leaves the stack unchanged, and depth 0 then returns it to [0].
    /// </summary>
    private void UpdateListLevels(int depth)
    {
        // pop deeper levels
        while (listLevels.Count > 0 && listLevels[listLevels.Count - 1] > depth)
            listLevels.RemoveAt(listLevels.Count - 1);
        // push if new deeper level
        if (listLevels.Count == 0 || listLevels[listLevels.Count - 1] < depth)
            listLevels.Add(depth);
    }

    private ListStyle GetListStyle(bool ordered)
    {
        // Bullet and numbered items share the nesting stack but each kind keeps its own style,
        // created on first use after a reset.
        if (!ordered) return bulletListStyle ?? (bulletListStyle = new ListStyle(ListTemplateType.Bullet));
        return numberedListStyle ?? (numberedListStyle = new ListStyle(ListTemplateType.NumberWithDot));
    }

    /// <summary>
    /// Levels 1 to 6 come from ATX headings and 1 or 2 from setext underlines; inline markup in the
    /// text is parsed.
    /// </summary>
    private Paragraph CreateHeading(int level, ReadOnlySpan<char> content)
    {
        var para = new Paragraph(cvjs);
        para.ParagraphFormat.Style = cvjs.Styles.GetOrAdd(GetHeadingStyle(level));
        ParseInlines(para.Inlines, content);
        return para;
    }

    private Paragraph CreateParagraph(string firstLine, Queue<string> queue)
    {
        var para = new Paragraph(cvjs);
        AddParagraphLines(para.Inlines, firstLine, queue);
        return para;
    }

    /// <summary>
    /// Each line is added to the buffer through HtmlEscaper.csor. A line ending in two spaces drops
    /// those spaces, flushes the buffer through ParseInlines and adds a line break, so inline
    /// markup cannot span a hard break. Stops before the next line that starts a block.
    /// </summary>
    private void AddParagraphLines(InlineCollection inlines, string firstLine, Queue<string> queue)
    {
        var run = new StringBuilder();
        string cur = firstLine;

        while (true)
        {
            var s = cur.AsSpan();

            if (s.EndsWith("  ".AsSpan()))
            {
                HtmlEscaper.csor(run, s.Slice(0, s.Length - 2));
                ParseInlines(inlines, run.ToString().AsSpan());
                run.Clear();
                inlines.Add(new SpecialCharacter(cvjs, SpecialCharacterType.LineBreak));
            }
            else
            {
                HtmlEscaper.csor(run, s);
            }

            // The block-starting line is only peeked so it stays queued for the main loop.
            if (queue.Count == 0 || IsBlockStart(queue.Peek())) break;

            cur = queue.Dequeue();
        }

        if (run.Length > 0) ParseInlines(inlines, run.ToString().AsSpan());
    }

    /// <summary>
    /// Lines matched here end a paragraph and are left for the dispatch loop; a line with a pipe
    /// only in the middle does not end one.
    /// </summary>
    private static bool IsBlockStart(string line)
    {
        var span = line.AsSpan();
        return string.IsNullOrEmpty(line)
            || line == @"---"
            || StartsWithPipe(span)
            || GetHeadingLevel(span) > 0
            || IsSetextUnderline(span, out _)
            || TryParseListItem(span, out _, out _, out _)
            || TryParseQuoteLine(span, out _, out _)
            || IsCodeFence(span);
    }

    // ----------------------- Inline parsing -------------------------------

    private void ParseInlines(InlineCollection inlines, ReadOnlySpan<char> input, bool bold = false, bool italic = false, bool strike = false)
    {
        // buf collects plain text until a construct is found; FlushText then emits it as a run
        // with the current formatting flags.
        var buf = new StringBuilder();
        int i = 0;

        while (i < input.Length)
        {
            char c = input[i];

            // A backslash before an escapable character emits that character literally and skips
            // both, so "\*" never opens emphasis; a backslash before any other character stays as
            // text.
            if (c == '\\' && i + 1 < input.Length && IsEscapable(input[i + 1]))
            {
                buf.Append(input[i + 1]); i += 2; continue;
            }

            // Each Try method advances i only on success; if all fail, the character is taken as
            // literal text, so an unmatched '*' or '[' stays visible.
            if (TryParseEmphasis(inlines, buf, input, ref i, bold, italic, strike)) continue;
            if (TryParseCodeSpan(inlines, buf, input, ref i, bold, italic, strike)) continue;
            if (TryParseImage(inlines, buf, input, ref i, bold, italic, strike)) continue;
            if (TryParseLink(inlines, buf, input, ref i, bold, italic, strike)) continue;

            buf.Append(c);
            i++;
        }

        // Flushes the remaining text so the end of the input is never lost.
        FlushText(inlines, buf, bold, italic, strike);
    }

    private bool TryParseEmphasis(InlineCollection inlines, StringBuilder buf, ReadOnlySpan<char> input, ref int i,
        bool bold, bool italic, bool strike)
    {
        char c = input[i];

        // ***…*** (bold-italic)
        if ((c == '*' || c == '_') && i + 2 < input.Length && input[i + 1] == c && input[i + 2] == c)
        {
            // Example "***x***": "***" is found at index 1 of "x***", so "x" is parsed bold and
            // italic and i advances by 3 + 1 + 3 = 7.
            int idx = input.Slice(i + 3).IndexOf((@"" + c + @"" + c + @"" + c).AsSpan());
            if (idx >= 0)
            {
                FlushText(inlines, buf, bold, italic, strike);
                ParseInlines(inlines, input.Slice(i + 3, idx), true, true, strike);
                i += 3 + idx + 3;
                return true;
            }
        }

        // **…** (bold)
        if ((c == '*' || c == '_') && i + 1 < input.Length && input[i + 1] == c)
        {
            // The nearest "**" after the opener closes it; the inner text keeps the current italic
            // flag, which lets "*a **b** c*" nest.
            int idx = input.Slice(i + 2).IndexOf((@"" + c + @"" + c).AsSpan());
            if (idx >= 0)
            {
                FlushText(inlines, buf, bold, italic, strike);
                ParseInlines(inlines, input.Slice(i + 2, idx), true, italic, strike);
                i += 2 + idx + 2;
                return true;
            }
        }

        // *…* or _…_ (italic)
        if (c == '*' || c == '_')
        {
            // idx > 0 requires at least one character between the markers, so "**" with nothing
            // inside is not italic; "*a*" gives idx 1.
            int idx = input.Slice(i + 1).IndexOf(c);
            if (idx > 0)
            {
                FlushText(inlines, buf, bold, italic, strike);
                ParseInlines(inlines, input.Slice(i + 1, idx), bold, true, strike);
                i += 1 + idx + 1;
                return true;
            }
        }

        // ~~…~~ (strikethrough)
        if (c == '~')
        {
            // An opening "~~" pairs with the next "~~", and a single '~' pairs with the next '~'.
            int n = i + 1 < input.Length && input[i + 1] == '~' ? 2 : 1;
            int idx = input.Slice(i + n).IndexOf((n == 2 ? @"~~" : @"~").AsSpan());
            if (idx >= 0)
            {
                FlushText(inlines, buf, bold, italic, strike);
                ParseInlines(inlines, input.Slice(i + n, idx), bold, italic, true);
                // Example "~~s~~": n is 2, "~~" is found at index 1, so "s" is struck through and
                // i advances by 2 + 1 + 2 = 5.
                i += n + idx + n;
                return true;
            }
        }

        return false;
    }

    private bool TryParseCodeSpan(InlineCollection inlines, StringBuilder buf, ReadOnlySpan<char> input, ref int i,
        bool bold, bool italic, bool strike)
    {
        // Code spans are tried after emphasis, so a '*' outside backticks is handled first, while
        // text inside a span is never parsed.
        if (input[i] != '`') return false;

        // The number of opening backticks is counted because only a run of exactly the same length
        // closes the span.
        int open = 1;
        while (i + open < input.Length && input[i + open] == '`') open++;

        int start  = i + open;
        int closer = FindCodeSpanCloser(input, start, open);
        // Without a closer the whole backtick run is kept as literal text and skipped, so it is
        // not retried one backtick at a time.
        if (closer < 0) { buf.Append(input.Slice(i, open).ToString()); i += open; return true; }

        FlushText(inlines, buf, bold, italic, strike);
        string code = input.Slice(start, closer - start).ToString();
        // One space is trimmed from each end only when both ends have one, so "`` `a` ``" yields
        // "`a`".
        if (code.Length >= 2 && code[0] == ' ' && code[code.Length - 1] == ' ')
            code = code.Substring(1, code.Length - 2);
        var codeRun = new Run(cvjs, code);
        // Code runs get a monospaced font but none of the bold, italic or strike flags in effect
        // around them.
        codeRun.CharacterFormat.FontName = @"" + "Courier New" + "";
        inlines.Add(codeRun);
        i = closer + open;
        return true;
    }

    private bool TryParseImage(InlineCollection inlines, StringBuilder buf, ReadOnlySpan<char> input, ref int i,
        bool bold, bool italic, bool strike)
    {
        // Needs "![" at i; otherwise the '!' falls through to be emitted as text.
        if (input[i] != '!' || i + 1 >= input.Length || input[i + 1] != '[') return false;

        // The label ends at the first unescaped ']'; without one, the '!' is left as text.
        int labelEnd = FindClosingBracket(input, i + 2);
        if (labelEnd == -1) return false;

        string label = UnescapeText(input.Slice(i + 2, labelEnd - i - 2));
        int    tail  = labelEnd + 1;

        // ![alt](src [title]) — inline
        if (tail < input.Length && input[tail] == '(')
        {
            // The first ')' after the '(' ends the destination.
            int close = input.Slice(tail + 1).IndexOf(')');
            if (close >= 0)
            {
                FlushText(inlines, buf, bold, italic, strike);
                // The destination may hold a quoted title after a space; CreatePicture splits it
                // off.
                AddPicture(inlines, label, input.Slice(tail + 1, close).ToString());
                i = tail + 1 + close + 1;
                return true;
            }
        }

        // ![alt][ref] — reference
        if (linkDefinitions != null && tail < input.Length && input[tail] == '[')
        {
            int refClose = input.Slice(tail + 1).IndexOf(']');
            if (refClose >= 0)
            {
                string refKey = input.Slice(tail + 1, refClose).ToString();
                // "![alt][]" has an empty reference, so the alt text is used as the key.
                if (refKey.Length == 0) refKey = label;
                if (linkDefinitions.TryGetValue(refKey, out string rUrl))
                {
                    FlushText(inlines, buf, bold, italic, strike);
                    AddPicture(inlines, label, rUrl);
                    i = tail + 1 + refClose + 1;
                    return true;
                }
            }
        }

        // ![alt] — shortcut reference: uses alt text as the reference id
        if (linkDefinitions != null && linkDefinitions.TryGetValue(label, out string collUrl))
        {
            FlushText(inlines, buf, bold, italic, strike);
            AddPicture(inlines, label, collUrl);
            // i stops just after the ']', leaving what follows to be parsed normally.
            i = tail;
            return true;
        }

        return false;
    }

    private bool TryParseLink(InlineCollection inlines, StringBuilder buf, ReadOnlySpan<char> input, ref int i,
        bool bold, bool italic, bool strike)
    {
        // Only '[' can start a link or footnote reference.
        if (input[i] != '[') return false;

        // The matching ']' is found first, since both footnote and link forms need it.
        int close = FindClosingBracket(input, i + 1);
        if (close == -1) return false;

        // footnote reference: [^label]
        if (i + 1 < input.Length && input[i + 1] == '^' && footnoteDefinitions != null
            && TryParseFootnoteReference(inlines, buf, input, ref i, close, bold, italic, strike))
            return true;

        string label = UnescapeText(input.Slice(i + 1, close - i - 1));
        int    tail  = close + 1;

        // inline link
        if (tail < input.Length && input[tail] == '(')
        {
            int paren = input.Slice(tail + 1).IndexOf(')');
            if (paren >= 0)
            {
                int   end  = tail + 1 + paren;
                var   dest = input.Slice(tail + 1, end - tail - 1);
                // The destination is used as written apart from two percent-escapes reversed by
                // UnescapeLinkDestination.
                string url = UnescapeLinkDestination(dest.ToString());
                FlushText(inlines, buf, bold, italic, strike);
                // The label is unescaped but not parsed for inline markup; it becomes the
                // hyperlink's display text.
                inlines.Add(new Hyperlink(cvjs, url, label));
                i = end + 1;
                return true;
            }
        }

        // reference link
        if (linkDefinitions != null && tail < input.Length && input[tail] == '[')
        {
            int refClose = input.Slice(tail + 1).IndexOf(']');
            if (refClose >= 0)
            {
                var   refSpan = input.Slice(tail + 1, refClose);
                string refKey  = refSpan.ToString();
                if (refKey.Length == 0) refKey = label;
                if (linkDefinitions.TryGetValue(refKey, out string url))
                {
                    FlushText(inlines, buf, bold, italic, strike);
                    inlines.Add(new Hyperlink(cvjs, url, label));
                    i = tail + 1 + refClose + 1;
                    return true;
                }
            }
        }

        // shortcut reference
        if (linkDefinitions != null && linkDefinitions.TryGetValue(label, out string refUrl))
        {
            FlushText(inlines, buf, bold, italic, strike);
            inlines.Add(new Hyperlink(cvjs, refUrl, label));
            i = tail;
            return true;
        }

        return false;
    }

    private bool TryParseFootnoteReference(InlineCollection inlines, StringBuilder buf, ReadOnlySpan<char> input, ref int i, int close,
        bool bold, bool italic, bool strike)
    {
        // The label is the text between "[^" and the ']' at close.
        string fnLabel = input.Slice(i + 2, close - i - 2).ToString();
        if (string.IsNullOrEmpty(fnLabel) || !footnoteDefinitions.TryGetValue(fnLabel, out string fnText)) return false;

        FlushText(inlines, buf, bold, italic, strike);
        var note = new Note(cvjs, NoteType.Footnote);
        // The footnote text goes into the note's first block, cast to Paragraph.
        var p    = (Paragraph)note.Blocks[0];
        // A '\n' only appears when a continuation followed a line ending in two spaces; splitting
        // there and feeding the pieces through AddParagraphLines turns each into a line with
        // breaks between.
        if (fnText.IndexOf('\n') >= 0)
        {
            // Multiline footnote: the first line starts the paragraph, the rest follow as its lines.
            var fnLines = fnText.Split('\n');
            var fnQueue = new Queue<string>();
            for (int j = 1; j < fnLines.Length; j++) fnQueue.Enqueue(fnLines[j]);
            AddParagraphLines(p.Inlines, fnLines[0], fnQueue);
        }
        else
        {
            ParseInlines(p.Inlines, fnText.AsSpan());
        }
        inlines.Add(note);
        i = close + 1;
        return true;
    }

    /// <summary>
    /// When CreatePicture returns null, nothing is added, so the image and its alt text are
    /// omitted.
    /// </summary>
    private void AddPicture(InlineCollection inlines, string label, string src)
    {
        var pic = CreatePicture(label, src);
        if (pic != null) inlines.Add(pic);
    }

    private Picture CreatePicture(string altText, string src)
    {
        // Only the part before the first space is treated as the source URL.
        SplitSourceAndTitle(src, out string srcUrl, out string srcTitle);

        // Sources without the "data:" prefix, compared ignoring case, go through resourceLoader.
        if (!srcUrl.StartsWith(@"" + "data:" + "", System.StringComparison.OrdinalIgnoreCase))
        {
            if (resourceLoader == null) return null;
            try
            {
                System.IO.MemoryStream ms = resourceLoader.__n80e49f35ee89b27f564a6683(srcUrl, @"" + "image/*" + "");
                if (ms == null || ms.Length == 0) return null;
                var pic = new Picture(cvjs, ms);
                if (!string.IsNullOrEmpty(altText)) pic.Metadata.Description = altText;
                if (!string.IsNullOrEmpty(srcTitle)) pic.Metadata.Title = srcTitle;
                return pic;
            }
            catch { return null; }
        }
        // The raw src is passed on because CreateDataUriPicture splits off the title itself.
        return CreateDataUriPicture(altText, src);
    }

    /// <summary>
    /// Only base64 data URIs are decoded: for "data:image/png;base64,..." the metadata between
    /// "data:" and the comma must end with ";base64", and the bytes after the comma are decoded.
    /// </summary>
    private Picture CreateDataUriPicture(string altText, string src)
    {
        SplitSourceAndTitle(src, out string url, out string title);
        if (!url.StartsWith(@"" + "data:" + "", System.StringComparison.OrdinalIgnoreCase)) return null;

        int comma = url.IndexOf(',');
        if (comma < 0) return null;

        // Substring(5) skips the five characters of "data:".
        string meta  = url.Substring(5, comma - 5);
        if (!meta.EndsWith(@"" + ";base64" + "", System.StringComparison.OrdinalIgnoreCase)) return null;

        try
        {
            // Invalid base64, or bytes the Picture constructor rejects, are caught and yield no
            // picture.
            byte[] bytes = System.Convert.FromBase64String(url.Substring(comma + 1));
            var pic = new Picture(cvjs, new System.IO.MemoryStream(bytes));
            if (!string.IsNullOrEmpty(altText)) pic.Metadata.Description = altText;
            if (!string.IsNullOrEmpty(title)) pic.Metadata.Title = title;
            return pic;
        }
        catch { return null; }
    }

    private void FlushText(InlineCollection inlines, StringBuilder buf,
                 bool bold, bool italic, bool strike)
    {
        // An empty buffer adds nothing, so adjacent constructs don't create empty runs between
        // them.
        if (buf.Length == 0) return;
        var run = new Run(cvjs, buf.ToString());
        if (bold)   run.CharacterFormat.Bold           = true;
        if (italic) run.CharacterFormat.Italic          = true;
        if (strike) run.CharacterFormat.Strikethrough   = true;
        inlines.Add(run);
        buf.Clear();
    }

    // --------------------------- Helpers ----------------------------------

    private ParagraphStyle GetCodeStyle()
    {
        // create "Code" paragraph style lazily
        if (!cvjs.Styles.Contains(@"" + "Code" + ""))
        {
            // Created once per document; if a style named "Code" already exists it is reused as it
            // is.
            var cs = new ParagraphStyle(@"" + "Code" + "");
            cs.CharacterFormat.FontName = @"" + "Courier New" + "";
            cvjs.Styles.Add(cs);
        }
        return (ParagraphStyle)cvjs.Styles[@"" + "Code" + ""];
    }

    /// <summary>
    /// A delimiter row anywhere in the rows sets the alignments (a later one replaces an earlier
    /// one) and adds no row; rows may end up with different cell counts.
    /// </summary>
    private Table CreateTable(List<string> rows)
    {
        var table = new Table(cvjs);
        HorizontalAlignment[] aligns = null;

        foreach (string raw in rows)
        {
            var span = raw.AsSpan();

            if (IsTableDelimiterRow(span))
            {
                aligns = ParseColumnAlignments(span);
                continue;  // no row added for delimiter
            }

            var row = new TableRow(cvjs);
            AddTableCells(row, span);
            table.Rows.Add(row);
        }

        // Columns and alignments are applied only when a delimiter row was seen and at least one
        // row exists.
        if (aligns != null && table.Rows.Count > 0)
            ApplyColumnAlignments(table, aligns);

        return table;
    }

    /// <summary>Applies GFM column alignments after all rows are added.</summary>
    private void ApplyColumnAlignments(Table table, HorizontalAlignment[] aligns)
    {
        // The column count is taken from the first row only.
        int colCount = table.Rows[0].Cells.Count;
        for (int k = 0; k < colCount; k++)
            table.Columns.Add(new TableColumn());

        foreach (var row in table.Rows)
            for (int c = 0; c < aligns.Length && c < row.Cells.Count; c++)
            {
                // Left is skipped, leaving the paragraph's existing alignment.
                if (aligns[c] == HorizontalAlignment.Left) continue;
                foreach (var block in row.Cells[c].Blocks)
                    if (block is Paragraph p) p.ParagraphFormat.Alignment = aligns[c];
            }
    }

    /// <summary>
    /// Splits on unescaped pipes and keeps "\|" inside the cell for ParseInlines to unescape. For
    /// "| a | b |" the leading pipe is skipped and cells "a" and "b" are built; the final pipe then
    /// brings pos to the end.
    /// </summary>
    private void AddTableCells(TableRow row, ReadOnlySpan<char> line)
    {
        int pos = 0;
        if (pos < line.Length && line[pos] == '|') pos++;

        while (pos < line.Length)
        {
            int cellStart = pos;
            while (pos < line.Length)
            {
                // An escaped pipe is stepped over as two characters so it cannot end the cell.
                if (line[pos] == '\\' && pos + 1 < line.Length && line[pos + 1] == '|') { pos += 2; continue; }
                if (line[pos] == '|') break;
                pos++;
            }

            var cellSpan = line.Slice(cellStart, pos - cellStart).Trim();
            // An empty segment at the end of the line, such as after a trailing pipe followed by
            // spaces, adds no cell.
            if (pos == line.Length && cellSpan.IsEmpty) break;

            var cell = new TableCell(cvjs);
            var para = new Paragraph(cvjs);
            ParseInlines(para.Inlines, cellSpan);
            cell.Blocks.Add(para);
            row.Cells.Add(cell);

            // The separating pipe is consumed so the next cell starts after it.
            if (pos < line.Length) pos++;   // consume '|'
        }
    }

    // --------------------------- Predicates -------------------------------

    private static bool StartsWithPipe(ReadOnlySpan<char> input)
        => !input.IsEmpty && input[0] == '|';

    /// <summary>
    /// A backslash skips the character after it, so "\|" is not counted as a separator.
    /// </summary>
    private static bool ContainsUnescapedPipe(ReadOnlySpan<char> input)
    {
        for (int j = 0; j < input.Length; j++)
        {
            if (input[j] == '\\' && j + 1 < input.Length) { j++; continue; }
            if (input[j] == '|') return true;
        }
        return false;
    }

    /// <summary>
    /// Every nonempty pipe-separated segment must contain only '-' and ':' with at least one '-',
    /// and empty segments are ignored: "|:--|--:|" passes, "| a |" fails. Backslashes are not
    /// treated specially here.
    /// </summary>
    private static bool IsTableDelimiterRow(ReadOnlySpan<char> input)
    {
        if (input.IsEmpty) return false;

        bool has = false;
        for (int j = 0; j < input.Length; j++) if (input[j] == '|') { has = true; break; }
        if (!has) return false;

        int pos      = input[0] == '|' ? 1 : 0;
        bool hasSeg  = false;

        while (pos < input.Length)
        {
            int segStart = pos;
            while (pos < input.Length && input[pos] != '|') pos++;

            var seg = input.Slice(segStart, pos - segStart).Trim();
            if (seg.IsEmpty) { if (pos < input.Length) pos++; continue; }

            bool hasDash = false;
            for (int k = 0; k < seg.Length; k++)
            {
                if (seg[k] == '-')      hasDash = true;
                else if (seg[k] != ':') return false;
            }
            if (!hasDash) return false;
            hasSeg = true;
            if (pos < input.Length) pos++;
        }
        return hasSeg;
    }

    /// <summary>
    /// Example segments ":-:" give Center, "--:" Right, and ":--" or "---" Left; empty segments add
    /// no entry, so indices count nonempty segments only.
    /// </summary>
    private static HorizontalAlignment[] ParseColumnAlignments(ReadOnlySpan<char> input)
    {
        int pos = 0;
        if (input.Length > 0 && input[0] == '|') pos = 1;

        var aligns = new List<HorizontalAlignment>();

        while (pos < input.Length)
        {
            int segStart = pos;
            while (pos < input.Length && input[pos] != '|') pos++;

            var seg = input.Slice(segStart, pos - segStart).Trim();
            if (!seg.IsEmpty)
            {
                bool left  = seg[0] == ':';
                bool right = seg[seg.Length - 1] == ':';
                if (left && right)  aligns.Add(HorizontalAlignment.Center);
                else if (right)     aligns.Add(HorizontalAlignment.Right);
                else                aligns.Add(HorizontalAlignment.Left);
            }
            if (pos < input.Length) pos++;
        }

        return aligns.ToArray();
    }

    /// <summary>
    /// Depth is leading spaces divided by two with the remainder dropped, so three spaces give
    /// depth 1, and tabs are not counted. A bullet needs '-', '*' or '+' followed by a space; a
    /// number needs digits then ". ", so "12. x" gives content "x".
    /// </summary>
    private static bool TryParseListItem(ReadOnlySpan<char> line, out int depth, out bool ordered,
                        out ReadOnlySpan<char> content)
    {
        depth   = 0;
        ordered = false;
        content = default;

        int spaces = 0;
        while (spaces < line.Length && line[spaces] == ' ') spaces++;
        depth = spaces / 2;

        // A line made only of spaces is not a list item.
        if (spaces >= line.Length) return false;

        // bullet list
        if (spaces + 1 < line.Length &&
            (line[spaces] == '-' || line[spaces] == '*' || line[spaces] == '+') &&
            line[spaces + 1] == ' ')
        {
            ordered = false;
            content = line.Slice(spaces + 2);
            return true;
        }

        // numbered list
        int digits = spaces;
        while (digits < line.Length && char.IsDigit(line[digits])) digits++;
        if (digits > spaces && digits + 1 < line.Length && line[digits] == '.' && line[digits + 1] == ' ')
        {
            ordered = true;
            content = line.Slice(digits + 2);
            return true;
        }

        return false;
    }

    /// <summary>
    /// level counts consecutive leading '&gt;' characters, and one following space is removed;
    /// "&gt; &gt; a" gives level 1 and content "&gt; a" because the space stops the count.
    /// </summary>
    private static bool TryParseQuoteLine(ReadOnlySpan<char> line, out int level, out ReadOnlySpan<char> content)
    {
        level   = 0;
        content = default;
        if (line.IsEmpty || line[0] != '>') return false;

        int i = 0;
        while (i < line.Length && line[i] == '>') { level++; i++; }
        if (i < line.Length && line[i] == ' ') i++;
        content = line.Slice(i);
        return true;
    }

    /// <summary>
    /// A line made only of '=' characters gives level 1, and one made only of '-' gives level 2, so
    /// even a single "-" qualifies. Exactly "---" is excluded because it is a section break, and
    /// trailing spaces disqualify a line.
    /// </summary>
    private static bool IsSetextUnderline(ReadOnlySpan<char> line, out int level)
    {
        level = 0;
        if (line.IsEmpty) return false;
        char c = line[0];
        if (c != '=' && c != '-') return false;
        if (line.SequenceEqual(@"---".AsSpan())) return false;
        for (int j = 1; j < line.Length; j++) if (line[j] != c) return false;
        level = c == '=' ? 1 : 2;
        return true;
    }

    /// <summary>
    /// Levels outside 1 to 6 fall back to the Normal style.
    /// </summary>
    private static StyleTemplateType GetHeadingStyle(int level) => level switch
    {
        1 => StyleTemplateType.Heading1,
        2 => StyleTemplateType.Heading2,
        3 => StyleTemplateType.Heading3,
        4 => StyleTemplateType.Heading4,
        5 => StyleTemplateType.Heading5,
        6 => StyleTemplateType.Heading6,
        _ => StyleTemplateType.Normal
    };

    /// <summary>
    /// Needs 1 to 6 '#' followed by a space: "### x" gives 3, while "#x", "#######" and a lone "#"
    /// give 0.
    /// </summary>
    private static int GetHeadingLevel(ReadOnlySpan<char> line)
    {
        int h = 0;
        while (h < line.Length && line[h] == '#') h++;
        return h > 0 && h <= 6 && h < line.Length && line[h] == ' ' ? h : 0;
    }

    /// <summary>
    /// Escaped characters are skipped so "\]" does not close; brackets do not nest, so the first
    /// unescaped ']' wins.
    /// </summary>
    private static int FindClosingBracket(ReadOnlySpan<char> input, int start)
    {
        for (int q = start; q < input.Length; q++)
        {
            if (input[q] == '\\' && q + 1 < input.Length && IsEscapable(input[q + 1])) { q++; continue; }
            if (input[q] == ']') return q;
        }
        return -1;
    }

    /// <summary>
    /// Uses the same escapable set as ParseInlines, so labels read the same way as body text.
    /// </summary>
    private static string UnescapeText(ReadOnlySpan<char> span)
    {
        var sb = new StringBuilder(span.Length);
        for (int k = 0; k < span.Length; k++)
        {
            if (span[k] == '\\' && k + 1 < span.Length && IsEscapable(span[k + 1])) { sb.Append(span[k + 1]); k++; }
            else sb.Append(span[k]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Shared by ParseInlines, FindClosingBracket and UnescapeText, so changing it changes all
    /// three together.
    /// </summary>
    private static bool IsEscapable(char c) => c
        is '!' or '#' or '*' or '+' or '-' or '.' or '<' or '>'
           or '[' or '\\' or ']' or '_' or '`' or '|' or '~';

    /// <summary>
    /// Requires "[^", a label that is not blank, then "]:", so the shortest form is "[^a]:", which
    /// gives label "a" and empty text; leading spaces after the colon are dropped.
    /// </summary>
    private static bool TryParseFootnoteDefinition(ReadOnlySpan<char> line, out string label, out string first)
    {
        label = null; first = null;
        if (line.Length < 5 || line[0] != '[' || line[1] != '^') return false;

        int close = -1;
        for (int j = 2; j < line.Length; j++) { if (line[j] == ']') { close = j; break; } }
        if (close <= 2 || close + 1 >= line.Length || line[close + 1] != ':') return false;

        string lbl = line.Slice(2, close - 2).ToString();
        if (string.IsNullOrWhiteSpace(lbl)) return false;

        int p = close + 2;
        while (p < line.Length && line[p] == ' ') p++;

        label = lbl;
        first = p < line.Length ? line.Slice(p).ToString() : string.Empty;
        return true;
    }

    /// <summary>
    /// Two leading spaces or one tab make a continuation; an empty line stops collection.
    /// </summary>
    private static bool IsIndentedContinuation(ReadOnlySpan<char> line)
        => (line.Length >= 2 && line[0] == ' ' && line[1] == ' ') || (!line.IsEmpty && line[0] == '\t');

    /// <summary>
    /// Removes exactly two spaces or one tab; any further indentation stays in the text.
    /// </summary>
    private static string RemoveIndent(ReadOnlySpan<char> line)
    {
        if (line.Length >= 2 && line[0] == ' ' && line[1] == ' ') return line.Slice(2).ToString();
        if (!line.IsEmpty  && line[0] == '\t') return line.Slice(1).ToString();
        return line.ToString();
    }

    /// <summary>
    /// Accepts "[label]: url" or "[label]: &lt;url&gt;"; anything after the URL is ignored.
    /// Preprocess checks footnotes first, so "[^x]: ..." never becomes a link definition.
    /// </summary>
    private static bool TryParseLinkDefinition(ReadOnlySpan<char> line, out string label, out string url)
    {
        label = null; url = null;
        if (line.IsEmpty || line[0] != '[') return false;

        int close = -1;
        for (int j = 1; j < line.Length; j++) { if (line[j] == ']') { close = j; break; } }
        if (close <= 0 || close + 1 >= line.Length || line[close + 1] != ':') return false;

        string lbl = line.Slice(1, close - 1).ToString();
        if (string.IsNullOrEmpty(lbl)) return false;

        int pos = close + 2;
        while (pos < line.Length && line[pos] == ' ') pos++;
        // A label and colon with no URL after them are not a definition, and the line stays in the
        // output.
        if (pos >= line.Length) return false;

        int urlStart, urlEnd;
        if (line[pos] == '<')
        {
            // angle-bracketed URL
            urlStart = pos + 1;
            urlEnd   = -1;
            for (int j = urlStart; j < line.Length; j++)
            {
                if (line[j] == '>') { urlEnd = j; break; }
            }
            if (urlEnd < 0) return false;
        }
        else
        {
            urlStart = pos;
            urlEnd   = pos;
            while (urlEnd < line.Length && line[urlEnd] != ' ' && line[urlEnd] != '\t') urlEnd++;
        }

        // An empty URL, as in "[x]: <>", is rejected.
        if (urlEnd <= urlStart) return false;

        label = lbl;
        url   = line.Slice(urlStart, urlEnd - urlStart).ToString();
        return true;
    }

    /// <summary>
    /// Splits at the first space; a title is kept only when the rest is wrapped in matching double
    /// or single quotes, so "pic.png \"Cap\"" gives "pic.png" and "Cap".
    /// </summary>
    private static void SplitSourceAndTitle(string raw, out string srcUrl, out string srcTitle)
    {
        srcTitle = null;
        int space = raw.IndexOf(' ');
        if (space < 0) { srcUrl = raw; return; }
        srcUrl = raw.Substring(0, space);
        string rest = raw.Substring(space + 1).Trim();
        if (rest.Length >= 2)
        {
            char q = rest[0], r = rest[rest.Length - 1];
            if ((q == '"' && r == '"') || (q == '\'' && r == '\''))
                srcTitle = rest.Substring(1, rest.Length - 2);
        }
    }

    /// <summary>
    /// A fence is three or more '`' or '~' starting at the first column; anything after the run is
    /// allowed on the opening line.
    /// </summary>
    private static bool TryParseCodeFence(ReadOnlySpan<char> line, out char ch, out int count)
    {
        ch = '\0'; count = 0;
        if (line.IsEmpty) return false;
        char first = line[0];
        switch (first)
        {
            case '`': case '~':
                int n = 0;
                while (n < line.Length && line[n] == first) n++;
                if (n < 3) return false;
                ch = first; count = n;
                return true;
            default: return false;
        }
    }

    private static bool IsCodeFence(ReadOnlySpan<char> line)
        => TryParseCodeFence(line, out _, out _);

    /// <summary>
    /// A closing fence uses the same character with at least as many repeats and only spaces after
    /// it: "````" closes a "```" fence, but "``` x" does not.
    /// </summary>
    private static bool IsClosingFence(ReadOnlySpan<char> line, char cf, int open)
    {
        int n = 0;
        while (n < line.Length && line[n] == cf) n++;
        if (n < open) return false;
        for (int j = n; j < line.Length; j++) if (line[j] != ' ') return false;
        return true;
    }

    /// <summary>
    /// Backtick runs of a different length are skipped whole, so "``" inside a single-backtick span
    /// cannot close it; returns the start of the matching run, or -1 if none.
    /// </summary>
    private static int FindCodeSpanCloser(ReadOnlySpan<char> input, int start, int open)
    {
        int pos = start;
        while (pos <= input.Length - open)
        {
            if (input[pos] == '`')
            {
                int n = 0;
                while (pos + n < input.Length && input[pos + n] == '`') n++;
                if (n == open) return pos;
                pos += n;
            }
            else pos++;
        }
        return -1;
    }

    /// <summary>
    /// Only "%5C" and "%22" are turned back into a backslash and a double quote; the match is
    /// case-sensitive, so "%5c" stays as it is.
    /// </summary>
    private static string UnescapeLinkDestination(string s)
        => s.Replace(@"" + "%5C" + "", @"" + "\\" + "").Replace(@"" + "%22" + "", @"" + "\"" + "");
}
