/*
 * Converts a parsed markup tree whose nodes carry computed styles into document-model content,
 * either as a new single-section document (LoadDocument, then ImportDocument) or as a list of
 * blocks for an existing document (ParseFragment, then ImportBlocks). ProcessRoot walks the root's
 * children, ProcessElement sends each element by tag name to an Add handler, and ProcessChildren
 * recurses, while AddText turns text nodes into runs. All handlers share a stack of BlockFrame
 * objects: a frame holds a block collection, an inline collection or a table, and the frame on top
 * decides where new content goes. Starting a paragraph, list, table, cell or hyperlink pushes a
 * frame, and EndFrame pops one and finishes it. Once the tree is walked, the open frames are ended
 * and tables with a point width get nested tables and drawings resized to fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;
using Table = GemBox.Document.Tables.Table;
using TableCell = GemBox.Document.Tables.TableCell;
using TableRow = GemBox.Document.Tables.TableRow;
using Element = GemBox.Document.Element;

internal sealed partial class HtmlImporter
{
    /// <summary>
    /// Counts how many more paragraphs may be started under the free limit. StartParagraph
    /// decrements it, and AddText and ProcessElement add nothing once it reaches zero while the
    /// limit action is Stop. It is set at the start of each import and becomes int.MaxValue when
    /// the computed budget is negative.
    /// </summary>
    private int remainingElements;

    /// <summary>
    /// Stays null until StartParagraph hits the limit in ContinueAsTrial mode; from then on AddText
    /// uses it to overwrite parts of longer texts.
    /// </summary>
    private Random random;

    /// <summary>
    /// Set by every handler that produces block-level content; ImportBlocks returns it to the
    /// caller through its out parameter.
    /// </summary>
    private bool hasBlockContent;
    /// <summary>
    /// Together with footerAdded, this lets at most one default header and one default footer be
    /// created. ImportBlocks sets both to true up front, so a fragment never creates either.
    /// </summary>
    private bool headerAdded;
    private bool footerAdded;
    /// <summary>
    /// True while an anchor's children are being processed, so a nested anchor only contributes its
    /// content and never opens a second hyperlink or bookmark.
    /// </summary>
    private bool inAnchor;

    private DocumentSource source;

    /// <summary>
    /// The stack that all handlers share. Its bottom frame holds the section's blocks or, for a
    /// fragment, a plain list of blocks, so EndToBlockContainer and FindBlockContainer have a
    /// container to stop at.
    /// </summary>
    private Stack<BlockFrame> frames;

    private ImageContentResolver imageResolver;
    /// <summary>
    /// Created with six bits in ProcessRoot only when a section is passed, so it stays null during
    /// a fragment import. It is handed to every ApplyParagraphFormat call.
    /// </summary>
    private BitArray paragraphFlags;

    /// <summary>
    /// The style that StartParagraph last applied to a paragraph. AddBlock skips block formatting
    /// when its element's style is this same object.
    /// </summary>
    private ComputedStyle lastBlockStyle;

    /// <summary>
    /// This field and the next two come from the FormatSnapshot in ImportBlocks and stay null in
    /// ImportDocument. When they are set, new paragraphs and runs start from copies of them.
    /// </summary>
    private CharacterFormat characterFormat;
    private ParagraphFormat paragraphFormat;
    private CharacterFormat paragraphMarkFormat;
    private PageSetup pageSetup;

    /// <summary>
    /// Maps the value of one computed list property to the ListStyle created for it. Lists sharing
    /// that value reuse and extend one style instead of each getting a new one.
    /// </summary>
    private IDictionary<string, ListStyle> listStyles = new Dictionary<string, ListStyle>();

    /// <summary>
    /// Instances come from the static entry points below, one new instance per import, so every
    /// per-import field starts empty.
    /// </summary>
    private HtmlImporter()
    {
    }

    /// <summary>
    /// Creates the resolver on first use, so an import without images never asks the source for a
    /// resource loader.
    /// </summary>
    private ImageContentResolver GetImageResolver()
    {
        if (this.imageResolver == null)
        {
            this.imageResolver = new ImageContentResolver(this.source.GetResourceLoader());
        }
        return this.imageResolver;
    }

    private void EnsureRandom()
    {
        if (this.random == null)
            this.random = new Random();
    }

    /// <summary>
    /// Strips the characters in ColorNames.WhitespaceChars from the end of the run and reports
    /// whether nothing is left. For example, "ab  " becomes "ab" and returns false, while "   "
    /// becomes "" and returns true, and the caller then removes the run.
    /// </summary>
    private static bool TrimTrailingWhitespace(Run run)
    {
        run.Text = run.Text.TrimEnd(ColorNames.WhitespaceChars);
        return run.Text.Length == 0;
    }

    /// <summary>
    /// Removes trailing whitespace from a paragraph that is being closed. The inline collection
    /// must be non-empty, and EndFrame checks this first. In collapsing mode it walks back from the
    /// end, dropping emptied runs and tabs, and stops at the first run that keeps text. For [Run
    /// "Hi", LineBreak, Run " "], the space run is removed, the line break is removed, and the loop
    /// stops with "Hi" left untouched.
    /// </summary>
    private static void TrimBlockEnd(BlockFrame requestedBlock)
    {
        if (requestedBlock.GetCollapseWhitespace())
        {
            for (var j = requestedBlock.GetInlines().Count - 1; j >= 0; j--)
            {
                switch (requestedBlock.GetInlines()[j].ElementType)
                {
                    // A run that still has text after trimming ends the walk; a run that trimmed
                    // to nothing is removed and the walk goes on to the previous inline.
                    case ElementType.Run:
                        if (TrimTrailingWhitespace((Run) requestedBlock.GetInlines()[j]))
                            requestedBlock.GetInlines().RemoveAt(j);
                        else
                            return;
                        break;
                    case ElementType.SpecialCharacter:
                        switch (((SpecialCharacter) requestedBlock.GetInlines()[j]).CharacterType)
                        {
                            // Tabs count as whitespace here, so they are removed and the walk
                            // continues.
                            case SpecialCharacterType.Tab:
                                requestedBlock.GetInlines().RemoveAt(j);
                                break;
                            // A single trailing line break or carriage return is removed, but it
                            // also ends the walk, so whitespace before it is kept.
                            case SpecialCharacterType.LineBreak:
                                requestedBlock.GetInlines().RemoveAt(j);
                                return;
                            case SpecialCharacterType.CarriageReturn:
                                requestedBlock.GetInlines().RemoveAt(j);
                                return;
                            // Page breaks and any other special characters end the trimming
                            // unchanged.
                            default:
                                return;
                        }
                        break;
                    // Any other inline, such as a hyperlink, field, picture or bookmark marker,
                    // also ends the trimming.
                    default:
                        return;
                }
            }
        }
        else
        {
            // With whitespace preserved, only one final line break or carriage return is dropped
            // and spaces stay as they are.
            var specialCharacter = requestedBlock.GetInlines()[requestedBlock.GetInlines().Count - 1] as SpecialCharacter;
            if (specialCharacter != null)
                if (specialCharacter.CharacterType == SpecialCharacterType.LineBreak
                    || specialCharacter.CharacterType == SpecialCharacterType.CarriageReturn)
                    requestedBlock.GetInlines().RemoveAt(requestedBlock.GetInlines().Count - 1);
        }
    }

    /// <summary>
    /// Enumerating a Stack runs from top to bottom, so this returns the innermost frame that owns a
    /// block collection without ending the frames above it. It returns null only if no frame holds
    /// blocks.
    /// </summary>
    private BlockFrame FindBlockContainer()
    {
        // Find first available block container.
        foreach (var requestedBlock in this.frames)
            if (requestedBlock.GetBlocks() != null)
                return requestedBlock;

        return null;
    }

    /// <summary>
    /// Pops the top frame and finishes it. Trimming runs before the bookmark ends and the page
    /// break are appended, because TrimBlockEnd stops at any inline that is not a run or special
    /// character; added first, those inlines would keep the trailing whitespace from being removed.
    /// </summary>
    private void EndFrame()
    {
        var requestedBlock = this.frames.Pop();

        if (requestedBlock.GetInlines() != null && requestedBlock.GetInlines().Count > 0)
            TrimBlockEnd(requestedBlock);

        if (requestedBlock.GetBookmarkIds() != null)
        {
            // Closes every bookmark that AddAnchor opened in this paragraph but had not closed
            // yet.
            foreach (var id in requestedBlock.GetBookmarkIds())
                requestedBlock.GetInlines().Add(new BookmarkEnd(this.document, id));
        }
        // Set by StartParagraph from the element's page-break properties; the break goes at the
        // very end of the paragraph.
        if (requestedBlock.GetPageBreakAfter())
            requestedBlock.GetInlines().Add(new SpecialCharacter(this.document, SpecialCharacterType.PageBreak));
        // The callbacks registered on this frame run last, after its content is final.
        foreach (var action in requestedBlock.GetEndActions())
        {
            action();
        }
    }

    // Ends frames until the stack holds the given number of them.
    private void EndFrames(int maxCount)
    {
        // For example, with five frames on the stack, EndFrames(3) ends the top two.
        // ImportDocument uses 0 to end everything.
        while (this.frames.Count > maxCount)
            this.EndFrame();
    }

    // Keep ending frames until reaching one that holds blocks.
    private BlockFrame EndToBlockContainer()
    {
        BlockFrame requestedBlock;
        // Pops open paragraph, hyperlink and table frames, and finishes each, until the top frame
        // owns blocks. Table frames hold no block collection, so they are closed here too. If no
        // frame holds blocks, Peek throws on the empty stack.
        while ((requestedBlock = this.frames.Peek()).GetBlocks() == null)
        {
            this.EndFrame();
        }

        return requestedBlock;
    }

    /// <summary>
    /// Creates a paragraph in the innermost block container and pushes a frame for its inlines. A
    /// null applyStyle means the style is taken from the nearest block-level ancestor; true uses e
    /// itself; false leaves the paragraph unstyled. applyIndent enables picture bullets and the
    /// margin that a nested list inherits.
    /// </summary>
    private BlockFrame StartParagraph(ComputedStyle e, bool applyIndent, bool? applyStyle)
    {
        // The post-decrement compares the old value, so with 1 remaining this call still goes
        // through and leaves 0, and the next call reaches the limit.
        if (this.remainingElements-- <= 0)
            switch (ComponentInfo.GetFreeLimitReachedAction(this.document))
            {
                // The frame pushed here belongs to a paragraph that is never added to any
                // container, so everything written into it is dropped.
                case FreeLimitReachedAction.Stop:
                    var stopped = new BlockFrame();
                    stopped.SetInlines(new Paragraph(this.document).Inlines);
                    this.frames.Push(stopped);
                    return stopped;

                // Decrements once more and creates the random generator, which makes AddText start
                // overwriting text from now on.
                case FreeLimitReachedAction.ContinueAsTrial:
                    this.remainingElements--;
                    this.EnsureRandom();
                    break;

                default:
                    throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
            }

        // Walks up the style chain until the node name is a block element or matches one specific
        // name. Paragraph-level formatting then comes from that ancestor rather than from an
        // inline element inside it.
        if (!applyStyle.HasValue)
        {
            // Find HTML node for which block level styles should be applied.
            var block = e;
            while (block != null && !ColorNames.IsBlockElement(block.GetNode().GetName()) &&
                   block.GetNode().GetName() != ResourceStrings.GetString(-1865341011))
                block = block.GetParentStyle();

            if (block != null)
                e = block;

            applyStyle = true;
        }

        // The fragment's paragraph formats are cloned, so each paragraph owns its own copy and
        // formatting one does not change the others.
        var p = new Paragraph(this.document);
        if (this.paragraphFormat != null)
            p.ParagraphFormat = this.paragraphFormat.Clone();
        if (this.paragraphMarkFormat != null)
            p.CharacterFormatForParagraphMark = this.paragraphMarkFormat.Clone();

        // Closes any open paragraph, hyperlink or table frame first, so the new paragraph becomes
        // a sibling in the innermost block container and never ends up nested in the previous one.
        var container = this.EndToBlockContainer();
        container.GetBlocks().Add(p);

        if (applyStyle.GetValueOrDefault())
        {
            // True only in a full-document import (no fragment paragraph format) and when the
            // element is not of the one name that AddHeader and AddFooter require of their parent.
            var hideOwnFirstSpace = this.paragraphFormat == null &&
                                    e.GetNode().GetName() != ResourceStrings.GetString(-1865404068);

            HtmlStyleHelpers.ApplyParagraphFormat(p, e, this.paragraphFlags, hideOwnFirstSpace, container);
            if (applyIndent)
                HtmlStyleHelpers.ApplyParagraphPictures(p, e, container, this.CreatePicture, hideOwnFirstSpace);
        }

        // Recorded only when a style was actually applied, so AddBlock does not format the same
        // paragraphs a second time.
        if (applyStyle.GetValueOrDefault())
            this.lastBlockStyle = e;

        // True when either of two page-break properties holds a specific value, except for the
        // element that ProcessElement routes to AddBreak, which makes its own break. EndFrame then
        // appends a page break to this paragraph.
        var pageBreakAfter = e != null && e.GetNode().GetName() != ResourceStrings.GetString(-1865398413) &&
                             ((e.HasProperty(ResourceStrings.GetString(-1865341036)) &&
                               e[ResourceStrings.GetString(-1865341036)] == ResourceStrings.GetString(-1865341043)) ||
                              (e.HasProperty(ResourceStrings.GetString(-1865340944)) &&
                               e[ResourceStrings.GetString(-1865340944)] == ResourceStrings.GetString(-1865398442)));

        // Adds the indents of every frame on the stack. For example, enclosing frames with indents
        // 10 and 15 raise the paragraph's left indentation by 25.
        foreach (var frame in this.frames)
            p.ParagraphFormat.LeftIndentation += frame.GetIndent();

        // Used only for list items (applyIndent); a margin that cannot be parsed gives 0.
        // StartList adds this value to a nested list's indent.
        double leftIndent =
            applyIndent && e.HasProperty(ResourceStrings.GetString(-1865410578)) &&
            HtmlStyleHelpers.TryParseLength(e[ResourceStrings.GetString(-1865410578)], e, out var margin, false, double.NaN)
                ? margin
                : 0;

        // The frame shares the paragraph's inline collection and carries the container's list
        // format, which EndList uses to pop item paragraphs together with their list.
        var result = new BlockFrame();
        result.SetInlines(p.Inlines);
        result.SetListFormat(container.GetListFormat());
        result.SetPageBreakAfter(pageBreakAfter);
        result.SetIndent(leftIndent);
        this.frames.Push(result);

        return result;
    }

    private BlockFrame GetOrStartParagraph(ComputedStyle e, bool applyIndent, bool? applyStyle)
    {
        // Only the top frame is checked: an open paragraph or hyperlink is reused, and anything
        // else starts a new paragraph.
        var requestedBlock = this.frames.Peek();
        if (requestedBlock.GetInlines() != null)
            return requestedBlock;

        return this.StartParagraph(e, applyIndent, applyStyle);
    }

    /// <summary>
    /// Pushes a list frame that shares the container's block collection, so list items land beside
    /// the surrounding blocks, and carries a ListFormat for the new level.
    /// </summary>
    private BlockFrame StartList(ComputedStyle e, ListFormat parentListFormat)
    {
        // The indents of open inline frames above the container are summed before
        // EndToBlockContainer ends them. This way a list nested in a list item keeps that item's
        // margin.
        double paddingOfPreviousIndentedElement = this.frames.TakeWhile(i => i.GetBlocks() == null)
            .Sum(i => i.GetIndent());

        var container = this.EndToBlockContainer();

        var listStyleKey = e[ResourceStrings.GetString(-1865340946)];
        // The level is one deeper than the container's list, or 0 for a top-level list. A
        // container at level 8 would give 9, which the next line caps back to 8.
        var newListLevelNumber = container.GetListFormat() != null ? container.GetListFormat().ListLevelNumber + 1 : 0;
        // Too deep indentations are weird, keep them limited
        newListLevelNumber = Math.Min(newListLevelNumber, 8);

        // A key that was seen before gives its registered style; otherwise the parent list's
        // style, if any, is tried.
        ListStyle newListStyle =
            !this.listStyles.ContainsKey(listStyleKey)
                ? parentListFormat?.Style
                : this.listStyles[listStyleKey];

        // Builds a new style when none was found or the found one does not fit this element at
        // this level; a fitting style is extended for the level instead.
        if (newListStyle == null || !HtmlStyleHelpers.IsCompatibleListStyle(e, newListLevelNumber, newListStyle))
        {
            // Create new ListStyle
            newListStyle = HtmlStyleHelpers.CreateListStyle(e, this.CreatePicture, newListLevelNumber);
        }
        else
        {
            HtmlStyleHelpers.MergeListStyle(e, newListStyle, this.CreatePicture, newListLevelNumber);
        }

        // Registered under its key so later lists with the same value reuse it; an empty key is
        // never stored.
        if (!string.IsNullOrEmpty(listStyleKey))
        {
            this.listStyles[listStyleKey] = newListStyle;
        }

        var frame = new BlockFrame();
        frame.SetBlocks(container.GetBlocks());
        frame.SetListFormat(new ListFormat { Style = newListStyle, ListLevelNumber = newListLevelNumber });
        frame.SetIndent(paddingOfPreviousIndentedElement);

        // When the start attribute exists, its numeric value is cast to int, which drops any
        // fraction.
        if (e.GetNode().HasAttribute(ResourceStrings.GetString(-1865156056)))
            frame.SetStartAt((int)e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865156056), 1d));

        this.frames.Push(frame);
        return frame;
    }

    /// <summary>
    /// Turns a url(...) value into an inline picture, or returns null. For url('a.png') (12
    /// characters), Substring(4, 7) removes the first four characters and the closing parenthesis
    /// to give 'a.png', and Trim then removes the quotes. StartParagraph, StartList and the helpers
    /// receive it as a delegate.
    /// </summary>
    private Picture CreatePicture(string value)
    {
        string url;
        int position = 0;
        if (!string.IsNullOrEmpty(value) && ArgParser.TryReadUrl(value, ref position, out url))
        {
            try
            {
                // Any failure while resolving or decoding the image is swallowed, and the method
                // returns null.
                url = url.Substring(4, url.Length - 5).Trim('\'', '"');

                var content = this.GetImageResolver().Resolve(url);
                if (content != null)
                {
                    var brush = new PictureBrush(new PictureContent(content));
                    return new Picture(this.document, brush, ContentTypeMapper.GetPictureSize(brush.PictureContent.Content));
                }
            }
            catch
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing when the top frame has no list format. Otherwise it ends frames while the frame
    /// on top still has the same list level. For a stack of section, list at level 0, list at level
    /// 1 and an item paragraph at level 1, it ends the paragraph and the level-1 list, then stops
    /// at the level-0 list.
    /// </summary>
    private void EndList()
    {
        var requestedBlock = this.frames.Peek();
        var listFormat = requestedBlock.GetListFormat();
        if (listFormat == null)
            return;
        var lastListLevelNumber = listFormat.ListLevelNumber;
        do
        {
            this.EndFrame();
            requestedBlock = this.frames.Peek();
        } while (requestedBlock.GetListFormat() != null && requestedBlock.GetListFormat().ListLevelNumber == lastListLevelNumber);
    }

    // Insert new table block-level.
    private BlockFrame StartTable(ComputedStyle e)
    {
        // Tables always go straight into a block container, so an open paragraph is closed first.
        var requestedBlock = this.EndToBlockContainer();

        // Checks whether the last block is already a table; in that case a hidden empty paragraph
        // is inserted first, so two tables never sit directly next to each other in the block
        // collection.
        if (requestedBlock.GetBlocks().Count > 0 && requestedBlock.GetBlocks()[requestedBlock.GetBlocks().Count - 1].ElementType == ElementType.Table)
        { // Separate consecutive tables with a hidden paragraph.
            requestedBlock.GetBlocks().Add(new Paragraph(this.document)
            {
                ParagraphFormat = { SpaceBefore = 0, SpaceAfter = 0 },
                CharacterFormatForParagraphMark = { Hidden = true }
            });
        }

        // The table is added before it is formatted, and ApplyTableFormat receives the table that
        // owns the container, which is non-null when the table is nested in a cell.
        var table = new Table(this.document, false);
        requestedBlock.GetBlocks().Add(table);

        HtmlStyleHelpers.ApplyTableFormat(table.TableFormat, e, requestedBlock.GetTable(), this.pageSetup);

        // Optional attributes become the table's title and description metadata.
        if (e.GetNode().HasAttribute(ResourceStrings.GetString(-1865214050)))
            table.Metadata.Title = e.GetNode().GetAttribute(ResourceStrings.GetString(-1865214050));
        if (e.GetNode().HasAttribute(ResourceStrings.GetString(-1865340980)))
            table.Metadata.Description = e.GetNode().GetAttribute(ResourceStrings.GetString(-1865340980));

        // The frame carries only the table, with no blocks, so EndToBlockContainer closes it; list
        // format and start value pass through to cells.
        var frame = new BlockFrame();
        frame.SetTable(table);
        frame.SetListFormat(requestedBlock.GetListFormat());
        frame.SetStartAt(requestedBlock.GetStartAt());
        this.frames.Push(frame);
        return frame;
    }

    // Insert new table cell element.
    private BlockFrame StartTableCell(ComputedStyle e)
    {
        // Needs a table frame on top that already has a row; otherwise it returns null, and
        // AddTableCell just processes the children in the current context.
        if (!this.TryGetTableRow(out var requestedBlock) ||
            requestedBlock.GetTable().Rows.Count == 0)
            return null;

        var cell = new TableCell(this.document);
        // The cell is appended to the table's last row.
        requestedBlock.GetTable().Rows[requestedBlock.GetTable().Rows.Count - 1].Cells.Add(cell);

        HtmlStyleHelpers.ApplyCellFormat(requestedBlock.GetTable(), cell.CellFormat, e);

        // A column span of zero or less becomes 1.
        var columnSpan = (int) e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865341378), 1d);
        cell.ColumnSpan = columnSpan <= 0 ? 1 : columnSpan;
        // A negative row span becomes 1, and 0 becomes int.MaxValue, which AddTable later replaces
        // with the number of rows from this one to the end.
        var rowSpan = (int) e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865341408), 1d);
        cell.RowSpan = rowSpan < 0 ? 1 : rowSpan == 0 ? int.MaxValue : rowSpan;
        var width = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865258715), (string)null);
        TableWidth preferredWidth;
        if (width != null && HtmlStyleHelpers.TryParseTableWidth(width, e, out preferredWidth))
            cell.CellFormat.PreferredWidth = preferredWidth;

        // The cell frame owns the cell's blocks and also keeps the table, so nested content can
        // find its parent table.
        var frame = new BlockFrame();
        frame.SetBlocks(cell.Blocks);
        frame.SetTable(requestedBlock.GetTable());
        frame.SetListFormat(requestedBlock.GetListFormat());
        frame.SetStartAt(requestedBlock.GetStartAt());
        this.frames.Push(frame);
        return frame;
    }

    /// <summary>
    /// True when the top frame carries a table, which holds for table frames and for cell frames.
    /// </summary>
    private bool TryGetTableRow(out BlockFrame requestedBlock)
    {
        requestedBlock = this.frames.Peek();
        return requestedBlock.GetTable() != null;
    }

    /// <summary>
    /// Adds a hyperlink to the current paragraph, or to a new one, and pushes a frame for its
    /// display inlines.
    /// </summary>
    private BlockFrame StartHyperlink(string url, string screenTip, bool isExplicitBookmarkLink, ComputedStyle e)
    {
        var hlink = new Hyperlink(this.document, url, Array.Empty<Inline>())
        {
            ScreenTip = screenTip,
            IsBookmarkLink = isExplicitBookmarkLink
        };

        // A target frame attribute is copied only when the helper accepts it.
        var targetFrame = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865155978), (string)null);
        if (HtmlStyleHelpers.IsValidTargetFrame(targetFrame))
            hlink.TargetFrame = targetFrame;

        var requestedBlock = this.GetOrStartParagraph(e, false, null);
        requestedBlock.GetInlines().Add(hlink);
        if (requestedBlock.GetText() == null)
            requestedBlock.SetText(new StringBuilder());

        // The link frame shares the paragraph's text buffer, so AddText appends link text to the
        // same buffer as the text around it.
        var frame = new BlockFrame();
        frame.SetInlines(hlink.DisplayInlines);
        frame.SetText(requestedBlock.GetText());
        this.frames.Push(frame);
        return frame;
    }

    /// <summary>
    /// Appends text to the current paragraph as runs formatted from style e. If no paragraph is
    /// open, whitespace that collapses is dropped; other text starts a styled paragraph.
    /// </summary>
    private void AddText(string text, ComputedStyle e)
    {
        if (this.remainingElements <= 0 && ComponentInfo.GetFreeLimitReachedAction(this.document) == FreeLimitReachedAction.Stop)
            return;

        // isWhiteSpace is true, meaning whitespace collapses, unless the white-space property has
        // one of two values; a null style also counts as collapsing.
        var whiteSpace = e?[ResourceStrings.GetString(-1865341422)];
        var isWhiteSpace = whiteSpace != ResourceStrings.GetString(-1865341440) &&
                           whiteSpace != ResourceStrings.GetString(-1865341322);

        var currentRequestedBlock = this.frames.Peek();
        if (currentRequestedBlock.GetInlines() == null)
        {
            // Because we don't want to create paragraphs with whitespaces
            // between block elements. We only want to add whitespaces in preformatted content
            // and to add space between words in inline content.
            if (ColorNames.IsWhitespace(text) && isWhiteSpace)
                return;

            currentRequestedBlock = this.StartParagraph(e, false, true);
        }

        // In trial mode, one call in three on average, for text of at least five characters,
        // overwrites five characters at a random start. For a 5-character text, Next(0, 0) returns
        // 0, so the whole text is replaced.
        if (this.random != null && text.Length >= 5 && this.random.Next(0, 3) == 0)
        {
            var sb = new StringBuilder(text);
            var i = this.random.Next(0, text.Length - 5);
            for (var j = 0; j < 5; j++)
                sb[j + i] = ResourceStrings.GetString(-1865337013)[j];
            text = sb.ToString();
        }

        // The buffer holds the paragraph's normalized text so far, and its length before appending
        // marks where the new text begins.
        if (currentRequestedBlock.GetText() == null)
            currentRequestedBlock.SetText(new StringBuilder());
        var lStrCount = currentRequestedBlock.GetText().Length;
        XmlTextHelper.AppendNormalizedText(text, currentRequestedBlock.GetText(), whiteSpace);

        // Set on every call, so the last text added decides whether EndFrame trims in collapsing
        // or preserving mode.
        currentRequestedBlock.SetCollapseWhitespace(isWhiteSpace);
        // Only characters that normalization actually added become inlines. For example, with
        // "Hello" (5 characters) in the buffer, appending " world" gives 11, and ToString(5, 6)
        // yields " world"; whitespace that collapses entirely adds nothing and creates no inline.
        if (currentRequestedBlock.GetText().Length > lStrCount)
        {
            foreach (var inline in Run.CreateInlines(this.document,
                currentRequestedBlock.GetText().ToString(lStrCount, currentRequestedBlock.GetText().Length - lStrCount), this.characterFormat, null))
            {
                currentRequestedBlock.GetInlines().Add(inline);
                // Run.CreateInlines may also produce special characters such as tabs or breaks;
                // only runs get character formatting and text transforms.
                if (inline.ElementType == ElementType.Run)
                {
                    var run = (Run) inline;
                    HtmlStyleHelpers.ApplyCharacterFormat(run.CharacterFormat, e, true, this.characterFormat == null);
                    if (!string.IsNullOrEmpty(run.Text))
                        HtmlStyleHelpers.ApplyTextTransform(run, e?[ResourceStrings.GetString(-1865295291)]);
                }
            }
        }
    }

    /// <summary>
    /// Adds a picture resolved from the source attribute. If resolving fails or gives no content,
    /// the text of a second attribute is added as ordinary text instead.
    /// </summary>
    private void AddImage(ComputedStyle e)
    {
        var imageSource = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865415803), (string)null);
        if (string.IsNullOrEmpty(imageSource)) return;
        Content content;
        try
        {
            content = this.GetImageResolver().Resolve(imageSource);
            if (content != null)
            {
                var requestedBlock = this.GetOrStartParagraph(e, false, null);
                requestedBlock.GetInlines().Add(HtmlStyleHelpers.CreatePictureElement(content, this.document, e,
                    requestedBlock.GetInlines().GetParentElement(), this.pageSetup));
            }
        }
        catch
        {
            content = null;
        }

        if (content == null)
        {
            if (!string.IsNullOrEmpty(imageSource = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865409394), (string)null)))
                this.AddText(imageSource, e);
        }
    }

    /// <summary>
    /// Serializes the SVG element back to text in a memory stream and loads that as an SVG picture;
    /// a failed load, or a size that is not positive in both dimensions, adds nothing.
    /// </summary>
    private void AddSvg(ComputedStyle e)
    {
        var stream = new MemoryStream();
        var writer = new StreamWriter(stream);
        writer.Write(e.GetNode().ToString());
        writer.Flush();
        stream.Position = 0;

        Tuple<Content, Size> picture;
        try
        {
            picture = PictureLoader.CreateContentWithSize(stream, null, false, null, true, true, PictureFormat.Svg);
        }
        catch
        {
            picture = null;
        }

        if (picture == null || picture.Item2.Width <= 0 || picture.Item2.Height <= 0)
            return;

        var requestedBlock = this.GetOrStartParagraph(e, false, null);
        requestedBlock.GetInlines().Add(HtmlStyleHelpers.CreatePictureElement(picture.Item1, this.document, e,
            requestedBlock.GetInlines().GetParentElement(), this.pageSetup));
    }

    /// <summary>
    /// The parent list format is read before StartList, so nesting is known. The block count is
    /// recorded too, so ApplyBlockFormat formats only the blocks this list added.
    /// </summary>
    private void AddList(ComputedStyle e)
    {
        var noParagraphFormat = this.paragraphFormat == null;
        var list = this.frames.Peek().GetListFormat();

        var requestedBlock = this.StartList(e, list);
        var childCount = requestedBlock.GetBlocks().Count;

        this.ProcessChildren(e);

        HtmlStyleHelpers.ApplyBlockFormat(requestedBlock.GetBlocks(), childCount, e, requestedBlock, noParagraphFormat, true, true,
            list != null);
        this.EndList();
    }

    /// <summary>
    /// A list item that is not inside a list starts its own list and ends it afterwards. A numeric
    /// value attribute replaces the start value on the top frame, and the item paragraph is started
    /// with indent and picture bullets enabled.
    /// </summary>
    private void AddListItem(ComputedStyle e)
    {
        var reqBlock = this.frames.Peek();
        var isNewList = reqBlock.GetListFormat() == null;

        if (isNewList)
            reqBlock = this.StartList(e, null);
        var overrideValue = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865273197), double.NaN);
        if (!double.IsNaN(overrideValue))
            reqBlock.SetStartAt((int) overrideValue);
        this.StartParagraph(e, true, true);
        this.ProcessChildren(e);
        if (isNewList)
            this.EndList();
    }

    /// <summary>
    /// Bookmark names come from the node's primary text or from an attribute. The BookmarkStart
    /// goes into the current paragraph, and its id is recorded on that frame so that EndFrame, or
    /// this method, closes it.
    /// </summary>
    private void AddAnchor(ComputedStyle e)
    { // Create hyperlink or bookmark
        if (this.inAnchor)
        {
            this.ProcessChildren(e);
            return;
        }

        this.inAnchor = true;

        BlockFrame bookmarkBlock = null;
        var name = e.GetNode().GetTextPrimary();
        if (!string.IsNullOrEmpty(name) ||
            !string.IsNullOrEmpty(name = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865257806), (string)null)))
        {
            bookmarkBlock = this.GetOrStartParagraph(e, false, null);
            bookmarkBlock.GetInlines().Add(new BookmarkStart(this.document, name));
            if (bookmarkBlock.GetBookmarkIds() == null)
                bookmarkBlock.SetBookmarkIds(new List<string>());
            bookmarkBlock.GetBookmarkIds().Add(name);
        }

        var isExplicitBookmarkLink = false;
        var href = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865291000), (string)null);
        if (!string.IsNullOrEmpty(href))
        {
            // A leading '#' marks a link to a bookmark in the document, and the '#' is removed.
            if (href[0] == '#')
            {
                href = href.Substring(1);
                isExplicitBookmarkLink = true;
            }
            else
            { // Because of relative paths.
                try
                {
                    // Tries the href as an absolute URI, then relative to the root's base URI; on
                    // failure or an exception, the href stays as written.
                    var baseUri = e.GetNode().FindRootElement().GetResourceLoader().GetBaseUri();
                    if (Uri.TryCreate(href, UriKind.Absolute, out var url2) ||
                        (baseUri != null && Uri.TryCreate(baseUri, href, out url2)))
                        href = url2.ToString();
                }
                catch
                {
                }
            }
        }
        if (!string.IsNullOrEmpty(href))
        {
            var screenTip = e.GetNode().GetAttributeOr(ResourceStrings.GetString(-1865214050), (string)null);
            this.StartHyperlink(href, screenTip, isExplicitBookmarkLink, e);

            // One less than the depth with the hyperlink frame pushed. EndFrames(count) therefore
            // closes the link and anything its children opened, but keeps the paragraph open for
            // text that follows the anchor.
            var count = this.frames.Count - 1;

            this.ProcessChildren(e);

            this.EndFrames(count);
        }
        else
        {
            // Without a link, bookmarks are closed right after the children and the list is
            // cleared, so EndFrame does not add a second BookmarkEnd for them.
            this.ProcessChildren(e);
            if (bookmarkBlock?.GetBookmarkIds() != null)
            {
                bookmarkBlock.GetBookmarkIds().ForEach(id => bookmarkBlock.GetInlines().Add(new BookmarkEnd(this.document, id)));
                bookmarkBlock.GetBookmarkIds().Clear();
            }
        }
        this.inAnchor = false;
    }

    /// <summary>
    /// Adds a page break when any of several break properties has one of two values, and a line
    /// break otherwise. A matching entry is also appended to the text buffer, so the buffer stays
    /// in step with the inlines.
    /// </summary>
    private void AddBreak(ComputedStyle e)
    { // Line or page break
        SpecialCharacterType type;
        if (e[ResourceStrings.GetString(-1865341337)] == ResourceStrings.GetString(-1865341043) ||
            e[ResourceStrings.GetString(-1865341345)] == ResourceStrings.GetString(-1865398442) ||
            e[ResourceStrings.GetString(-1865341345)] == ResourceStrings.GetString(-1865341043) ||
            e[ResourceStrings.GetString(-1865341036)] == ResourceStrings.GetString(-1865341043) ||
            e[ResourceStrings.GetString(-1865340944)] == ResourceStrings.GetString(-1865398442) ||
            e[ResourceStrings.GetString(-1865340944)] == ResourceStrings.GetString(-1865341043))
            type = SpecialCharacterType.PageBreak;
        else
            type = SpecialCharacterType.LineBreak;

        var isNewBlock = false;

        var cRequestedBlock = this.frames.Peek();
        if (cRequestedBlock.GetInlines() == null)
        { // Paragraph is created if text wasn't processed first.
            isNewBlock = true;
            cRequestedBlock = this.StartParagraph(e, false, null);
        }

        cRequestedBlock.GetInlines().Add(new SpecialCharacter(this.document, type));

        if (cRequestedBlock.GetText() != null)
            cRequestedBlock.GetText().Append(ResourceStrings.GetString(-1865297230));

        // A page break that opens a new paragraph already breaks the page, so PageBreakBefore
        // inherited from the style is switched off.
        if (type == SpecialCharacterType.PageBreak && isNewBlock)
        { // Delete PageBreakBefore because not needed.
            var pf = ((Paragraph) cRequestedBlock.GetInlines().GetParentElement()).ParagraphFormat;
            if (pf.PageBreakBefore)
                pf.PageBreakBefore = false;
        }
    }

    /// <summary>
    /// A horizontal rule is a rectangle 0 wide and 1.5 high, with a gray fill and no outline, which
    /// the helper then adjusts from the style.
    /// </summary>
    private void AddHorizontalRule(ComputedStyle e)
    {
        var requestedInline = new Shape(this.document, ShapeType.Rectangle,
            new InlineLayout(new Size(0, 1.5)));
        requestedInline.SetHorizontalRule(true);
        requestedInline.SetFill(new SolidColorBrush { Color = new Color(160, 160, 160) });
        requestedInline.SetOutline(new Pen { Fill = null });
        HtmlStyleHelpers.ApplyHorizontalRuleFormat(requestedInline, e);

        // The rule needs an unstyled paragraph of its own: a paragraph that already holds inlines
        // is followed by a new one, and EndFrame closes the rule's paragraph right away, so later
        // content starts afresh.
        var requestedBlock = this.GetOrStartParagraph(e, false, false);
        if (requestedBlock.GetInlines().Count > 0)
        {
            this.hasBlockContent = true;
            requestedBlock = this.StartParagraph(e, false, false);
        }
        requestedBlock.GetInlines().Add(requestedInline);
        this.EndFrame();
    }

    /// <summary>
    /// Caption children are added as blocks before the table. After the rows are built, each row
    /// span of int.MaxValue becomes the row count minus the cell's row index; a cell at row 2 of a
    /// 5-row table gets 3.
    /// </summary>
    private void AddTable(ComputedStyle e)
    {
        foreach (var caption in e.GetNode().GetChildren().GetElementsByName(ResourceStrings.GetString(-1865341364)))
            this.AddBlock(caption.GetBinder());
        this.StartTable(e);
        this.ProcessChildren(e);
        if (this.TryGetTableRow(out var requestedBlock))
            foreach (var tableCell in requestedBlock.GetTable().Rows
                .SelectMany(g => g.Cells).Where(candidate => candidate.RowSpan == int.MaxValue))
                tableCell.RowSpan = requestedBlock.GetTable().GetRowCount() - tableCell.GetRowIndex();
    }

    /// <summary>
    /// Rows whose parent has the header-group name are inserted after earlier header rows and
    /// repeat on each page. Rows whose parent has the footer-group name are appended and counted.
    /// Other rows go before the footer rows; with 6 rows of which 2 are footers, a body row goes in
    /// at index 4.
    /// </summary>
    private void AddTableRow(ComputedStyle e)
    {
        TableRow row = null;
        if (this.TryGetTableRow(out var parentTable))
        {
            row = new TableRow(this.document);
            string parentElementName = ((ConfigNode)e.GetNode().GetParent()).GetName();
            if (parentElementName == ResourceStrings.GetString(-1865341250))
            {
                parentTable.GetTable().Rows.Insert(parentTable.GetHeaderRowCount(), row);
                parentTable.SetHeaderRowCount(parentTable.GetHeaderRowCount() + 1);
                row.RowFormat.RepeatOnEachPage = true;
            }
            else if (parentElementName == ResourceStrings.GetString(-1865341278))
            {
                parentTable.GetTable().Rows.Add(row);
                parentTable.SetFooterRowCount(parentTable.GetFooterRowCount() + 1);
            }
            else
            {
                parentTable.GetTable().Rows.Insert(parentTable.GetTable().Rows.Count - parentTable.GetFooterRowCount(), row);
            }
            // Row format is applied before the children and row style after them, so the style
            // sees the finished cells.
            HtmlStyleHelpers.ApplyRowFormat(row.RowFormat, e);
        }
        this.ProcessChildren(e);
        if (row != null)
            HtmlStyleHelpers.ApplyRowStyle(row, e);
    }

    /// <summary>
    /// The depth is recorded before the cell frame is pushed. EndFrames(s) then closes the cell and
    /// any paragraph left open inside it.
    /// </summary>
    private void AddTableCell(ComputedStyle e)
    {
        var s = this.frames.Count;
        var cell = this.StartTableCell(e);
        this.ProcessChildren(e);

        if (cell != null)
        { // Ensure the cell holds a paragraph.
            // A cell with no blocks gets one styled empty paragraph.
            if (!cell.GetBlocks().Any())
                this.StartParagraph(e, false, true);

            this.EndFrames(s);
        }
    }

    /// <summary>
    /// An empty element creates an empty paragraph only when it has one of four break properties,
    /// so that its page break still takes effect. A blank element has its children cleared and also
    /// becomes one empty paragraph.
    /// </summary>
    private void AddParagraph(ComputedStyle e)
    {
        HtmlStyleHelpers.NormalizeElement(ResourceStrings.GetString(-1865339493), ResourceStrings.GetString(-1865341290), e);
        if (HtmlStyleHelpers.IsEmptyElement(e.GetNode()))
        {
            if (e.HasProperty(ResourceStrings.GetString(-1865341345)) ||
                e.HasProperty(ResourceStrings.GetString(-1865340944)) ||
                e.HasProperty(ResourceStrings.GetString(-1865341337)) ||
                e.HasProperty(ResourceStrings.GetString(-1865341036)))
            {
                this.StartParagraph(e, false, null);
                this.EndToBlockContainer();
                return;
            }
        }
        else
        {
            if (HtmlStyleHelpers.IsBlankParagraph(e.GetNode()))
            {
                e.GetNode().GetChildren().Clear();
                this.StartParagraph(e, false, null);
                this.EndToBlockContainer();
                this.hasBlockContent = true;
                return;
            }

            var requestedBlock = this.frames.Peek();
            // If a paragraph is open, this element's paragraph format is applied to it first.
            // AddBlock keeps an empty open paragraph, so the children's text then lands in a
            // paragraph that already has this format.
            if (requestedBlock?.GetInlines() != null)
            {
                var firstParagraph = requestedBlock.GetInlines().GetParentElement() as Paragraph;
                if (firstParagraph != null)
                    HtmlStyleHelpers.ApplyParagraphFormat(firstParagraph, e, this.paragraphFlags, false,
                        requestedBlock);
            }
            this.AddBlock(e);
        }
    }

    /// <summary>
    /// Creates a drop-down form field in the current paragraph and fills its items from the child
    /// elements. The loop stops once 25 items exist, checked before each direct child.
    /// </summary>
    private void AddSelect(ComputedStyle e)
    {
        var dropDown = new Field(this.document, FieldType.FormDropDown);

        var requestedBlock = this.GetOrStartParagraph(e, false, null);
        requestedBlock.GetInlines().Add(dropDown);

        var dropDownData = (FormDropDownData)dropDown.FormData;
        foreach (var option in e.GetNode().GetChildren().GetElements())
        {
            if (dropDownData.Items.Count >= 25)
                break;
            AddOptions(option, dropDownData);
        }

        HtmlStyleHelpers.ApplyFormFieldFormat(dropDown, e);
        if (requestedBlock.GetText() == null)
            requestedBlock.SetText(new StringBuilder());
        requestedBlock.GetText().Append(dropDown.Content.ToString());
    }

    /// <summary>
    /// An option element adds one item and an option-group element recurses into its children;
    /// elements with any other name are ignored.
    /// </summary>
    private static void AddOptions(ConfigNode e, FormDropDownData dropDownData)
    {
        var name = e.GetName();
        if (name == ResourceStrings.GetString(-1865342856))
        {
            AddOption(e.GetBinder(), dropDownData);
            return;
        }

        if (name != ResourceStrings.GetString(-1865341307))
            return;

        foreach (var child in e.GetChildren().GetElements())
            AddOptions(child, dropDownData);
    }

    /// <summary>
    /// The first option that carries the selected attribute sets the selected index; later ones do
    /// not change it.
    /// </summary>
    private static void AddOption(ComputedStyle e, FormDropDownData dropDownData)
    {
        // No input handling - just add text.
        dropDownData.Items.Add(e.GetNode().SerializeNode() ?? string.Empty);

        if (!dropDownData.SelectedItemIndex.HasValue && e.GetNode().HasAttribute(ResourceStrings.GetString(-1865342869)))
            dropDownData.SelectedItemIndex = dropDownData.Items.Count - 1;
    }

    /// <summary>
    /// Adds nothing when the helper cannot build a form field for this input. Otherwise the field's
    /// content text is appended to the paragraph's text buffer, as for other form fields.
    /// </summary>
    private void AddInput(ComputedStyle e, ComputedStyle parentStyle)
    {
        if (!HtmlStyleHelpers.TryCreateInputField(this.document, e, out var formField))
            return;

        var requestedBlock = this.GetOrStartParagraph(e, false, null);
        requestedBlock.GetInlines().Add(formField);
        HtmlStyleHelpers.ApplyFormFieldFormat(formField, e);
        if (requestedBlock.GetText() == null)
            requestedBlock.SetText(new StringBuilder());
        requestedBlock.GetText().Append(formField.Content.ToString());
    }

    /// <summary>
    /// The field property's value is stripped of quotes and spaces and split on spaces: the first
    /// token picks the field type, and the rest are joined into the instructions. For "A B C", the
    /// type comes from A, and B and C form the instructions. An unknown type is handled as a plain
    /// inline container.
    /// </summary>
    private void AddField(ComputedStyle e)
    {
        var tokens = e[ResourceStrings.GetString(-1865341194)]
            .Trim('"', '\'', ' ').Split(' ');

        if (!HtmlStyleHelpers.TryParseFieldType(tokens[0], out var type))
        {
            this.AddInlineContainer(e);
            return;
        }

        var instructions = tokens.Length > 1
            ? string.Join(ResourceStrings.GetString(-1865220374), tokens, 1, tokens.Length - 1)
            : null;

        var field = new Field(this.document, type, instructions, Array.Empty<Element>());
        HtmlStyleHelpers.ApplyCharacterFormat(field.CharacterFormat, e, true, this.characterFormat == null);

        var requestedBlock = this.GetOrStartParagraph(e, false, null);
        requestedBlock.GetInlines().Add(field);
        if (requestedBlock.GetText() == null)
            requestedBlock.SetText(new StringBuilder());

        this.FillFieldResult(field, e);
    }

    /// <summary>
    /// Pushes a temporary block container and an inline container owned by the field, so the
    /// children are written into the field. Deep clones of the inlines and the blocks themselves
    /// then become the field's result elements, and frames are ended down to and including the
    /// block container.
    /// </summary>
    private void FillFieldResult(Field field, ComputedStyle e)
    {
        var blockContainer = new BlockFrame();
        blockContainer.SetBlocks(new List<Block>());

        var inlineContainer = new BlockFrame();
        inlineContainer.SetInlines(new InlineCollection(field));

        this.frames.Push(blockContainer);
        this.frames.Push(inlineContainer);

        this.ProcessChildren(e);

        CollectionHelper.AddRange<Element>(field.ResultElements, inlineContainer.GetInlines().Select(inline => inline.Clone(true)));
        CollectionHelper.AddRange<Element>(field.ResultElements, blockContainer.GetBlocks());

        // Pop inline and block container
        while (!ReferenceEquals(this.frames.Peek(), blockContainer))
            this.EndFrame();
        this.EndFrame();
    }

    /// <summary>
    /// The text area becomes a form text field whose result the helper builds from the element; its
    /// content text goes into the paragraph's text buffer.
    /// </summary>
    private void AddTextArea(ComputedStyle e)
    {
        var formText = new Field(this.document, FieldType.FormText, null, HtmlStyleHelpers.CreateTextAreaResult(e));

        var requestedBlock = this.GetOrStartParagraph(e, false, null);
        requestedBlock.GetInlines().Add(formText);
        HtmlStyleHelpers.ApplyFormFieldFormat(formText, e);
        if (requestedBlock.GetText() == null)
            requestedBlock.SetText(new StringBuilder());
        requestedBlock.GetText().Append(formText.Content.ToString());
    }

    /// <summary>
    /// Swaps in a new stack whose only frame is the header's block collection, so children cannot
    /// reach body frames. The header or footer is added to the first section before the old stack
    /// is restored.
    /// </summary>
    private void AddHeaderFooter(ComputedStyle e, HeaderFooterType type)
    {
        var header = new HeaderFooter(this.document, type);

        // Hide other block contents - isolated.
        var currentRequestedBlock = this.frames;
        this.frames = new Stack<BlockFrame>();
        var headerBlock = new BlockFrame();
        headerBlock.SetBlocks(header.Blocks);
        this.frames.Push(headerBlock);

        // Process children
        this.ProcessChildren(e);

        this.document.Sections[0].HeadersFooters.Add(header);

        // Restore contents.
        this.frames = currentRequestedBlock;
    }

    /// <summary>
    /// Becomes the default header only if none exists yet, the parent has one specific name, and
    /// only whitespace nodes come before it; otherwise it is processed as an ordinary block.
    /// </summary>
    private void AddHeader(ComputedStyle e, ComputedStyle parentStyle)
    {
        if (this.headerAdded || parentStyle.GetNode().GetName() != ResourceStrings.GetString(-1865404068)
                             || parentStyle.GetNode().GetChildren()
                                 .TakeWhile(node => !ReferenceEquals(node, e.GetNode()))
                                 .Any(node => !HtmlStyleHelpers.IsWhitespaceNode(node)))
        {
            this.AddBlock(e);

            return;
        }

        this.AddHeaderFooter(e, HeaderFooterType.HeaderDefault);

        this.headerAdded = true;
    }

    /// <summary>
    /// Mirror of AddHeader: the footer must be the last non-whitespace child of a parent with that
    /// same name.
    /// </summary>
    private void AddFooter(ComputedStyle e, ComputedStyle parentStyle)
    {
        if (this.footerAdded || parentStyle.GetNode().GetName() != ResourceStrings.GetString(-1865404068)
                             || parentStyle.GetNode().GetChildren()
                                 .SkipWhile(node => !ReferenceEquals(node, e.GetNode()))
                                 .Skip(1)
                                 .Any(node => !HtmlStyleHelpers.IsWhitespaceNode(node)))
        {
            this.AddBlock(e);

            return;
        }

        this.AddHeaderFooter(e, HeaderFooterType.FooterDefault);

        this.footerAdded = true;
    }

    /// <summary>
    /// Processes the children as a block. An empty open paragraph is kept, so the children can fill
    /// it; otherwise frames are ended down to a block container. The blocks added from that point
    /// are then formatted, unless StartParagraph already applied this same style.
    /// </summary>
    private void AddBlock(ComputedStyle e)
    {
        this.hasBlockContent = true;

        var requestedBlock = this.frames.Peek();
        if (requestedBlock.GetInlines() == null || requestedBlock.GetInlines().Count > 0)
            requestedBlock = this.EndToBlockContainer();
        else
            requestedBlock = this.FindBlockContainer();

        HtmlStyleHelpers.NormalizeElement(ResourceStrings.GetString(-1865339493), ResourceStrings.GetString(-1865341290), e);

        // The block count and stack depth are taken before the children run, so only the new
        // blocks are formatted and only frames the children opened are closed.
        var count = requestedBlock.GetBlocks().Count;
        var depth = this.frames.Count;

        this.ProcessChildren(e);

        this.EndFrames(depth);

        if (!ReferenceEquals(e, this.lastBlockStyle))
        {
            HtmlStyleHelpers.ApplyBlockFormat(requestedBlock.GetBlocks(), count, e, requestedBlock,
                this.paragraphFormat == null, true, false, false);
        }
    }

    /// <summary>
    /// Applies this element's inline formatting to the inlines its children add. For a container
    /// with 3 blocks whose last paragraph holds 4 inlines, formatting starts at inline 4 of block
    /// 2, and at inline 0 of any paragraph added after it.
    /// </summary>
    private void AddInlineContainer(ComputedStyle e)
    {
        var blockIndex = 0;
        var inlineIndex = 0;
        var requestedBlock = this.FindBlockContainer();
        if (requestedBlock.GetBlocks().Count > 0)
        {
            blockIndex = requestedBlock.GetBlocks().Count - 1;
            inlineIndex = (requestedBlock.GetBlocks()[blockIndex] as Paragraph)?.Inlines.Count ?? 0;
        }

        this.ProcessChildren(e);

        while (blockIndex < requestedBlock.GetBlocks().Count)
            if (requestedBlock.GetBlocks()[blockIndex++] is Paragraph paragraph)
            {
                HtmlStyleHelpers.ApplyInlineFormat(paragraph.Inlines, inlineIndex, e);
                inlineIndex = 0;
            }
    }

    /// <summary>
    /// Block-level names become blocks, elements with the field property become fields, and
    /// everything else is formatted as inline content.
    /// </summary>
    private void AddGenericElement(ComputedStyle e)
    {
        if (ColorNames.IsBlockElement(e.GetNode().GetName()))
        {
            this.AddBlock(e);

            return;
        }

        if (e.HasProperty(ResourceStrings.GetString(-1865341194)))
        {
            this.AddField(e);
            return;
        }

        this.AddInlineContainer(e);
    }

    /// <summary>
    /// Dispatches one element by tag name. Handlers for block-level structures set hasBlockContent
    /// first. Row-group elements only recurse. Option, option-group and caption elements, along
    /// with three other names, are skipped here because AddSelect and AddTable handle them or they
    /// produce nothing.
    /// </summary>
    private void ProcessElement(ConfigNode node, ComputedStyle parentStyle)
    {
        if (this.remainingElements <= 0 && ComponentInfo.GetFreeLimitReachedAction(this.document) == FreeLimitReachedAction.Stop)
            return;

        var e = node.GetBinder();
        var tagname = node.GetName();

        if (tagname == "a")
            this.AddAnchor(e);
        else if (tagname == "p")
            this.AddParagraph(e);
        else if (tagname == ResourceStrings.GetString(-1865339486))
            this.AddImage(e);
        else if (tagname == ResourceStrings.GetString(-1865292472))
            this.AddSvg(e);
        else if (tagname == ResourceStrings.GetString(-1865338980))
            this.AddDiv(e);
        else if (tagname == ResourceStrings.GetString(-1865340750) || tagname == ResourceStrings.GetString(-1865340853))
            this.AddList(e);
        else if (tagname == ResourceStrings.GetString(-1865319199))
        {
            this.hasBlockContent = true;
            this.AddListItem(e);
        }
        else if (tagname == ResourceStrings.GetString(-1865286437))
            this.AddHorizontalRule(e);
        else if (tagname == ResourceStrings.GetString(-1865398413))
            this.AddBreak(e);
        else if (tagname == ResourceStrings.GetString(-1865400074))
        {
            this.hasBlockContent = true;
            this.AddTableRow(e);
        }
        else if (tagname == ResourceStrings.GetString(-1865288775) || tagname == ResourceStrings.GetString(-1865341011))
        {
            this.hasBlockContent = true;
            this.AddTableCell(e);
        }
        else if (tagname == ResourceStrings.GetString(-1865410443))
        {
            this.hasBlockContent = true;
            this.AddTable(e);
        }
        else if (tagname == ResourceStrings.GetString(-1865341250) ||
                 tagname == ResourceStrings.GetString(-1865341215) ||
                 tagname == ResourceStrings.GetString(-1865341278))
        {
            this.hasBlockContent = true;
            this.ProcessChildren(e);
        }
        else if (tagname == ResourceStrings.GetString(-1865252449))
            this.AddInput(e, parentStyle);
        else if (tagname == ResourceStrings.GetString(-1865341242))
            this.AddTextArea(e);
        else if (tagname == ResourceStrings.GetString(-1865342859))
            this.AddSelect(e);
        else if (tagname == ResourceStrings.GetString(-1865396223))
            this.AddHeader(e, parentStyle ?? e.GetParentStyle());
        else if (tagname == ResourceStrings.GetString(-1865395632))
            this.AddFooter(e, parentStyle ?? e.GetParentStyle());
        else if (tagname != ResourceStrings.GetString(-1865410237) &&
                 tagname != ResourceStrings.GetString(-1865341227) &&
                 tagname != ResourceStrings.GetString(-1865341307) &&
                 tagname != ResourceStrings.GetString(-1865341641) &&
                 tagname != ResourceStrings.GetString(-1865342856) &&
                 tagname != ResourceStrings.GetString(-1865341364))
            this.AddGenericElement(e);
    }

    /// <summary>
    /// A div with the field property becomes a field. A div whose background value gives no picture
    /// becomes an ordinary block. Otherwise it becomes an inline group that draws the background
    /// picture and holds a borderless, unfilled text box containing the children.
    /// </summary>
    private void AddDiv(ComputedStyle e)
    {
        if (e.HasProperty(ResourceStrings.GetString(-1865341194)))
        {
            this.AddField(e);
            return;
        }

        Picture img;
        if (e[ResourceStrings.GetString(-1865341638)] == ResourceStrings.GetString(-1865193199) ||
            (img = this.CreatePicture(e[ResourceStrings.GetString(-1865341638)])) == null)
        {
            this.AddBlock(e);
            return;
        }

        this.hasBlockContent = true;

        var reqBlock = this.frames.Peek();
        // Picks the container the same way AddBlock does; if that frame has no inline collection,
        // a styled paragraph is started to hold the group.
        reqBlock = reqBlock.GetInlines() == null || reqBlock.GetInlines().Count > 0
            ? this.EndToBlockContainer()
            : this.FindBlockContainer();
        var targetBlock = reqBlock;
        if (reqBlock.GetInlines() == null)
            targetBlock = this.StartParagraph(e, false, true);

        var group = new Group(this.document);
        group.Layout = new InlineLayout(default(Size));
        HtmlStyleHelpers.ApplyGroupLayout(group, e);
        // A zero size after the layout helper means no size came from the style, so the text box
        // grows to fit its text.
        var autoSize = group.Layout.Size == default(Size);
        HtmlStyleHelpers.ApplyGroupBackground(group, e, img);

        var textBox = new TextBox(this.document, Layout.Inline(group.Layout.Size));
        textBox.SetFill(null);
        textBox.Outline.Fill = null;
        if (autoSize)
            textBox.TextBoxFormat.AutoFit = TextAutoFit.ResizeShapeToFitText;

        group.Add(textBox);
        targetBlock.GetInlines().Add(group);

        // The depth is taken before the text box frame is pushed, so EndFrames(depth) closes that
        // frame and anything left open inside it, while the paragraph holding the group stays
        // open.
        var depth = this.frames.Count;
        var textBoxBlock = new BlockFrame();
        textBoxBlock.SetBlocks(textBox.Blocks);
        this.frames.Push(textBoxBlock);

        this.ProcessChildren(e);

        // A text box that received no blocks is removed, leaving only the background picture.
        if (textBox.Blocks.Count == 0)
            group.GetItems().Remove(textBox);

        this.EndFrames(depth);
    }

    private void ProcessChildren(ComputedStyle e) // Processes child elements & text
    {
        // Elements get this element's style as their parent style and text nodes are styled by it;
        // other node kinds are ignored.
        if (e.GetNode().GetChildren() != null)
        {
            foreach (var node in e.GetNode().GetChildren())
            {
                switch (node.GetNodeType())
                {
                    case NodeKind.Element:
                        this.ProcessElement((ConfigNode) node, e);
                        break;
                    case NodeKind.Text:
                        this.AddText(((TextStringObject) node).GetText(), e);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// For a full document, it also sets up the paragraph flags, default character format, page
    /// setup and document style. Root-level elements are dispatched with a null parent style.
    /// </summary>
    private void ProcessRoot(ConfigNode root, Section section)
    {
        var style = root.GetBinder();
        if (section != null)
        {
            this.paragraphFlags = new BitArray(6);
            HtmlStyleHelpers.ApplyDefaultCharacterFormat(this.characterFormat ?? this.document.DefaultCharacterFormat, style, true,
                this.characterFormat == null);
            HtmlStyleHelpers.ApplyPageSetup(section, style);
            HtmlStyleHelpers.ApplyDocumentStyle(style);
        }

        for (var i = 0; i < root.GetChildren().Count; i++)
        {
            var node = root.GetChildren()[i];
            switch (node.GetNodeType())
            {
                case NodeKind.Element:
                    this.ProcessElement((ConfigNode) node, null);
                    break;
                case NodeKind.Text:
                    this.AddText(((TextStringObject) node).GetText(), style);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a new document with one section whose blocks form the bottom frame, then processes
    /// the tree and ends every frame. It then fits nested tables in every table of the document.
    /// </summary>
    private DocumentModel ImportDocument(DocumentSource documentSource)
    {
        this.document = new DocumentModel();
        this.source = documentSource;
        // The budget is FreeLimit minus FreeLimitUsed minus 130. For example, with a limit of 20
        // and none used, the result is -110, which is below zero, so the count becomes
        // int.MaxValue.
        if ((this.remainingElements = this.document.FreeLimit - this.document.FreeLimitUsed - 130) < 0)
            this.remainingElements = int.MaxValue;

        var section = new Section(this.document);
        this.document.Sections.Add(section);
        this.pageSetup = section.PageSetup;

        this.frames = new Stack<BlockFrame>();
        var sectionBlock = new BlockFrame();
        sectionBlock.SetBlocks(section.Blocks);
        this.frames.Push(sectionBlock);

        this.headerAdded = this.footerAdded = false;
        this.ProcessRoot(documentSource.GetRootElement(), section);
        this.EndFrames(0);

        this.AdjustTableWidths(this.document.GetChildElements(true).OfType<Table>());
        return this.document;
    }

    /// <summary>
    /// Imports into an existing document using the caller's formats. Header and footer flags start
    /// true, so those elements become ordinary blocks. EndFrames(1) keeps only the root frame,
    /// whose blocks are returned after top-level tables and their nested tables are fitted.
    /// </summary>
    private IList<Block> ImportBlocks(DocumentSource documentSource, DocumentModel targetDocument, FormatSnapshot formats, out bool blockContent)
    {
        this.document = targetDocument;
        this.source = documentSource;
        this.pageSetup = formats.GetPageSetup();
        this.characterFormat = formats.GetCharacterFormat();
        this.paragraphFormat = formats.GetParagraphFormat();
        this.paragraphMarkFormat = formats.GetSecondaryCharacterFormat();
        if ((this.remainingElements = this.document.FreeLimit - this.document.FreeLimitUsed - 130) < 0)
            this.remainingElements = int.MaxValue;

        this.frames = new Stack<BlockFrame>();
        var rootBlock = new BlockFrame();
        rootBlock.SetBlocks(new List<Block>());
        this.frames.Push(rootBlock);

        this.headerAdded = this.footerAdded = true;
        this.ProcessRoot(documentSource.GetRootElement(), null);
        this.EndFrames(1);

        blockContent = this.hasBlockContent;
        var blocks = this.frames.Pop().GetBlocks();
        this.AdjustTableWidths(blocks.OfType<Table>()
            .Concat(blocks.OfType<Table>().SelectMany(table => table.GetChildElements(true).OfType<Table>())));
        return blocks;
    }

    /// <summary>
    /// The base address from the options takes precedence over the argument. A custom image loader
    /// from the options wraps the base loader.
    /// </summary>
    public static DocumentModel LoadDocument(Stream stream, string baseAddress, HtmlLoadOptions options)
    {
        if (stream == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1865341677));
        ArgumentValidator.CheckNotNull(options, ResourceStrings.GetString(-1865254999));

        IResourceLoader2 loader = new BaseUriResourceLoader(UriHelper.CreateUri(options.HasBaseAddress() ? options.BaseAddress : baseAddress));
        if (options.HasImageLoader())
            loader = new ImageLoaderDecorator(options, loader);

        return LoadDocument(stream, loader, options.Encoding, options.StyleMediaType);
    }

    public static DocumentModel LoadDocument(Stream stream, IResourceLoader2 loader, Encoding encoding, string mediaType)
    {
        return new HtmlImporter().ImportDocument(DocumentSource.Load(stream, encoding, loader, mediaType));
    }

    /// <summary>
    /// A null or empty fragment returns an empty array and reports no block content without
    /// parsing. Otherwise heading rules are added to the parsed style sheet before import.
    /// </summary>
    public static IList<Block> ParseFragment(string html, DocumentModel document, HtmlLoadOptions options, FormatSnapshot formats, out bool hasBlockContent)
    {
        if (document == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1865341672));
        if (options == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1865341683));

        if (string.IsNullOrEmpty(html))
        {
            hasBlockContent = false;
            return Array.Empty<Block>();
        }

        IResourceLoader2 loader = new BaseUriResourceLoader(UriHelper.CreateUri(options.BaseAddress));
        if (options.HasImageLoader())
            loader = new ImageLoaderDecorator(options, loader);

        var documentSource = DocumentSource.Parse(html, loader, options.StyleMediaType);
        RegisterHeadingStyles(documentSource, document);
        return new HtmlImporter().ImportBlocks(documentSource, document, formats, out hasBlockContent);
    }

    /// <summary>
    /// Pairs six selectors with the built-in Heading1 to Heading6 styles; only styles that the
    /// document returns as paragraph styles are registered.
    /// </summary>
    private static void RegisterHeadingStyles(DocumentSource documentSource, DocumentModel document)
    {
        var headings = new List<(string, StyleTemplateType)>();
        headings.Add((ResourceStrings.GetString(-1865341582), StyleTemplateType.Heading1));
        headings.Add((ResourceStrings.GetString(-1865341575), StyleTemplateType.Heading2));
        headings.Add((ResourceStrings.GetString(-1865341600), StyleTemplateType.Heading3));
        headings.Add((ResourceStrings.GetString(-1865341609), StyleTemplateType.Heading4));
        headings.Add((ResourceStrings.GetString(-1865341602), StyleTemplateType.Heading5));
        headings.Add((ResourceStrings.GetString(-1865341627), StyleTemplateType.Heading6));

        foreach (var (selector, templateType) in headings)
        {
            var style = document.Styles.GetBuiltInStyle(templateType) as ParagraphStyle;
            if (style != null)
                RegisterHeadingStyle(documentSource, selector, style);
        }
    }

    /// <summary>
    /// Adds a rule that gives the selector the heading's font size and weight. The size is
    /// formatted with the invariant culture, so 12.5 is written with a period whatever the current
    /// culture, and a unit suffix follows it.
    /// </summary>
    private static void RegisterHeadingStyle(DocumentSource documentSource, string selector, ParagraphStyle style)
    {
        documentSource.GetStyleSheet().AddRule(selector, new[]
        {
            new CssDeclaration(ResourceStrings.GetString(-1865295346),
                style.CharacterFormat.Size.ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865412208)),
            new CssDeclaration(ResourceStrings.GetString(-1865412270),
                style.CharacterFormat.Bold ? ResourceStrings.GetString(-1865412288) : ResourceStrings.GetString(-1865341620))
        });
    }

    private void AdjustTableWidths(IEnumerable<Table> tables)
    {
        foreach (var table in tables)
            AdjustTableWidth(table);
    }

    // Fits nested tables and drawings into a table with a fixed width.
    private static void AdjustTableWidth(Table table)
    {
        // Only tables with a positive width in points are adjusted. In each row, a cell counts its
        // widest nested point table plus that table's left indent, and separately its largest
        // nested percentage.
        var tableWidth = table.TableFormat.PreferredWidth;
        if (tableWidth.Unit != TableWidthUnit.Point || tableWidth.Value <= 0)
            return;

        foreach (var row in table.Rows)
        {
            var rowPoints = 0d;
            var rowPercentage = 0d;
            foreach (var cell in row.Cells)
            {
                var cellPoints = 0d;
                var cellPercentage = 0d;
                foreach (var block in cell.Blocks)
                {
                    if (block is Table nested)
                    {
                        var nestedWidth = nested.TableFormat.PreferredWidth;
                        switch (nestedWidth.Unit)
                        {
                            case TableWidthUnit.Point:
                                if (cellPoints < nestedWidth.Value)
                                    cellPoints = nestedWidth.Value + nested.TableFormat.IndentFromLeft;
                                break;
                            case TableWidthUnit.Percentage:
                                if (cellPercentage < nestedWidth.Value)
                                    cellPercentage = nestedWidth.Value;
                                break;
                        }
                    }
                    else if (block is Paragraph paragraph)
                    {
                        // Drawings in the cell's paragraphs are shrunk to the outer table's width.
                        foreach (var inline in paragraph.Inlines)
                            ConstrainInlineWidth(inline, tableWidth.Value);
                    }
                }

                rowPoints += cellPoints;
                rowPercentage += cellPercentage;
            }

            // Rows without nested tables of a point or percentage width are left unchanged.
            if (rowPoints == 0 && rowPercentage == 0)
                continue;

            // With only point tables, all are scaled to fill the table: widths of 300 and 200 in a
            // 400-point table give a scale of 0.8, so 240 and 160. With percentage tables, the
            // scale stays 1 and the width left after the point tables is shared out.
            var scale = 1d;
            var available = 0d;
            if (rowPercentage == 0)
                scale = tableWidth.Value / rowPoints;
            else
                available = tableWidth.Value - rowPoints - table.TableFormat.IndentFromLeft;

            foreach (var cell in row.Cells)
            {
                var padding = cell.CellFormat.Padding;
                foreach (var nested in cell.Blocks.OfType<Table>())
                {
                    var nestedWidth = nested.TableFormat.PreferredWidth;
                    switch (nestedWidth.Unit)
                    {
                        case TableWidthUnit.Point:
                            nested.TableFormat.PreferredWidth = new TableWidth(nested.TableFormat.PreferredWidth.Value * scale, TableWidthUnit.Point);
                            break;
                        case TableWidthUnit.Percentage:
                            // Each percentage table gets its share of the remaining width, less
                            // the cell's left and right padding. With 400 points, one 100-point
                            // table, one 50% table as the only percentage, and padding of 5 on
                            // each side, the result is 50/50*300-10 = 290 points.
                            var width = nestedWidth.Value / rowPercentage * available - padding.Left - padding.Right;
                            width *= scale;
                            nested.TableFormat.PreferredWidth = new TableWidth(width, TableWidthUnit.Point);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A drawing wider than the limit keeps its aspect ratio: 600 by 300 with a limit of 400
    /// becomes 400 by 200. Hyperlinks are searched for drawings too, and other inlines are left as
    /// they are.
    /// </summary>
    private static void ConstrainInlineWidth(Inline inline, double maxWidth)
    {
        if (inline is DrawingElement drawing)
        {
            var size = drawing.Layout.Size;
            if (size.Width > maxWidth)
                drawing.Layout.Size = new Size(maxWidth, maxWidth * size.Height / size.Width);
            return;
        }

        if (inline is Hyperlink hyperlink)
        {
            foreach (var child in hyperlink.DisplayInlines)
                ConstrainInlineWidth(child, maxWidth);
        }
    }
}
