/*
 * Writes document blocks as nested HTML elements through a shared XmlContentWriter. WriteBlocks
 * walks a block list, wraps runs of paragraphs that share the same borders in one container, and
 * sends each block to WriteBlock. WriteBlock hands paragraphs to WriteParagraph, tables to
 * HtmlTableWriter, and recurses into tables of entries and block content controls.
 * ListStateTracker opens and closes list and list item elements around paragraphs as the walk
 * goes. The tracker, the inline writer and the paragraph budget are shared state, so blocks must
 * be fed in document order. The budget limits how many paragraphs are written in non-root calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

internal sealed class HtmlDocumentWriter
{
    private readonly ListItemMap listItems;
    private readonly XmlContentWriter writer;
    private readonly HtmlSaveOptions options;
    private readonly HtmlTableWriter tableWriter;
    private readonly DocumentHtmlWriter2 inlineWriter;
    private readonly Dictionary<Stream, ImageDescriptor> blobs;
    private readonly Func<ImageDescriptor, string> imagePathSource;
    private readonly bool forEmail;
    private readonly FieldContext fieldContext;
    private readonly NoteNumbering2 htmlGenerator;
    private readonly HtmlDocumentWriter.ListStateTracker listTracker;
    /// <summary>
    /// Paragraphs still allowed in non-root writes. Each such paragraph takes one. Once the value
    /// goes below zero, non-root writing stops, while root calls ignore it.
    /// </summary>
    private int paragraphBudget;

    public HtmlDocumentWriter(XmlContentWriter writer, Func<ImageDescriptor, string> imagePathSource, DocumentModel document, HtmlSaveOptions options, Dictionary<Stream, ImageDescriptor> blobs, int maxCount, bool acceptChanges, bool forEmail, NoteNumbering2 htmlGenerator)
    {
        this.listItems = document.BuildListItemMap(false);
        this.writer = writer;
        this.options = options;
        this.paragraphBudget = maxCount;
        this.blobs = blobs;
        this.forEmail = forEmail;
        this.imagePathSource = imagePathSource;
        this.fieldContext = new FieldContext(document);
        this.htmlGenerator = htmlGenerator;
        this.tableWriter = new HtmlTableWriter(writer, this, this.options);
        this.inlineWriter = new DocumentHtmlWriter2(writer, this, document, this.options, imagePathSource, blobs, acceptChanges, forEmail, this.listItems, this.fieldContext, this.htmlGenerator);
        // Built last because the tracker reads this.writer in its constructor.
        this.listTracker = new HtmlDocumentWriter.ListStateTracker(this);
    }

    public int GetParagraphBudget()
    {
        return this.paragraphBudget;
    }

    public void SetParagraphBudget(int value)
    {
        this.paragraphBudget = value;
    }

    /// <summary>
    /// Writes the blocks in order. A non-root call stops as soon as the budget is negative. Lists
    /// and any open border container are closed before returning.
    /// </summary>
    public void WriteBlocks(IList<Block> blocks, bool skipLastParagraphMark, bool root)
    {
        // Number of blocks still to write in the open border container. Zero means no container is
        // open.
        int num = 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            if (!root && this.paragraphBudget < 0)
            {
                break;
            }
            Block block = blocks[i];
            if (num == 0)
            {
                num = this.GetBorderGroupLength(blocks, i, out MultipleBorders borders);
                if (num > 0)
                {
                    this.writer.StartElement(ResourceStrings.GetString(-1865338980));
                    this.writer.WriteAttribute(ResourceStrings.GetString(-1865410237), ColorFormatter.FormatBorders(borders, null, true, true, true, true, true));
                }
            }
            // Blocks inside a border group get needNewBlockStart false. Only a block outside a
            // group, which is where num is zero, is marked as starting a new block.
            this.WriteBlock(block, num == 0, skipLastParagraphMark, root);
            if (num > 0)
            {
                num--;
                if (num == 0)
                {
                    // Lists opened inside the container are closed first, so their elements nest
                    // inside it and do not cross its end tag.
                    this.listTracker.CloseAllLists();
                    this.writer.EndElement();
                }
            }
        }
        this.listTracker.CloseAllLists();
        // A loop that broke early because of the budget can leave a container open, and this
        // closes it.
        if (num > 0)
        {
            this.writer.EndElement();
        }
    }

    /// <summary>
    /// Counts consecutive paragraphs from startIndex whose four border sides match the first one
    /// exactly. The first paragraph needs at least one side with a style other than None. Any
    /// non-paragraph block ends the count. A count of 1 is reported as 0 with a null border, so
    /// only groups of two or more share a container. For example, three paragraphs with equal boxed
    /// borders followed by a table return 3.
    /// </summary>
    private int GetBorderGroupLength(IList<Block> blocks, int startIndex, out MultipleBorders border)
    {
        if (this.options.IgnoreStyles)
        {
            border = null;
            return 0;
        }
        border = null;
        int num = 0;
        SingleBorder singleBorder = default(SingleBorder);
        SingleBorder singleBorder2 = default(SingleBorder);
        SingleBorder singleBorder3 = default(SingleBorder);
        SingleBorder singleBorder4 = default(SingleBorder);
        for (int i = startIndex; i < blocks.Count; i++)
        {
            Block block = blocks[i];
            if (block.ElementType != ElementType.Paragraph)
            {
                break;
            }
            MultipleBorders borders = ((Paragraph)block).ParagraphFormat.Borders;
            if (num == 0)
            {
                border = borders;
                singleBorder = border[SingleBorderType.Left];
                singleBorder2 = border[SingleBorderType.Top];
                singleBorder3 = border[SingleBorderType.Right];
                singleBorder4 = border[SingleBorderType.Bottom];
                if (singleBorder.Style == BorderStyle.None && singleBorder2.Style == BorderStyle.None && singleBorder3.Style == BorderStyle.None && singleBorder4.Style == BorderStyle.None)
                {
                    break;
                }
                num = 1;
            }
            else
            {
                if (!(borders[SingleBorderType.Left] == singleBorder && borders[SingleBorderType.Top] == singleBorder2 && borders[SingleBorderType.Right] == singleBorder3 && borders[SingleBorderType.Bottom] == singleBorder4))
                {
                    break;
                }
                num++;
            }
        }
        if (num == 1)
        {
            border = null;
            num = 0;
        }
        return num;
    }

    /// <summary>
    /// Resets the inline writer and updates list state before the block is written, so any list and
    /// list item elements open ahead of the block's own element.
    /// </summary>
    private void WriteBlock(Block block, bool needNewBlockStart, bool skipLastParagraphMark, bool root)
    {
        if (!root && this.paragraphBudget < 0)
        {
            return;
        }
        this.inlineWriter.Reset();
        this.listTracker.TrackBlock(block);
        switch (block.ElementType)
        {
        case ElementType.Paragraph:
            if (!root)
            {
                // In non-root writes the budget is decremented before the paragraph is written.
                // With budget 1, the first paragraph leaves 0 and is written. The next one leaves
                // -1 and is skipped, and the loop in WriteBlocks then stops.
                int num = this.paragraphBudget - 1;
                this.paragraphBudget = num;
                if (num < 0)
                {
                    return;
                }
            }
            this.WriteParagraph((Paragraph)block, needNewBlockStart, skipLastParagraphMark);
            return;
        case ElementType.Table:
            this.tableWriter.WriteTable((Table)block, root);
            return;
        case ElementType.TableOfEntries:
            this.WriteBlocks(((TableOfEntries)block).Entries, skipLastParagraphMark, root);
            return;
        case ElementType.BlockContentControl:
            this.WriteBlocks(((BlockContentControl)block).Blocks, skipLastParagraphMark, root);
            return;
        default:
            return;
        }
    }

    /// <summary>
    /// Writes one paragraph element with style, direction and inline content. Drawing groups are
    /// written as separate containers after the element closes.
    /// </summary>
    public void WriteParagraph(Paragraph paragraph, bool needNewBlockStart, bool skipLastParagraphMark)
    {
        this.fieldContext.EnterParagraph(paragraph);
        ParagraphFormat paragraphFormat = paragraph.ParagraphFormat;
        ListFormat listFormat = paragraph.ListFormat;
        this.writer.StartElement(this.GetParagraphElementName(paragraph));
        // Largest font size is computed only for multiple line spacing other than 1.0. Otherwise 0
        // is passed to the style writer.
        double num = 0.0;
        if (paragraphFormat.LineSpacingRule == LineSpacingRule.Multiple && paragraphFormat.LineSpacing != 1.0)
        {
            num = HtmlDocumentWriter.GetMaxFontSize(paragraph.Inlines, paragraph.CharacterFormatForParagraphMark.Size);
        }
        bool emptyWithHiddenMark = paragraph.Inlines.Count == 0 && paragraph.CharacterFormatForParagraphMark.Hidden;
        bool inListItem = this.listTracker.IsListParagraph(paragraph);
        if (!this.options.IgnoreStyles)
        {
            CssStyleWriter.WriteParagraphStyle(this.writer, paragraph, needNewBlockStart, inListItem, skipLastParagraphMark, num, emptyWithHiddenMark);
        }
        if (paragraphFormat.RightToLeft)
        {
            this.writer.WriteAttribute(ResourceStrings.GetString(-1865289636), ResourceStrings.GetString(-1865397064));
        }
        // A list paragraph that ListStateTracker does not render as a semantic list item writes
        // its list label inline at the start of the paragraph.
        if (listFormat.IsList && !this.listTracker.IsListParagraph(paragraph))
        {
            this.WriteListItemLabel(this.listItems.GetItem(paragraph), paragraphFormat);
        }
        List<Group> list = null;
        if (paragraph.Inlines.Count > 0)
        {
            foreach (Inline inline in HtmlDocumentWriter.SplitInlines(paragraph))
            {
                if (!this.options.IgnoreStyles)
                {
                    // When styles are kept, drawing groups are collected and written after the
                    // paragraph element. With IgnoreStyles, they go to the inline writer like any
                    // other inline.
                    Group group = inline as Group;
                    if (group != null)
                    {
                        if (list == null)
                        {
                            list = new List<Group>();
                        }
                        list.Add(group);
                        continue;
                    }
                }
                this.inlineWriter.WriteInline(inline, paragraphFormat);
            }
        }
        // Empty paragraphs and paragraphs that end in a line break get extra raw content written
        // before the element closes.
        if (paragraph.Inlines.Count == 0 || (paragraph.Inlines.Last<Inline>() is SpecialCharacter specialCharacter && specialCharacter.CharacterType == SpecialCharacterType.LineBreak))
        {
            this.writer.WriteRawContent(ResourceStrings.GetString(-1865339006));
        }
        this.writer.EndElement();
        if (list != null)
        {
            foreach (Group group2 in list)
            {
                this.WriteDrawingGroup(group2);
            }
        }
    }

    /// <summary>
    /// Merges adjacent runs with equivalent character formatting into one new Run and keeps every
    /// other inline as it is. For example, bold "a", bold "b" and italic "c" become bold "ab" and
    /// italic "c". Runs with empty text add nothing.
    /// </summary>
    private static List<Inline> SplitInlines(Paragraph paragraph)
    {
        List<Inline> inlines = new List<Inline>();
        string text = string.Empty;
        for (int i = 0; i < paragraph.Inlines.Count; i++)
        {
            Inline inline = paragraph.Inlines[i];
            Run run = inline as Run;
            if (run != null)
            {
                if (i > 0 && paragraph.Inlines[i - 1] is Run run2 && !run.CharacterFormat.IsEquivalent(run2.CharacterFormat))
                {
                    FlushText(i);
                }
                // Text accumulates until the formatting changes or a non-run inline appears.
                text += run.Text;
            }
            else
            {
                FlushText(i);
                inlines.Add(inline);
            }
        }
        FlushText(paragraph.Inlines.Count);
        return inlines;

        void FlushText(int index)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Whenever text is pending, index - 1 is always a Run, because a non-run flushes
                // before being added. That Run is the last one whose text was appended, and its
                // formatting is cloned.
                Run previous = (Run)paragraph.Inlines[index - 1];
                Run ele = new Run(paragraph.Document, text)
                {
                    CharacterFormat = previous.CharacterFormat.Clone(true)
                };
                // The merged run gets the paragraph's inline collection as its parent but is not
                // added to it.
                ele.ParentCollection = paragraph.Inlines;
                inlines.Add(ele);
                text = string.Empty;
            }
        }
    }

    private string GetParagraphElementName(Paragraph paragraph)
    {
        if (ParagraphHelper.RequiresBlockContainer(paragraph))
        {
            return ResourceStrings.GetString(-1865338980);
        }
        ParagraphStyle style = paragraph.ParagraphFormat.Style;
        int num = 0;
        if (this.options.UseSemanticElements && HtmlDocumentWriter.IsHeadingStyle(paragraph) && style != null)
        {
            // Heading style names are nine characters long, and the ninth is read as a digit by
            // subtracting '0'. Values 1 to 6 are appended to the heading element prefix, and
            // anything else falls back to the ordinary paragraph element.
            int num2 = (int)style.Name[8] - 48;
            num = num2;
            if (num2 >= 1 && num <= 6)
            {
                return ResourceStrings.GetString(-1865222999) + num;
            }
        }
        return ResourceStrings.GetString(-1865225343);
    }

    private static bool IsHeadingStyle(Paragraph paragraph)
    {
        ParagraphStyle style = paragraph.ParagraphFormat.Style;
        return style != null && style.Name.Length == 9 && style.Name.StartsWith(ResourceStrings.GetString(-1865338888), StringComparison.Ordinal);
    }

    /// <summary>
    /// Groups with no drawing elements write nothing. Otherwise one container is styled from the
    /// group, with a first Picture used as its background. The blocks of each text box are written
    /// as non-root, so they use up the paragraph budget.
    /// </summary>
    private void WriteDrawingGroup(Group group)
    {
        if (group.GetDrawingElements().Count == 0)
        {
            return;
        }
        this.writer.StartElement(ResourceStrings.GetString(-1865338980));
        Picture bullet = group.GetDrawingElements().FirstOrDefault<DrawingElement>() as Picture;
        CssStyleWriter.WriteDrawingGroupStyle(this.writer, group, bullet, new Func<Picture, string>(this.GetPictureBackground));
        foreach (TextBox textBox in group.GetDrawingElements().OfType<TextBox>())
        {
            this.WriteBlocks(textBox.Blocks, false, false);
        }
        this.writer.EndFullElement();
    }

    /// <summary>
    /// Registers the picture's image in the shared blob map. It returns null for an unknown format,
    /// so no background is produced. For email output, the MIME type and Base64 data are inlined.
    /// Otherwise the path from imagePathSource is placed between two copies of the same quoting
    /// string.
    /// </summary>
    private string GetPictureBackground(Picture picture)
    {
        ImageDescriptor image = PictureCacheExtensions.GetOrAddResource(this.blobs, picture);
        if (image.GetFormat() == ImageFormat.Unknown)
        {
            return null;
        }
        string arg = (this.forEmail ? (ResourceStrings.GetString(-1865283787) + FormatHelper.GetMimeType(image.GetFormat()) + ResourceStrings.GetString(-1865283783) + Convert.ToBase64String(image.GetData())) : (ResourceStrings.GetString(-1865221059) + this.imagePathSource(image) + ResourceStrings.GetString(-1865221059)));
        return ResourceStrings.GetString(-1865289197) + arg + ResourceStrings.GetString(-1865221033);
    }

    /// <summary>
    /// Returns the largest character size among runs, fields and, recursively, hyperlink display
    /// inlines, and ignores other inlines. For example, runs of 11 and 14 give 14. A paragraph with
    /// only a picture finds 0 and returns defaultFontSize.
    /// </summary>
    private static double GetMaxFontSize(InlineCollection inlines, double defaultFontSize)
    {
        double num = 0.0;
        foreach (Inline inline in inlines)
        {
            switch (inline.ElementType)
            {
            case ElementType.Run:
                {
                    Run run = (Run)inline;
                    if (!(num < run.CharacterFormat.Size))
                    {
                        continue;
                    }
                    num = run.CharacterFormat.Size;
                    continue;
                }
            case ElementType.Field:
                {
                    Field field = (Field)inline;
                    if (!(num < field.CharacterFormat.Size))
                    {
                        continue;
                    }
                    num = field.CharacterFormat.Size;
                    continue;
                }
            case ElementType.Hyperlink:
                {
                    double num2 = HtmlDocumentWriter.GetMaxFontSize(((Hyperlink)inline).DisplayInlines, defaultFontSize);
                    if (num < num2)
                    {
                        num = num2;
                    }
                    continue;
                }
            default:
                continue;
            }
        }
        if (num != 0.0)
        {
            return num;
        }
        return defaultFontSize;
    }

    private void WriteListItemLabel(ListItem listItem, ParagraphFormat paragraphFormat)
    {
        foreach (Inline inline in listItem.Inlines)
        {
            this.inlineWriter.WriteInline(inline, paragraphFormat);
        }
    }

    /// <summary>
    /// Keeps a stack with one IndentEntry for each open list element. Each open list always has
    /// exactly one open item. Only works when UseSemanticElements is on.
    /// </summary>
    private sealed class ListStateTracker
    {
        private readonly HtmlDocumentWriter owner;
        private readonly Stack<IndentEntry> levels = new Stack<IndentEntry>();
        private ListStyle currentStyle;
        private readonly XmlContentWriter writer;
        /// <summary>
        /// Numbers list styles 1, 2, 3 in order of first use, and these numbers are written into
        /// each list's style value.
        /// </summary>
        private IDictionary<ListStyle, int> styleIds = new Dictionary<ListStyle, int>();
        private static readonly Regex NumberFormatRegex = new Regex(ResourceStrings.GetString(-1865340836), RegexOptions.Compiled);

        public ListStateTracker(HtmlDocumentWriter encoder)
        {
            this.owner = encoder;
            this.writer = encoder.writer;
        }

        /// <summary>
        /// A list paragraph whose style differs from the current one closes every open list before
        /// opening its own. Any non-list block, or a list paragraph not rendered as a list, also
        /// closes every open list.
        /// </summary>
        public void TrackBlock(Block e)
        {
            if (!this.owner.options.UseSemanticElements)
            {
                return;
            }
            if (e is Paragraph paragraph && this.IsListParagraph(paragraph))
            {
                if (this.currentStyle != null && this.currentStyle != paragraph.ListFormat.Style)
                {
                    this.CloseAllLists();
                }
                this.currentStyle = paragraph.ListFormat.Style;
                this.OpenListLevel(paragraph);
                return;
            }
            this.CloseAllLists();
        }

        public bool IsListParagraph(Paragraph paragraph)
        {
            // A paragraph becomes a semantic list item only if it is a list, its level maps to a
            // list style type, no neighbour in the same list run is unsupported, and it is not a
            // heading.
            return paragraph.ListFormat.IsList && this.owner.options.UseSemanticElements && HtmlDocumentWriter.ListStateTracker.IsSupportedLevel(paragraph.ListFormat) && !this.HasUnsupportedSibling(paragraph) && !HtmlDocumentWriter.IsHeadingStyle(paragraph);
        }

        private static bool IsSupportedLevel(ListFormat listFormat)
        {
            bool flag = HtmlDocumentWriter.ListStateTracker.GetListStyleType(listFormat.ListLevelFormat) != null;
            if (flag)
            {
                int? num = listFormat.ListLevelFormat.GetRestartAfterLevel();
                // A level that restarts after a nonzero level is treated as unsupported.
                flag = num == null || num.GetValueOrDefault() == 0;
            }
            return flag;
        }

        /// <summary>
        /// Scans the unbroken run of same-style list paragraphs before and after this one in the
        /// parent collection. One unsupported level anywhere in the run disqualifies the whole run,
        /// so the run is written either entirely as lists or entirely as plain paragraphs.
        /// </summary>
        private bool HasUnsupportedSibling(Paragraph paragraph)
        {
            int num = BlockExtensions.GetParentCollection(paragraph).IndexOf(paragraph);
            for (int i = num - 1; i >= 0; i--)
            {
                Paragraph paragraph2 = BlockExtensions.GetParentCollection(paragraph)[i] as Paragraph;
                if (paragraph2 == null || !paragraph2.ListFormat.IsList || paragraph2.ListFormat.Style != paragraph.ListFormat.Style)
                {
                    break;
                }
                if (!HtmlDocumentWriter.ListStateTracker.IsSupportedLevel(paragraph2.ListFormat))
                {
                    return true;
                }
            }
            for (int j = num + 1; j < BlockExtensions.GetParentCollection(paragraph).Count; j++)
            {
                Paragraph paragraph3 = BlockExtensions.GetParentCollection(paragraph)[j] as Paragraph;
                if (paragraph3 == null || !paragraph3.ListFormat.IsList || paragraph3.ListFormat.Style != paragraph.ListFormat.Style)
                {
                    break;
                }
                if (!HtmlDocumentWriter.ListStateTracker.IsSupportedLevel(paragraph3.ListFormat))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// levels.Count - 1 is the deepest open level. For example, with level 0 open, a level 1
        /// paragraph opens a nested list inside the open item. A following level 0 paragraph closes
        /// that list, ends the old item and starts a new one. A jump of several levels opens only
        /// one list.
        /// </summary>
        public void OpenListLevel(Paragraph paragraph)
        {
            ListFormat listFormat = paragraph.ListFormat;
            while (listFormat.ListLevelNumber < this.levels.Count - 1)
            {
                this.CloseList();
            }
            ListItem listItem = this.owner.listItems.GetItem(paragraph);
            if (listFormat.ListLevelNumber == this.levels.Count - 1)
            {
                this.EndListItem();
                this.StartListItem(paragraph.ListFormat.ListLevelFormat, paragraph.ParagraphFormat);
                return;
            }
            // The start value is taken from the item's computed number at this level, or from
            // StartAt when the item has no number for that level.
            int num = (listFormat.ListLevelFormat.Level > listItem.Numbers.Count - 1) ? listFormat.ListLevelFormat.StartAt : listItem.Numbers[listFormat.ListLevelFormat.Level];
            this.StartList(paragraph.ListFormat, paragraph.ListFormat.ListLevelFormat, paragraph.ParagraphFormat, num);
        }

        private void StartList(ListFormat listFormat, ListLevelFormat listLevelFormat, ParagraphFormat paragraphFormat, int start)
        {
            // Legal and numbered styles get one list element name, and all other styles get the
            // other.
            this.writer.StartElement(listLevelFormat.IsLegal || HtmlDocumentWriter.ListStateTracker.IsNumbered(listLevelFormat.NumberStyle) ? ResourceStrings.GetString(-1865340750) : ResourceStrings.GetString(-1865340853));
            this.writer.WriteAttribute(ResourceStrings.GetString(-1865156056), start);
            if (!this.owner.options.IgnoreStyles)
            {
                string value = ResourceStrings.GetString(-1865340743) + HtmlDocumentWriter.ListStateTracker.GetListStyleType(listLevelFormat) + ResourceStrings.GetString(-1865340790) + this.GetStyleId(listFormat.Style);
                this.writer.WriteAttribute(ResourceStrings.GetString(-1865410237), value);
            }
            // The paragraph's left indentation is stored so that nested items can subtract it.
            IndentEntry entry = new IndentEntry();
            entry.SetIndent(paragraphFormat.GetLeftIndentation());
            this.levels.Push(entry);
            this.StartListItem(listLevelFormat, paragraphFormat);
        }

        private int GetStyleId(ListStyle lst)
        {
            if (lst == null)
            {
                return 0;
            }
            int num;
            if (!this.styleIds.TryGetValue(lst, out num))
            {
                num = this.styleIds.Count + 1;
                this.styleIds.Add(lst, num);
            }
            return num;
        }

        /// <summary>
        /// Maps a level format to a list style type. Null means the level has no supported mapping,
        /// which makes IsSupportedLevel false. Legal numbering shares the decimal value, and an
        /// empty format shares the None value. A numbered style whose format fails
        /// NumberFormatRegex is unsupported.
        /// </summary>
        private static string GetListStyleType(ListLevelFormat llf)
        {
            if (llf.IsLegal)
            {
                return ResourceStrings.GetString(-1865402565);
            }
            if (llf.HasEmptyNumberFormat())
            {
                return ResourceStrings.GetString(-1865193199);
            }
            if (HtmlDocumentWriter.ListStateTracker.IsNumbered(llf.NumberStyle) && !HtmlDocumentWriter.ListStateTracker.NumberFormatRegex.IsMatch(llf.NumberFormat))
            {
                return null;
            }
            switch (llf.NumberStyle)
            {
            case NumberStyle.Decimal:
                return ResourceStrings.GetString(-1865402565);
            case NumberStyle.UpperRoman:
                return ResourceStrings.GetString(-1865340714);
            case NumberStyle.LowerRoman:
                return ResourceStrings.GetString(-1865340732);
            case NumberStyle.UpperLetter:
                return ResourceStrings.GetString(-1865339086);
            case NumberStyle.LowerLetter:
                return ResourceStrings.GetString(-1865339104);
            case NumberStyle.Bullet:
                // Picture bullets are unsupported. Text bullets are supported only for three
                // specific format strings.
                if (llf.BulletPicture != null)
                {
                    return null;
                }
                string key;
                if ((key = llf.NumberFormat) != null)
                {
                    if (!(key == ResourceStrings.GetString(-1865339106)))
                    {
                        if (!(key == ResourceStrings.GetString(-1865225308)))
                        {
                            if (key == ResourceStrings.GetString(-1865339131))
                            {
                                return ResourceStrings.GetString(-1865410691);
                            }
                        }
                        else
                        {
                            return ResourceStrings.GetString(-1865339023);
                        }
                    }
                    else
                    {
                        return ResourceStrings.GetString(-1865339124);
                    }
                }
                return null;
            case NumberStyle.None:
                return ResourceStrings.GetString(-1865193199);
            case NumberStyle.DecimalZero:
                return ResourceStrings.GetString(-1865339036);
            case NumberStyle.Chicago:
                return null;
            case NumberStyle.JapaneseCounting:
                return ResourceStrings.GetString(-1865339047);
            case NumberStyle.ChineseCounting:
            case NumberStyle.ChineseCountingThousand:
                return ResourceStrings.GetString(-1865338959);
            default:
                return null;
            }
        }

        private static bool IsNumbered(NumberStyle n)
        {
            switch (n)
            {
            case NumberStyle.Decimal:
            case NumberStyle.UpperRoman:
            case NumberStyle.LowerRoman:
            case NumberStyle.UpperLetter:
            case NumberStyle.LowerLetter:
            case NumberStyle.DecimalZero:
            case NumberStyle.JapaneseCounting:
            case NumberStyle.ChineseCounting:
            case NumberStyle.ChineseCountingThousand:
            case NumberStyle.DecimalEnclosedCircle:
                return true;
            default:
                return false;
            }
        }

        private void StartListItem(ListLevelFormat listLevelFormat, ParagraphFormat paragraphFormat)
        {
            this.writer.StartElement(ResourceStrings.GetString(-1865319199));
            if (!this.owner.options.IgnoreStyles)
            {
                // levels enumerates from the top of the stack, so Skip(1) gives the enclosing
                // list's indent. For example, an outer list at 36 and a nested paragraph at 72
                // give 36. A top-level list subtracts 0.
                double num = paragraphFormat.GetLeftIndentation() - (this.levels.Skip(1).FirstOrDefault<IndentEntry>()?.GetIndent() ?? 0.0);
                this.writer.WriteAttribute(ResourceStrings.GetString(-1865410237), ResourceStrings.GetString(-1865338961) + num.ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865409080));
            }
        }

        public void CloseAllLists()
        {
            while (this.levels.Count > 0)
            {
                this.CloseList();
            }
            this.currentStyle = null;
        }

        /// <summary>
        /// Each close ends the open item, then the list element, then removes that level's indent
        /// entry.
        /// </summary>
        private void CloseList()
        {
            this.EndListItem();
            this.writer.EndElement();
            this.levels.Pop();
        }

        private void EndListItem()
        {
            this.writer.EndElement();
        }
    }

    private sealed class IndentEntry
    {
        private double indent;

        public double GetIndent()
        {
            return this.indent;
        }

        public void SetIndent(double value)
        {
            this.indent = value;
        }
    }
}
