/*
 * Rebuilds the entry paragraphs of a TableOfEntries from the document it sits in. RebuildEntries
 * reads the tab leader from the existing entries, clears them, and then drains CreateEntries.
 * CreateEntries walks the chosen content range and turns qualifying paragraphs, TC fields or
 * tagged bookmarks into entry paragraphs. Each entry gets copied text, a bookmark (reused, or
 * inserted into the source document), an optional PageRef field and an optional hyperlink wrapper.
 * The instance keeps state across entries: the set of claimed bookmark names, the counter for
 * generated names, and a per-style tab-stop cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.StyleImplementation;

internal sealed partial class TableOfEntriesRebuilder
{
    /// <summary>
    /// Elements are taken from this range. It is null when tocSwitches.bdmd() names a bookmark that
    /// the document lacks, and CreateEntries then yields no entries.
    /// </summary>
    private readonly ContentRange contentRange;
    private readonly TocSwitches tocSwitches;
    /// <summary>
    /// Right-aligned tab at the width between the margins. For example, a page width of 612 with 72
    /// on each side puts it at 468. This one instance is shared by every entry paragraph that needs
    /// it.
    /// </summary>
    private readonly TabStop rightTabStop;
    private readonly ListItemBuilder listItemBuilder;
    /// <summary>
    /// Bookmark names already claimed by an entry. A later paragraph that holds a bookmark with the
    /// same name has that copy removed.
    /// </summary>
    private readonly HashSet<string> usedBookmarkNames;

    /// <summary>
    /// Counter for generated bookmark names. It persists across calls, so each search resumes from
    /// the last number tried.
    /// </summary>
    private int bookmarkIndex = 1;

    private TableOfEntriesRebuilder(TableOfEntries tableOfEntries,
        TabStopLeader tabPositionLeader)
    {
        var section = tableOfEntries.cjwt();
        cpry = section.Parent;

        tocSwitches = new TocSwitches(tableOfEntries.InstructionText, cpry.Styles);
        // The bookmark's content is read only when bdmd() is set. The ?. operator leaves the range
        // null when no bookmark has that name.
        contentRange = tocSwitches.bdmd() == null ? cpry.Content : cpry.Bookmarks[tocSwitches.bdmd()]?.GetContent(true);

        var pageSetup = section.PageSetup;
        rightTabStop = new TabStop(
            pageSetup.PageWidth - pageSetup.PageMargins.Left -
            pageSetup.PageMargins.Right,
            TabStopAlignment.Right, tabPositionLeader);

        listItemBuilder = cpry.cjgr(false);
        // Cache that maps an entry style to its effective non-left tab stops. GetTabStops fills
        // it.
        cpsd = new Dictionary<ParagraphStyle, List<TabStop>>();
        usedBookmarkNames = new HashSet<string>();
    }

    /// <summary>
    /// Iterator that is lazy, so work happens as RebuildEntries enumerates. Elements outside the
    /// main body are skipped, as are elements that produce no inlines.
    /// </summary>
    private IEnumerable<Paragraph> CreateEntries()
    {
        if (contentRange == null)
        {
            yield break;
        }

        foreach (var element in contentRange.Enumerate())
        {
            if (!IsInMainContent(element))
            {
                continue;
            }

            List<Inline> inlines;
            OutlineLevel outlineLevel;
            bool indentEnabled;
            int indentTextLength;

            // When cjgp returns bookmarks, the first one for which cpsp yields inlines supplies
            // the entry. If none does, the element is skipped and never falls back to
            // GetEntryInlines.
            var taggedTocBookmarks = cpry.cjgp(element, tocSwitches.bdlu());
            if (taggedTocBookmarks != null)
            {
                // These defaults satisfy definite assignment when the bookmark collection is
                // empty.
                inlines = null;
                outlineLevel = OutlineLevel.BodyText;
                indentEnabled = false;
                indentTextLength = 0;

                foreach (var bookmark in taggedTocBookmarks)
                {
                    inlines = cpsp(cpry.Bookmarks[bookmark], out outlineLevel,
                        out indentEnabled, out indentTextLength);

                    if (inlines != null)
                    {
                        break;
                    }
                }

                if (inlines == null)
                {
                    continue;
                }
            }
            else
            {
                inlines = GetEntryInlines(element, out outlineLevel, out indentEnabled,
                    out indentTextLength);

                if (inlines == null)
                {
                    continue;
                }
            }

            yield return CreateEntryParagraph(inlines, outlineLevel, indentEnabled,
                indentTextLength);
        }
    }

    /// <summary>
    /// Handles paragraphs and TC fields. Any element that is not a paragraph is cast to Field.
    /// Fields of other types return null with BodyText.
    /// </summary>
    private List<Inline> GetEntryInlines(Element element,
        out OutlineLevel outlineLevel, out bool indentEnabled,
        out int indentTextLength)
    {
        indentTextLength = 0;

        if (element.ElementType == ElementType.Paragraph)
        {
            var paragraph = (Paragraph) element;
            var listFormat = paragraph.ListFormat;
            var isListParagraph = listFormat.IsList;

            // Indentation is only enabled for list paragraphs whose number is followed by a tab
            // character.
            indentEnabled = isListParagraph && listFormat.ListLevelFormat
                .TrailingCharacter ==
                              ListTrailingCharacter.Tab;

            outlineLevel = GetOutlineLevel(paragraph, out var characterStyle);

            // A level equal to 0 produces no entry.
            if (outlineLevel == 0)
            {
                return null;
            }

            return CreateEntryInlines(paragraph, outlineLevel, characterStyle, isListParagraph,
                out indentTextLength);
        }

        var field = (Field) element;
        indentEnabled = false;

        if (field.FieldType == FieldType.TC)
        {
            outlineLevel = GetOutlineLevel(field, out var formatSwitches);
            if (outlineLevel == 0) return null;
            
            // The position of the first tab in the entry text becomes the indent length. For
            // example, "1.2\tTitle" gives 3.
            var tabTextIndex = formatSwitches.bnbw().IndexOf('\t');
            
            if (tabTextIndex >= 0)
            {
                indentEnabled = true;
                indentTextLength = tabTextIndex;
            }

            return CreateEntryInlines(field, formatSwitches);
        }
        
        outlineLevel = OutlineLevel.BodyText;
        return null;
    }

    /// <summary>
    /// Sources are tried in order: the style-to-level map, the paragraph's own level, the style's
    /// level, and then a linked character style on a run. Any result outside the bdlx() range
    /// becomes BodyText.
    /// </summary>
    private OutlineLevel GetOutlineLevel(Paragraph paragraph, out CharacterStyle characterStyle)
    {
        characterStyle = null;
        var outlineLevel = OutlineLevel.BodyText;
        var paragraphStyle = paragraph.ParagraphFormat.Style;

        // When TryGetValue is reached and fails, it overwrites outlineLevel with the enum's
        // default value. That value, not BodyText, is what the later branches see.
        if (tocSwitches.bdlr() && !tocSwitches.bdlp() && paragraphStyle != null &&
            tocSwitches.bdmf().TryGetValue(paragraphStyle, out outlineLevel))
        {
            return outlineLevel;
        }

        // The paragraph's own outline level is used only when its style reports -1 from clmd(), or
        // when the paragraph has no style.
        if (tocSwitches.bdlp() && (paragraphStyle?.clmd() ?? -1) == -1)
        {
            outlineLevel = paragraph.ParagraphFormat.OutlineLevel;
        }
        else if (tocSwitches.bdln() && paragraphStyle != null)
        {
            outlineLevel = paragraphStyle.ParagraphFormat.OutlineLevel;
        }

        // Runs are scanned in order. The first run whose character style links to a paragraph
        // style with a nonzero level decides the level. That character style is then used to
        // filter the copied runs.
        if (tocSwitches.bdln() && outlineLevel == 0)
        {
            var styles = paragraph.Document.Styles;
            foreach (var inline in paragraph.Inlines)
            {
                if (inline.ElementType == ElementType.Run)
                {
                    var style = ((Run) inline).CharacterFormat.Style;
                    outlineLevel = GetLinkedOutlineLevel(style, styles);
                    if (outlineLevel != 0)
                    {
                        characterStyle = style;
                        break;
                    }
                }
            }
        }

        // For example, with a range of 1..3 a level of 4 is rejected as BodyText.
        if (outlineLevel < tocSwitches.bdlx().cagi() ||
            outlineLevel > tocSwitches.bdlx().cagk())
        {
            return OutlineLevel.BodyText;
        }

        return outlineLevel;
    }

    /// <summary>
    /// Follows the name returned by clut() to a style in the collection. A level is returned only
    /// when that style is a ParagraphStyle.
    /// </summary>
    private static OutlineLevel GetLinkedOutlineLevel(CharacterStyle characterStyle,
        StyleCollection asmStyles)
    {
        if (characterStyle != null)
        {
            var base16StyleName = characterStyle.clut();
            if (base16StyleName != null &&
                asmStyles.clvu(base16StyleName) is ParagraphStyle
                    base16ParagraphStyle)
            {
                return base16ParagraphStyle.ParagraphFormat.OutlineLevel;
            }
        }

        return OutlineLevel.BodyText;
    }

    /// <summary>
    /// A TC field counts only if its entry text is non-empty and its bnby() identifier equals the
    /// switch's bdlv(). Its bnca() level must also lie inside the bdlz() range.
    /// </summary>
    private OutlineLevel GetOutlineLevel(Field field, out TcFieldInstruction formatSwitches)
    {
        formatSwitches = new TcFieldInstruction(field.GetInstructionText());

        if (string.IsNullOrEmpty(formatSwitches.bnbw()) ||
            formatSwitches.bnby() != tocSwitches.bdlv())
        {
            return OutlineLevel.BodyText;
        }

        if (formatSwitches.bnca() < tocSwitches.bdlz().cagi() ||
            formatSwitches.bnca() > tocSwitches.bdlz().cagk())
        {
            return OutlineLevel.BodyText;
        }

        return formatSwitches.bnca();
    }

    /// <summary>
    /// Mutates the source paragraph when no usable bookmark exists. Either way, the name is
    /// recorded as used so no other entry can claim it.
    /// </summary>
    private string GetBookmarkName(Paragraph paragraph)
    {
        var inlines = paragraph.Inlines;

        var name = FindTocBookmarkName(inlines);

        if (string.IsNullOrEmpty(name))
        {
            name = CreateBookmarkName();
            InsertBookmark(inlines, name);
        }

        usedBookmarkNames.Add(name);
        return name;
    }

    /// <summary>
    /// The first prefixed BookmarkStart that is not already used is kept. Every other prefixed
    /// start is removed, and so is every prefixed end whose name differs from the kept one at the
    /// moment it is reached. Decrementing index re-examines the element that shifted into the
    /// removed slot.
    /// </summary>
    private string FindTocBookmarkName(InlineCollection inlines)
    {
        string name = null;

        for (var index = 0; index < inlines.Count; index++)
        {
            var inline = inlines[index];

            switch (inline.ElementType)
            {
                case ElementType.BookmarkStart:
                    var startName = ((BookmarkStart) inline).Name;
                    if (startName.StartsWith(StringTable.bmyr(1684699133), StringComparison.Ordinal))
                    {
                        if (string.IsNullOrEmpty(name) &&
                            !usedBookmarkNames.Contains(startName))
                        {
                            name = startName;
                        }
                        else
                        {
                            inlines.RemoveAt(index--);
                        }
                    }

                    break;

                case ElementType.BookmarkEnd:
                    var endName = ((BookmarkEnd) inline).Name;
                    if (endName.StartsWith(StringTable.bmyr(1684699133), StringComparison.Ordinal) && endName != name)
                    {
                        inlines.RemoveAt(index--);
                    }

                    break;
            }
        }

        return name;
    }

    /// <summary>
    /// The counter is not advanced after a free name is returned. The next call therefore tries
    /// that number first and relies on the lookup to move past it.
    /// </summary>
    private string CreateBookmarkName()
    {
        var name = StringTable.bmyr(1684699133) + bookmarkIndex;

        while (cpry.Bookmarks[name] != null)
        {
            name = StringTable.bmyr(1684699133) + ++bookmarkIndex;
        }

        return name;
    }

    /// <summary>
    /// Places the start after any leading special characters and the end before any trailing ones.
    /// For example, [Tab, Run, Run, LineBreak] becomes [Tab, Start, Run, Run, End, LineBreak].
    /// </summary>
    private void InsertBookmark(InlineCollection inlines, string bookmarkName)
    {
        var count = 0;
        for (; count < inlines.Count; count++)
        {
            if (inlines[count].ElementType != ElementType.SpecialCharacter)
            {
                break;
            }
        }

        inlines.Insert(count, new BookmarkStart(cpry, bookmarkName));

        var endCount = inlines.Count - 1;

        // The scan stops at the start's own index. If everything after the start is special
        // characters, the end goes directly after the start.
        for (; endCount > count; endCount--)
        {
            if (inlines[endCount].ElementType != ElementType.SpecialCharacter)
            {
                break;
            }
        }

        // With no trailing special characters the end is appended, and cipx(true) is set on it
        // only in this case.
        if (endCount == inlines.Count - 1)
        {
            var bookmarkEnd = new BookmarkEnd(cpry, bookmarkName);
            bookmarkEnd.cipx(true);
            inlines.Add(bookmarkEnd);
        }
        else
        {
            inlines.Insert(endCount + 1,
                new BookmarkEnd(cpry, bookmarkName));
        }
    }

    /// <summary>
    /// Reuses a bookmark whose start is the first or second instruction element and whose matching
    /// end appears at index 2 or later. Otherwise it generates a name and wraps the entry text of
    /// the instruction in a new bookmark.
    /// </summary>
    private string GetBookmarkName(Field field)
    {
        string bookmarkName;

        if (field.InstructionElements.Count >= 3)
        {
            var bookmarkStartName = field.InstructionElements[0].ElementType ==
                                    ElementType.BookmarkStart
                ? ((BookmarkStart) field.InstructionElements[0]).Name
                : null;

            bookmarkName = bookmarkStartName ?? (field.InstructionElements[1]
                                                     .ElementType ==
                                                 ElementType.BookmarkStart
                    ? ((BookmarkStart) field.InstructionElements[1]).Name
                    : null);

            if (bookmarkName != null)
            {
                for (var i = 2; i < field.InstructionElements.Count; i++)
                {
                    if (field.InstructionElements[i].ElementType ==
                        ElementType.BookmarkEnd && bookmarkName ==
                        ((BookmarkEnd) field.InstructionElements[i]).Name)
                    {
                        return bookmarkName;
                    }
                }
            }
        }

        bookmarkName = CreateBookmarkName();

        if (field.InstructionElements[0].ElementType == ElementType.Run)
        {
            var inlineRun = (Run) field.InstructionElements[0];
            inlineRun.Text = inlineRun.Text.Trim();

            int index;

            // Quoted text case. For example, the run "Intro" \l 2 keeps Intro inside the bookmark,
            // while the remainder starting at the closing quote (" \l 2) becomes a new run after
            // the BookmarkEnd. An extra run is inserted ahead of the BookmarkStart.
            if (inlineRun.Text[0] == '"' && (index = inlineRun.Text.IndexOf('"', 1)) != -1)
            {
                field.InstructionElements.Insert(0,
                    new Run(cpry, StringTable.bmyr(1684650881)));
                field.InstructionElements.Insert(1,
                    new BookmarkStart(cpry, bookmarkName));
                field.InstructionElements.Add(new BookmarkEnd(cpry,
                    bookmarkName));
                field.InstructionElements.Add(new Run(cpry,
                    inlineRun.Text.Substring(index,
                        inlineRun.Text.Length - index)));

                inlineRun.Text = inlineRun.Text.Substring(1, index - 1);
                return bookmarkName;
            }

            // Unquoted text case. Text up to the first space stays inside the bookmark. For
            // example, Intro \l 2 becomes Intro, followed after the end by the run " \l 2". Text
            // that starts with a backslash skips this case.
            if (inlineRun.Text[0] != '\\' &&
                (index = inlineRun.Text.IndexOf(' ', 1)) != -1)
            {
                field.InstructionElements.Insert(0,
                    new BookmarkStart(cpry, bookmarkName));
                field.InstructionElements.Add(new BookmarkEnd(cpry,
                    bookmarkName));
                field.InstructionElements.Add(new Run(cpry,
                    inlineRun.Text.Substring(index,
                        inlineRun.Text.Length - index)));

                inlineRun.Text = inlineRun.Text.Substring(0, index);
                return bookmarkName;
            }
        }

        // When neither case applies, the bookmark wraps every instruction element.
        field.InstructionElements.Insert(0,
            new BookmarkStart(cpry, bookmarkName));
        field.InstructionElements.Add(new BookmarkEnd(cpry, bookmarkName));

        return bookmarkName;
    }

    /// <summary>
    /// Returns null when the copied and trimmed text is empty. In that case no bookmark is created
    /// or inserted, because GetBookmarkName runs after the emptiness check.
    /// </summary>
    private List<Inline> CreateEntryInlines(Paragraph paragraph,
        OutlineLevel outlineLevel, CharacterStyle characterStyle,
        bool includeListNumber, out int listTextLength)
    {
        var inlines = new List<Inline>();

        listTextLength = 0;

        inlines.AddRange(CopyInlines(paragraph.Inlines, characterStyle));
        TrimInlines(inlines);

        if (inlines.Count == 0)
        {
            return null;
        }

        if (includeListNumber)
        {
            var listItem = listItemBuilder.asev(paragraph);
            var listCount = 0;

            foreach (var listInline in listItem.Inlines)
            {
                Inline inline;

                if (listInline.ElementType == ElementType.Run)
                {
                    inline = CopyRun((Run) listInline);
                }
                else
                {
                    inline = listInline.Clone(true);
                }

                // List-number inlines are inserted at the front in their original order.
                inlines.Insert(listCount++, inline);
            }

            // Trailing tabs are not counted. For example, "1.2.\t" gives a length of 4.
            listTextLength = listItem.ToString().TrimEnd('\t').Length;
        }

        var bookmarkName = GetBookmarkName(paragraph);

        // The page number is appended inside the hyperlink, so it is part of the link when bdll()
        // is set.
        if (ShowsPageNumber(outlineLevel, tocSwitches.bdmb()))
        {
            inlines.AddRange(CreatePageNumberInlines(bookmarkName));
        }

        if (!tocSwitches.bdll())
        {
            return inlines;
        }

        return new List<Inline>
        {
            new Hyperlink(cpry, bookmarkName, inlines)
            {
                IsBookmarkLink = true
            }
        };
    }

    /// <summary>
    /// The TC entry text becomes the runs built by Run.clri. A page number is added only when
    /// bncc() is false and the level shows numbers.
    /// </summary>
    private List<Inline> CreateEntryInlines(Field field, TcFieldInstruction formatSwitches)
    {
        var inlines = new List<Inline>();

        var bookmarkName = GetBookmarkName(field);

        inlines.AddRange(Run.clri(cpry, formatSwitches.bnbw(), null, null));

        if (!formatSwitches.bncc() &&
            ShowsPageNumber(formatSwitches.bnca(), tocSwitches.bdmb()))
        {
            inlines.AddRange(CreatePageNumberInlines(bookmarkName));
        }

        if (!tocSwitches.bdll())
        {
            return inlines;
        }

        return new List<Inline>
        {
            new Hyperlink(cpry, bookmarkName, inlines)
            {
                IsBookmarkLink = true
            }
        };
    }

    /// <summary>
    /// Recursively flattens fields, hyperlinks and content controls. It drops bookmarks, comments,
    /// nested TC fields, floating shapes, hidden runs and runs outside the filtering character
    /// style.
    /// </summary>
    private IEnumerable<Inline> CopyInlines(IEnumerable<Inline> inlines,
        CharacterStyle characterStyle)
    {
        foreach (var inline in inlines)
        {
            switch (inline.ElementType)
            {
                case ElementType.BookmarkStart:
                case ElementType.BookmarkEnd:
                case ElementType.Comment:
                case ElementType.CommentStart:
                case ElementType.CommentEnd:
                    break;

                case ElementType.Field:
                {
                    var field = (Field) inline;
                    if (field.FieldType == FieldType.TC)
                    {
                        break;
                    }

                    // A field contributes the inlines built from its cjyu result, not its code.
                    // ToList is called before that result is copied.
                    foreach (var fieldInline in CopyInlines(
                                 ElementHelpers.cnwe(field.cjyu(listItemBuilder)).ToList(),
                                 characterStyle))
                    {
                        yield return fieldInline;
                    }

                    break;
                }

                case ElementType.Hyperlink:
                {
                    var hyperlink = (Hyperlink) inline;
                    foreach (var hyperlinkInline in CopyInlines(hyperlink.DisplayInlines, characterStyle))
                    {
                        yield return hyperlinkInline;
                    }

                    break;
                }

                case ElementType.Shape:
                {
                    var shape = (Shape) inline;
                    if (shape.Layout.IsFloating)
                    {
                        break;
                    }

                    yield return shape.Clone(true);
                    break;
                }

                case ElementType.Run:
                {
                    var run = (Run) inline;
                    if (run.CharacterFormat.Hidden ||
                        characterStyle != null && run.CharacterFormat.Style != characterStyle)
                    {
                        break;
                    }

                    yield return CopyRun(run);
                    break;
                }

                // Tab and break characters become a run with a fixed string. Every other special
                // character type is dropped.
                case ElementType.SpecialCharacter:
                    switch (((SpecialCharacter) inline).CharacterType)
                    {
                        case SpecialCharacterType.Tab:
                        case SpecialCharacterType.LineBreak:
                        case SpecialCharacterType.ClearedLineBreak:
                        case SpecialCharacterType.CarriageReturn:
                            yield return new Run(inline.Document, StringTable.bmyr(1684650095));
                            break;
                    }

                    break;

                case ElementType.InlineContentControl:
                {
                    var contentControl = (InlineContentControl) inline;
                    foreach (var controlInline in CopyInlines(contentControl.Inlines, characterStyle))
                    {
                        yield return controlInline;
                    }

                    break;
                }

                case ElementType.PositionalTab:
                    yield return new Run(inline.Document, StringTable.bmyr(1684650095));
                    break;

                default:
                    yield return inline.Clone(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the first and last inlines are trimmed, and only when they are runs passing the
    /// cwas/cwaq checks. A run emptied by trimming is removed, but the next run is not trimmed in
    /// turn.
    /// </summary>
    private static void TrimInlines(List<Inline> inlines)
    {
        Inline inline = null;

        if (inlines.Count > 0 &&
            (inline = inlines[0]).ElementType == ElementType.Run &&
            StringHelper.cwas(inline.Content.ToString(), ' '))
        {
            var run = (Run) inline;
            run.Text = run.Text.TrimStart();
            if (string.IsNullOrEmpty(run.Text))
            {
                inlines.RemoveAt(0);
            }
        }

        if (inlines.Count > 0 &&
            (inline = inlines[inlines.Count - 1]).ElementType == ElementType.Run &&
            StringHelper.cwaq(inline.Content.ToString(), ' '))
        {
            var run = (Run) inline;
            run.Text = run.Text.TrimEnd();
            if (string.IsNullOrEmpty(run.Text))
            {
                inlines.RemoveAt(inlines.Count - 1);
            }
        }
    }

    /// <summary>
    /// The new run starts with the text only. Each property is copied only where ShouldCopyFormat
    /// allows it. When bdll() is set, font color and underline style and color are never copied.
    /// </summary>
    private Run CopyRun(Run sourceRun)
    {
        var run = new Run(sourceRun.Document, sourceRun.Text);
        var target = run.CharacterFormat;
        var source = sourceRun.CharacterFormat;

        if (!tocSwitches.bdll())
        {
            if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmj()))
            {
                target.FontColor = source.FontColor;
            }

            if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmh()))
            {
                target.UnderlineStyle = source.UnderlineStyle;
            }

            if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmn()))
            {
                target.UnderlineColor = source.UnderlineColor;
            }
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnh()))
        {
            target.AllCaps = source.AllCaps;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnx()))
        {
            target.BackgroundColor = source.BackgroundColor;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnl()))
        {
            target.Bold = source.Bold;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnt()))
        {
            target.Border = source.Border;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmz()))
        {
            target.DoubleStrikethrough = source.DoubleStrikethrough;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmf()?.FontName))
        {
            target.FontName = source.FontName;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpml()))
        {
            target.HighlightColor = source.HighlightColor;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnn()))
        {
            target.Italic = source.Italic;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmp()))
        {
            target.Kerning = source.Kerning;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnv()))
        {
            target.Language = source.Language;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmt()))
        {
            target.Position = source.Position;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnp()))
        {
            target.RightToLeft = source.RightToLeft;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmv()))
        {
            target.Scaling = source.Scaling;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnf()))
        {
            target.SmallCaps = source.SmallCaps;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmr()))
        {
            target.Spacing = source.Spacing;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpmx()))
        {
            target.Strikethrough = source.Strikethrough;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnd()))
        {
            target.Subscript = source.Subscript;
        }

        if (ShouldCopyFormat(sourceRun, characterStyle => characterStyle.bpnb()))
        {
            target.Superscript = source.Superscript;
        }

        if (ShouldCopyFormat(sourceRun, static characterStyle => characterStyle.bpod()))
        {
            target.NumberSpacing = source.NumberSpacing;
        }

        return run;
    }

    /// <summary>
    /// A property is copied when the run sets it directly and the value differs from the nearest
    /// paragraph style that sets it. Failing that, it is copied when a base character style not
    /// linked to an outlined paragraph style sets it. For example, a run set bold in a paragraph
    /// whose style is also bold fails the first test.
    /// </summary>
    private static bool ShouldCopyFormat(Run inlineRun, Func<CharacterFormatView, object> inlineFormatGetter)
    {
        var result = true;

        var characterStyle = inlineRun.clrg();
        var setInlineValue = inlineFormatGetter(characterStyle);
        result = setInlineValue != null;

        // The walk stops at the first paragraph style in the base chain that sets the property, or
        // at one where clun() is true. Strings are compared case-insensitively.
        if (result && inlineRun.Parent.ElementType == ElementType.Paragraph)
        {
            for (var paragraphStyle =
                        ((Paragraph) inlineRun.Parent).ParagraphFormat.Style;
                result && paragraphStyle != null && !paragraphStyle.clun(); paragraphStyle = paragraphStyle.BaseStyle)
            {
                var setParagraphValue =
                    inlineFormatGetter(paragraphStyle.clme());
                if (setParagraphValue != null)
                {
                    result = setInlineValue is string
                        ? !setInlineValue.ToString()
                            .Equals(setParagraphValue.ToString(),
                                StringComparison.OrdinalIgnoreCase)
                        : !setInlineValue.Equals(setParagraphValue);

                    break;
                }
            }
        }

        // The loop body is empty: the iterator sets result from the current base style and then
        // steps to its base. The loop ends once result becomes true, or when the chain ends,
        // reaches a clun() style, or reaches a style linked to an outline level.
        for (var baseCharacterStyle =
                characterStyle.bplz();
            !result && baseCharacterStyle != null && !baseCharacterStyle.clun() &&
            GetLinkedOutlineLevel(baseCharacterStyle, inlineRun.Document.Styles) == 0;
            result = inlineFormatGetter(baseCharacterStyle.ciuf()) != null,
                baseCharacterStyle =
                    baseCharacterStyle.BaseStyle)
        {
        }

        return result;
    }

    /// <summary>
    /// With no range, every level shows a page number. With a range, the levels inside it are the
    /// ones without. For example, with 2..3, level 1 shows a number and level 2 does not.
    /// </summary>
    private static bool ShowsPageNumber(OutlineLevel outlineLevel, OutlineLevelRange outlineLevelRange) =>
        outlineLevelRange == null ||
        outlineLevel < outlineLevelRange.cagi() ||
        outlineLevel > outlineLevelRange.cagk();

    private IEnumerable<Inline> CreatePageNumberInlines(string bookmarkName)
    {
        Inline copiedInline;

        // A non-empty separator text replaces the default tab between the entry text and the page
        // number.
        var suffix = tocSwitches.bdlt();

        if (!string.IsNullOrEmpty(suffix))
        {
            copiedInline = new Run(cpry, suffix);
        }
        else
        {
            copiedInline = new SpecialCharacter(cpry, SpecialCharacterType.Tab);
        }

        yield return copiedInline;

        // The PageRef instruction is the bookmark name plus a fixed suffix. The given run serves
        // as the field's initial result.
        yield return new Field(cpry, FieldType.PageRef, bookmarkName + StringTable.bmyr(1684699127),
            new Run(cpry, StringTable.bmyr(1684650930)));
    }

    /// <summary>
    /// Applies the entry style for the level. The list-indent tab stop is added only when clhs() is
    /// below the indent position and no style tab lies strictly between the indent and the right
    /// tab minus the indent.
    /// </summary>
    private Paragraph CreateEntryParagraph(IEnumerable<Inline> inlines, OutlineLevel outlineLevel,
        bool indentEnabled, int indentTextLength)
    {
        var paragraph = new Paragraph(cpry, inlines);
        var paragraphFormat = paragraph.ParagraphFormat;
        var paragraphStyle = GetEntryStyle(outlineLevel);
        paragraphFormat.Style = paragraphStyle;

        var tabStops = GetTabStops(paragraphStyle);

        var indentPosition = 0d;

        if (indentEnabled)
        {
            indentPosition = GetIndentPosition(paragraph, indentTextLength);

            if (paragraphFormat.clhs() < indentPosition && !tabStops.Any(tabStop =>
                    tabStop.Position > indentPosition &&
                    tabStop.Position < rightTabStop.Position - indentPosition))
            {
                paragraphFormat.Tabs.Add(new TabStop(indentPosition,
                    TabStopAlignment.Left));
            }
        }

        // The right tab is added only when the style chain has no tab stops that are not
        // left-aligned.
        if (tabStops.Count == 0)
        {
            paragraphFormat.Tabs.Add(rightTabStop);
        }

        return paragraph;
    }

    /// <summary>
    /// Looks up the style by prefix plus level, ignoring case. Because of the as cast, a match that
    /// is not a ParagraphStyle yields null.
    /// </summary>
    private ParagraphStyle GetEntryStyle(OutlineLevel outlineLevel)
    {
        var level = (int) outlineLevel;
        var name = StringTable.bmyr(1684699112) + level;

        foreach (var style in cpry.Styles)
        {
            if (style.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return style as ParagraphStyle;
            }
        }

        var paragraphStyle = new ParagraphStyle(name);
        var paragraphFormat = paragraphStyle.ParagraphFormat;
        paragraphFormat.SpaceAfter = 5;
        // New styles get 5 points of space after and clht(11 * (level - 1)). For example, level 3
        // gives 22.
        paragraphFormat.clht(11 * (level - 1));

        paragraphStyle.BaseStyle = (ParagraphStyle) cpry.Styles.GetOrAdd(StyleTemplateType.Normal);
        cpry.Styles.Add(paragraphStyle);

        return paragraphStyle;
    }

    /// <summary>
    /// Merges the style's own tabs with inherited ones, and a tab at a position already present
    /// keeps the nearer style's value. Left-aligned tabs are then removed. The result is cached per
    /// style for the rest of the rebuild.
    /// </summary>
    private List<TabStop> GetTabStops(ParagraphStyle paragraphStyle)
    {
        if (!cpsd.TryGetValue(paragraphStyle, out var tabStops))
        {
            tabStops = new List<TabStop>();

            foreach (var paragraphStyleTabStop in paragraphStyle.ParagraphFormat
                         .Tabs)
            {
                tabStops.Add(paragraphStyleTabStop);
            }

            for (var parentStyle = paragraphStyle.BaseStyle;
                 parentStyle != null;
                 parentStyle = parentStyle.BaseStyle)
            {
                foreach (var parentStyleTabStop in parentStyle.ParagraphFormat.Tabs)
                {
                    if (tabStops.All(tabStop =>
                            tabStop.Position != parentStyleTabStop.Position))
                    {
                        tabStops.Add(parentStyleTabStop);
                    }
                }
            }

            tabStops = new List<TabStop>(tabStops.Where(tabStop =>
                tabStop.Alignment != TabStopAlignment.Left));

            cpsd.Add(paragraphStyle, tabStops);
        }

        return tabStops;
    }

    /// <summary>
    /// The level is 1 + length / 2, using integer division. For example, a length of 3 with a
    /// 20-point style gives level 2, extra indent ceil(6 / 6) = 1 and multiplier 3, which is the
    /// left indentation plus 30. The paragraph's style must be set before this call.
    /// </summary>
    private static double GetIndentPosition(Paragraph paragraph, int indentTextLength)
    {
        var level = 1 + indentTextLength / 2;
        var indentMultiplier = level + GetExtraIndent(level,
            paragraph.ParagraphFormat.Style.CharacterFormat.Size);

        return paragraph.ParagraphFormat.LeftIndentation +
               indentMultiplier * 10;
    }

    /// <summary>
    /// Fonts of 14 points or smaller add nothing. Larger fonts add ceil((size - 14) / divisor),
    /// where the divisor shrinks as the level grows.
    /// </summary>
    private static double GetExtraIndent(int level, double fontSize)
    {
        if (fontSize <= 14)
        {
            return 0;
        }

        double lineMultiplier;

        switch (level)
        {
            case 1: lineMultiplier = 13; break;
            case 2: lineMultiplier = 6; break;
            case 3: lineMultiplier = 4; break;
            case 4: lineMultiplier = 3; break;
            case 5: lineMultiplier = 2; break;
            default: lineMultiplier = 1; break;
        }

        return Math.Ceiling((fontSize - 14) / lineMultiplier);
    }

    /// <summary>
    /// The leader must be read before Clear, because GetTabLeader inspects the entries being
    /// removed.
    /// </summary>
    public static void RebuildEntries(TableOfEntries tableOfEntries)
    {
        var tabPositionLeader = GetTabLeader(tableOfEntries);
        tableOfEntries.Entries.Clear();

        foreach (var paragraph in new TableOfEntriesRebuilder(tableOfEntries, tabPositionLeader).CreateEntries())
        {
            tableOfEntries.Entries.Add(paragraph);
        }
    }

    /// <summary>
    /// Uses the first entry paragraph that has tabs, either its own or its style's, and returns the
    /// leader of its last tab. When no entry has tabs, Dot is returned.
    /// </summary>
    private static TabStopLeader GetTabLeader(TableOfEntries tableOfEntries)
    {
        foreach (Paragraph paragraph in tableOfEntries.GetChildElements(true,
                     ElementType.Paragraph))
        {
            var tabs = paragraph.ParagraphFormat.Tabs;

            if (tabs.Count == 0 && paragraph.ParagraphFormat.Style != null)
            {
                tabs = paragraph.ParagraphFormat.Style.ParagraphFormat.Tabs;
            }

            if (tabs.Count != 0)
            {
                return tabs[tabs.Count - 1].Leader;
            }
        }

        return TabStopLeader.Dot;
    }

    /// <summary>
    /// The first Section, TableOfEntries or HeaderFooter met in GetParentElements order decides the
    /// result. An element with none of these parents is excluded.
    /// </summary>
    private static bool IsInMainContent(Element element)
    {
        foreach (var parentElement in element.GetParentElements())
        {
            switch (parentElement.ElementType)
            {
                case ElementType.Section:
                    return true;
                case ElementType.TableOfEntries:
                case ElementType.HeaderFooter:
                    return false;
            }
        }

        return false;
    }
}
