/*
 * Serializes a document body as a stream of RTF-style control words and groups through the writer,
 * walking blocks (paragraphs, tables, tables of entries) and then their inlines (runs, fields,
 * shapes, pictures, notes, bookmarks and preserved content), recursing wherever content holds
 * further blocks. Every command name comes from ResourceStrings. Styles, lists, fonts and colors
 * are written as integer indices looked up in dictionaries that a subclass must fill before body
 * writing starts. Tables are written row by row, and one MergedCellTracker array carries vertical
 * merges from each row to the next. A paragraph budget set in the constructor drops by one per
 * paragraph; when it runs out, the free-limit action stops writing, continues or throws.
 */
using GemBox.Document;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Drawing = GemBox.Document.Drawing;
using Tables = GemBox.Document.Tables;

/// <summary>
/// Abstract base that holds the shared writer, document, save options and index tables. Subclasses
/// reach that state through the protected accessor methods and drive output through the protected
/// Write methods.
/// </summary>
internal abstract class RtfBodyWriter
{
    private LatexWriter writer;

    private DocumentModel document;

    private RtfSaveOptions options;

    /// <summary>
    /// Paragraphs still allowed before the free-limit action fires. The value -1 means writing has
    /// stopped: WriteBlocks and WriteTableRow return at once when they see it. Values below -1 mean
    /// the limit was passed in trial mode, and writing goes on because the == -1 checks never match
    /// again.
    /// </summary>
    protected int remainingFreeParagraphs;

    /// <summary>
    /// List numbering state for the whole document, built once in the constructor. It supplies each
    /// list paragraph's ListItem in WriteParagraph and is passed to GetResultElements when field
    /// results are written.
    /// </summary>
    private ListItemMap listItemMap;

    /// <summary>
    /// Style to index tables, filled from outside through the accessors. Lookups use the dictionary
    /// indexer, so a style that was never registered throws KeyNotFoundException, and a registered
    /// negative index throws InvalidOperationException with a resource message.
    /// </summary>
    private Dictionary<CharacterStyle, int> characterStyleIndices = new Dictionary<CharacterStyle, int>();

    private Dictionary<ParagraphStyle, int> paragraphStyleIndices = new Dictionary<ParagraphStyle, int>();

    private Dictionary<Tables.TableStyle, int> tableStyleIndices = new Dictionary<Tables.TableStyle, int>();

    private Dictionary<ListStyle, int> listStyleIndices = new Dictionary<ListStyle, int>();

    /// <summary>
    /// Keyed by the object returned from ListFormat.GetListStyleOverrides() and read in
    /// WriteListFormat. The same indexer and negative-index rules as the style tables apply.
    /// </summary>
    private Dictionary<ListStyleOverrides, int> listIndices = new Dictionary<ListStyleOverrides, int>();

    /// <summary>
    /// Starts null and is assigned through the FontIndices(value) setter. WriteFonts skips any font
    /// name that has no entry, but calling TryGetValue on a table that was never set throws
    /// NullReferenceException.
    /// </summary>
    private Dictionary<string, int> fontIndices;

    /// <summary>
    /// Also starts null and must be set before any format is written. Every color lookup in this
    /// class goes through TryGetValue and quietly skips colors that are empty, missing or mapped to
    /// a negative index.
    /// </summary>
    private Dictionary<Color, int> colorIndices;

    private Dictionary<Picture, int> pictureIndices = new Dictionary<Picture, int>();

    /// <summary>
    /// Stores the shared objects, works out the paragraph budget from the document's license values
    /// and builds the list item map. The budget is fixed here for the whole write.
    /// </summary>
    public RtfBodyWriter(LatexWriter writer, DocumentModel document, RtfSaveOptions options)
    {
        this.writer = writer;
        this.document = document;
        this.options = options;
        // Budget is LicenseValueA − LicenseValueB − 130, or int.MaxValue when that is negative.
        // For example, A = 200 and B = 50 give 20 paragraphs, while A = 100 and B = 50 give -80,
        // which becomes int.MaxValue.
        if ((remainingFreeParagraphs = this.document.LicenseValueA - this.document.LicenseValueB - 130) < 0)
        {
            remainingFreeParagraphs = int.MaxValue;
        }
        // A checksum that differs from A×47 + B×59 overrides any budget worked out above and sets
        // it to 20. For example, A = 2 and B = 1 need a checksum of 153.
        if (document.LicenseChecksum != document.LicenseValueA * 47 + document.LicenseValueB * 59)
        {
            remainingFreeParagraphs = 20;
        }
        // Built once here, so list numbering reflects the document as it stood when the writer was
        // created.
        listItemMap = document.GetListItemMap(false);
    }

    protected Dictionary<string, int> FontIndices()
    {
        return fontIndices;
    }

    /// <summary>
    /// Setter paired with the getter above. This class never creates the font table itself, so a
    /// subclass has to supply it through this setter.
    /// </summary>
    protected void FontIndices(Dictionary<string, int> value)
    {
        fontIndices = value;
    }

    protected Dictionary<Color, int> ColorIndices()
    {
        return colorIndices;
    }

    /// <summary>
    /// Setter for the color table. It must be called before anything that writes colors:
    /// paragraphs, cells, characters or borders.
    /// </summary>
    protected void ColorIndices(Dictionary<Color, int> value)
    {
        colorIndices = value;
    }

    protected Dictionary<CharacterStyle, int> CharacterStyleIndices()
    {
        return characterStyleIndices;
    }

    protected Dictionary<ParagraphStyle, int> ParagraphStyleIndices()
    {
        return paragraphStyleIndices;
    }

    protected Dictionary<Tables.TableStyle, int> TableStyleIndices()
    {
        return tableStyleIndices;
    }

    protected Dictionary<ListStyle, int> ListStyleIndices()
    {
        return listStyleIndices;
    }

    protected Dictionary<ListStyleOverrides, int> ListIndices()
    {
        return listIndices;
    }

    protected Dictionary<Picture, int> PictureIndices()
    {
        return pictureIndices;
    }

    protected DocumentModel Document()
    {
        return document;
    }

    protected LatexWriter Writer()
    {
        return writer;
    }

    /// <summary>
    /// Dispatches each block by ElementType. Paragraphs use up the budget, tables are written one
    /// nesting level deeper, and tables of entries are written as fields. Any other block type is
    /// skipped without output.
    /// </summary>
    protected void WriteBlocks(IEnumerable<Block> blocks, int nestingLevel)
    {
        foreach (Block item in blocks)
        {
            // A stop set by an earlier paragraph, possibly in an outer or nested call, ends this
            // loop too. That way every level of recursion unwinds without writing more.
            if (remainingFreeParagraphs == -1)
            {
                return;
            }
            switch (item.ElementType)
            {
                case ElementType.Paragraph:
                    {
                        // Post-decrement, so previousRemaining holds the old value. With a budget
                        // of 20, paragraphs 1 to 20 bring the counter down to 0, and the 21st
                        // takes it from 0 to -1. That is the only step that triggers the action.
                        int previousRemaining = remainingFreeParagraphs--;
                        if (remainingFreeParagraphs == -1 && previousRemaining == 0)
                        {
                            // The action is resolved per document only when the limit is first
                            // hit, not on every paragraph.
                            FreeLimitReachedAction freeLimitReachedAction = ComponentInfo.GetFreeLimitReachedAction(document);
                            switch (freeLimitReachedAction)
                            {
                                // Stop returns before the paragraph is written and leaves the
                                // counter at -1. Every later WriteBlocks and WriteTableRow call
                                // then returns at once.
                                case FreeLimitReachedAction.Stop:
                                    return;
                                case FreeLimitReachedAction.ContinueAsTrial:
                                    // Moves the counter to -2 so the == -1 checks never match
                                    // again. Later paragraphs keep decrementing it below -1 and
                                    // are written normally.
                                    remainingFreeParagraphs--;
                                    break;
                                default:
                                    // Any other action aborts the save with
                                    // FreeLimitReachedException.
                                    throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
                            }
                        }
                        WriteParagraph((Paragraph)item, nestingLevel);
                        break;
                    }
                case ElementType.Table:
                    // A table in top-level flow (passed level 0) is written at level 1. A table
                    // inside one of its cells arrives with level 1 and becomes level 2.
                    WriteTable((Tables.Table)item, nestingLevel + 1);
                    break;
                case ElementType.TableOfEntries:
                    WriteTableOfEntries((TableOfEntries)item);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes the list number group, a paragraph reset, the paragraph format and any list
    /// reference, then character defaults, the paragraph-mark format and the inlines. Last comes
    /// the end-of-paragraph command, unless the paragraph closes a field or a table cell.
    /// </summary>
    protected void WriteParagraph(Paragraph paragraph, int nestingLevel)
    {
        ParagraphFormat paragraphFormat = paragraph.ParagraphFormat;
        ListFormat listFormat = paragraph.ListFormat;
        if (listFormat.IsList)
        {
            // The list number text goes in its own group ahead of the paragraph reset. It is taken
            // from the precomputed listItemMap rather than recomputed here.
            WriteListItem(listItemMap.GetItem(paragraph));
        }
        // Resets paragraph properties, so nothing from the previous paragraph carries into this
        // one before WriteParagraphFormat sets them again.
        writer.WriteCommand(ResourceStrings.GetString(-1864898110));
        WriteParagraphFormat(paragraphFormat, nestingLevel, paragraph.Parent as Tables.TableCell);
        if (listFormat.IsList)
        {
            // The paragraph's own list index and level come after WriteParagraphFormat. They
            // therefore follow, in the output, any list that the paragraph style wrote there.
            WriteListFormat(listFormat);
        }
        // Character defaults are written before the paragraph-mark format. WriteRun starts every
        // run with the same four commands.
        writer.WriteCommand(ResourceStrings.GetString(-1864898505));
        writer.WriteCommand(ResourceStrings.GetString(-1864899492));
        writer.WriteCommand(ResourceStrings.GetString(-1865223057), 0);
        writer.WriteCommand(ResourceStrings.GetString(-1864899520), 24);
        WriteCharacterFormat(paragraph.CharacterFormatForParagraphMark);
        WriteInlines(paragraph.Inlines);
        // The last paragraph inside a field writes no line break and no closing command. The
        // field's own group endings follow its inlines directly.
        if (paragraph.Parent is Field && paragraph == ElementExtensions.GetParentCollection(paragraph)[ElementExtensions.GetParentCollection(paragraph).Count - 1])
        {
            return;
        }
        // Inside a table cell, only the last paragraph skips the closing command, because
        // WriteCell writes the cell-end command right after the cell's blocks. Every other
        // paragraph gets a line break and the same closing command that WriteFieldContent and
        // WriteNestedRowDefinition use.
        if (!(paragraph.Parent is Tables.TableCell) || paragraph != ElementExtensions.GetParentCollection(paragraph)[ElementExtensions.GetParentCollection(paragraph).Count - 1])
        {
            writer.WriteLine();
            writer.WriteCommand(ResourceStrings.GetString(-1864897905));
        }
    }

    /// <summary>
    /// Puts the list item's generated inlines in one group with its own reset commands. The number
    /// text is therefore formatted apart from the paragraph that follows it.
    /// </summary>
    private void WriteListItem(ListItem listItem)
    {
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864898550));
        writer.WriteCommand(ResourceStrings.GetString(-1864898110));
        writer.WriteCommand(ResourceStrings.GetString(-1864898505));
        WriteInlines(listItem.Inlines);
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes paragraph properties in a fixed order: direction, nesting, style and style list,
    /// alignment, outline level, indents, spacing, flags, shading, borders and tabs. For a
    /// paragraph in a styled table it ends with the conditional table style formats. The cell
    /// argument is null outside tables, which turns the last part off.
    /// </summary>
    protected void WriteParagraphFormat(ParagraphFormat format, int nestingLevel, Tables.TableCell cell)
    {
        int value = 0;
        writer.WriteCommand(format.RightToLeft ? ResourceStrings.GetString(-1864899398) : ResourceStrings.GetString(-1864899401));
        // Level 0 writes no nesting commands, level 1 writes only the in-table command, and level
        // 2 or more also writes the level number. For example, a paragraph inside a table that
        // sits in another table's cell writes level 2.
        if (nestingLevel > 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864898501));
            if (nestingLevel > 1)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864898513), nestingLevel);
            }
        }
        if (format.Style != null)
        {
            // Throws KeyNotFoundException for a paragraph style that was never registered in
            // paragraphStyleIndices.
            int styleIndex = paragraphStyleIndices[format.Style];
            if (styleIndex < 0)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(-1864899411));
            }
            writer.WriteCommand(ResourceStrings.GetString(-1865225688), styleIndex);
            // A list defined by the paragraph style is written here. A list set on the paragraph
            // itself is written by WriteParagraph after this method returns.
            ListFormat listFormat = format.Style.ListFormat;
            if (listFormat.IsList)
            {
                WriteListFormat(listFormat);
            }
        }
        // Alignment is mapped together with the text direction. A null mapping writes no alignment
        // command.
        string alignment = DocumentEnumMappings.HorizontalAlignmentToString(format.GetAlignmentOption().GetValue(), format.RightToLeft);
        if (alignment != null)
        {
            writer.WriteCommand(alignment);
        }
        if (format.OutlineLevel != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899358), DocumentEnumMappings.OutlineLevelToInt(format.OutlineLevel));
        }
        // Each indent is written only when its twip conversion is non-zero, so a zero indent never
        // appears in the output.
        if ((value = UnitConverter.Convert(format.GetLeftIndentation(), MeasureUnit2.Twips)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865319199), value);
        }
        if ((value = UnitConverter.Convert(format.RightIndentation, MeasureUnit2.Twips)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899361), value);
        }
        // The first-line indent is the negated hanging indent: a hanging indent of h is written as
        // −h. A negative hanging value is written as a positive first-line indent.
        if ((value = UnitConverter.Convert(format.GetHangingIndentation() * -1.0, MeasureUnit2.Twips)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865266305), value);
        }
        if (format.MirrorIndents)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899386));
        }
        WriteSpacing(format);
        if (format.NoSpaceBetweenParagraphsOfSameStyle)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901834));
        }
        if (format.KeepWithNext)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901856));
        }
        if (format.KeepLinesTogether)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901868));
        }
        if (format.PageBreakBefore)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901863));
        }
        // Widow control is always written as one of two commands. The flags above it are written
        // only when set.
        writer.WriteCommand(format.WidowControl ? ResourceStrings.GetString(-1864901766) : ResourceStrings.GetString(-1864901876));
        if (format.GetSuppressAutoHyphens())
        {
            // Suppressed automatic hyphenation writes its command with value 0; otherwise nothing
            // is written.
            writer.WriteCommand(ResourceStrings.GetString(-1864901782), 0);
        }
        // Shading is written only when the color is non-empty, present in the color table and
        // mapped to a non-negative index. Every color command in this class uses the same
        // three-part test.
        if (!format.BackgroundColor.IsEmpty && ColorIndices().TryGetValue(format.BackgroundColor, out var colorIndex) && colorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864898554), colorIndex);
        }
        WriteParagraphBorders(format.Borders);
        if (format.Tabs.Count > 0)
        {
            foreach (TabStop tab in format.Tabs)
            {
                WriteTabStop(tab);
            }
        }
        // Walks cell → row → table and yields null outside a table or when a parent link is
        // missing.
        Tables.Table table = cell?.Parent?.Parent;
        if (table != null)
        {
            Tables.TableFormat tableFormat = table.TableFormat;
            if (tableFormat.Style != null)
            {
                // Writes one command per conditional format of the table style that applies to
                // this cell under the table's style options. The table style index follows these
                // commands.
                foreach (Tables.TableStyleFormat item in tableFormat.Style.GetConditionalFormats(tableFormat.StyleOptions, cell))
                {
                    writer.WriteCommand(DocumentEnumMappings.TableStyleFormatTypeToString(item.FormatType));
                }
                // The table style must be registered, under the same indexer and negative-index
                // rules as paragraph styles.
                int tableStyleIndex = tableStyleIndices[tableFormat.Style];
                if (tableStyleIndex < 0)
                {
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864901796));
                }
                writer.WriteCommand(ResourceStrings.GetString(-1864901739), tableStyleIndex);
            }
        }
    }

    /// <summary>
    /// Space before, space after and their auto flags are always written, even when zero or false.
    /// </summary>
    private void WriteSpacing(ParagraphFormat format)
    {
        writer.WriteCommand(ResourceStrings.GetString(-1864901733), UnitConverter.Convert(format.SpaceBefore, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864901758), format.SpaceBeforeAuto ? 1 : 0);
        writer.WriteCommand(ResourceStrings.GetString(-1865323459), UnitConverter.Convert(format.SpaceAfter, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864901643), format.SpaceAfterAuto ? 1 : 0);
        LineSpacingRule lineSpacingRule = format.LineSpacingRule;
        int value = 0;
        // The sign of the value encodes the rule: AtLeast is positive twips, Exactly is negative
        // twips and Multiple is converted to Lines units. Any other rule writes 0. The rule itself
        // is written afterwards as an int from DocumentEnumMappings.
        switch (lineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
                value = UnitConverter.Convert(format.LineSpacing, MeasureUnit2.Twips);
                break;
            case LineSpacingRule.Exactly:
                value = UnitConverter.Convert(format.LineSpacing, MeasureUnit2.Twips) * -1;
                break;
            case LineSpacingRule.Multiple:
                value = UnitConverter.Convert(format.LineSpacing, MeasureUnit2.Lines);
                break;
        }
        writer.WriteCommand(ResourceStrings.GetString(-1865288840), value);
        writer.WriteCommand(ResourceStrings.GetString(-1864901640), DocumentEnumMappings.LineSpacingRuleToInt(lineSpacingRule));
    }

    /// <summary>
    /// Writes every border the MultipleBorders has a value for. Sides with no border write nothing.
    /// </summary>
    private void WriteParagraphBorders(MultipleBorders borders)
    {
        foreach (SingleBorderType supportedBorderType in borders.SupportedBorderTypes)
        {
            SingleBorder? singleBorder = borders.GetBorder(supportedBorderType);
            if (singleBorder.HasValue)
            {
                // Only border types at or before Bottom in the enum order get a side label
                // command. Other supported types go straight to WriteBorder.
                if (supportedBorderType <= SingleBorderType.Bottom)
                {
                    writer.WriteCommand(DocumentEnumMappings.SingleBorderTypeToLabel(supportedBorderType));
                }
                WriteBorder(singleBorder.Value);
            }
        }
    }

    /// <summary>
    /// Writes the list index and level number for a list paragraph; a non-list format writes
    /// nothing.
    /// </summary>
    private void WriteListFormat(ListFormat listFormat)
    {
        if (listFormat.IsList)
        {
            // The overrides object is the lookup key. A list whose overrides were never registered
            // throws KeyNotFoundException.
            int listIndex = listIndices[listFormat.GetListStyleOverrides()];
            if (listIndex < 0)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(-1864901653));
            }
            writer.WriteCommand(ResourceStrings.GetString(-1864897896), listIndex);
            writer.WriteCommand(ResourceStrings.GetString(-1865404415), listFormat.ListLevelNumber);
        }
    }

    /// <summary>
    /// Writes one tab stop. The alignment command and leader come first when needed, and the
    /// position always comes last.
    /// </summary>
    private void WriteTabStop(TabStop tabStop)
    {
        // A bar tab is a single command carrying the position, with no alignment or leader.
        if (tabStop.Alignment == TabStopAlignment.Bar)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864960850), UnitConverter.Convert(tabStop.Position, MeasureUnit2.Twips));
            return;
        }
        // Left alignment, and any other value not listed here, writes no alignment command.
        switch (tabStop.Alignment)
        {
            case TabStopAlignment.Center:
            case TabStopAlignment.Right:
            case TabStopAlignment.Decimal:
                writer.WriteCommand(DocumentEnumMappings.TabStopAlignmentToString(tabStop.Alignment));
                break;
        }
        // The leader is written only for a non-zero enum value.
        if (tabStop.Leader != 0)
        {
            writer.WriteCommand(DocumentEnumMappings.TabStopLeaderToString(tabStop.Leader));
        }
        writer.WriteCommand(ResourceStrings.GetString(-1865005534), UnitConverter.Convert(tabStop.Position, MeasureUnit2.Twips));
    }

    /// <summary>
    /// Writes every row that has cells, sharing one merge tracker array, and then resets paragraph
    /// state for the content that follows the table.
    /// </summary>
    private void WriteTable(Tables.Table table, int nestingLevel)
    {
        // A table whose rows all lack cells writes nothing at all, not even the closing reset.
        if (!table.Rows.Any((Tables.TableRow row) => row.Cells.Count > 0))
        {
            return;
        }
        MergedCellTracker[] mergedCells = null;
        int columnCount = 0;
        for (int i = 0; i < table.Rows.Count; i++)
        {
            // The column count comes from the first row only, as the sum of its cells' ColumnSpan.
            // For example, cells spanning 2 and 1 give three tracker slots, and every row, wider
            // or narrower, walks those three slots.
            if (i == 0)
            {
                foreach (Tables.TableCell cell in table.Rows[i].Cells)
                {
                    columnCount += cell.ColumnSpan;
                }
                mergedCells = new MergedCellTracker[columnCount];
            }
            Tables.TableRow tableRow = table.Rows[i];
            // Rows with no cells are skipped, so they neither write output nor advance the merge
            // trackers.
            if (tableRow.Cells.Count > 0)
            {
                WriteTableRow(tableRow, nestingLevel, mergedCells);
            }
        }
        // After the last row, resets paragraph state and restores the enclosing nesting level,
        // nestingLevel − 1. That is plain flow (0) for a top-level table, or level 1 for a table
        // nested one deep.
        writer.WriteCommand(ResourceStrings.GetString(-1864898110));
        writer.WriteCommand(ResourceStrings.GetString(-1864899401));
        int outerLevel = nestingLevel - 1;
        if (outerLevel > 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864898501));
            if (outerLevel > 1)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864898513), outerLevel);
            }
        }
    }

    /// <summary>
    /// Writes one row in four steps: the row definition (top level only), the cell contents walked
    /// by column, the closing definitions, and then a second column walk that updates the merge
    /// trackers for the next row.
    /// </summary>
    private void WriteTableRow(Tables.TableRow row, int nestingLevel, MergedCellTracker[] mergedCells)
    {
        // Returns at once if the paragraph limit stopped writing during an earlier row or cell.
        if (remainingFreeParagraphs == -1)
        {
            return;
        }
        // Top-level rows write their definition before the cells. Nested rows write theirs after
        // the cells, in WriteNestedRowDefinition.
        if (nestingLevel <= 1)
        {
            WriteRowDefinition(row, mergedCells);
        }
        // An empty first cell would make WriteBlocks write no paragraph reset. One is written here
        // instead, with the same nesting commands that WriteParagraphFormat uses.
        if (row.Cells[0].Blocks.Count == 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864898110));
            writer.WriteCommand(ResourceStrings.GetString(-1864899401));
            if (nestingLevel > 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864898501));
                if (nestingLevel > 1)
                {
                    writer.WriteCommand(ResourceStrings.GetString(-1864898513), nestingLevel);
                }
            }
        }
        int cellIndex = 0;
        int column = 0;
        // Walks columns, not cells. The column advances by each cell's ColumnSpan, while cellIndex
        // advances only when a slot of this row is used.
        while (column < mergedCells.Length)
        {
            // A column still covered by a cell merged from an earlier row gets a new empty
            // TableCell. The walk then skips the columns that merged cell spans, without using a
            // cell from this row.
            if (mergedCells[column] != null && mergedCells[column].GetRowSpanRemaining() > 1)
            {
                WriteCell(new Tables.TableCell(document), nestingLevel);
                column += mergedCells[column].GetCell().ColumnSpan;
                continue;
            }
            // In rows shorter than the column count, each leftover column advances by one and
            // nothing is written for it.
            if (cellIndex < row.Cells.Count)
            {
                WriteCell(row.Cells[cellIndex], nestingLevel);
                column += row.Cells[cellIndex].ColumnSpan;
            }
            else
            {
                column++;
            }
            cellIndex++;
        }
        writer.WriteLine();
        if (nestingLevel > 1)
        {
            WriteNestedRowDefinition(row, mergedCells);
        }
        else
        {
            // The first row of a top-level table writes its definition a second time, after its
            // cells and before the row-end command. The trackers are not updated until the end of
            // this method, so both definitions match.
            if (row == row.Parent.Rows[0])
            {
                WriteRowDefinition(row, mergedCells);
            }
            writer.WriteCommand(ResourceStrings.GetString(-1864898089));
            writer.WriteLine();
        }
        cellIndex = 0;
        int i = 0;
        // This second walk steps through the columns exactly like the first, so each tracker slot
        // lines up with the cell that was written there.
        while (i < mergedCells.Length)
        {
            if (mergedCells[i] != null && mergedCells[i].GetRowSpanRemaining() > 1)
            {
                // Counts down a vertical merge. A cell with RowSpan 3 in row 0 starts at 3. Rows 1
                // and 2 see a value above 1, write empty cells and decrement it to 2 and then 1.
                // Row 3 sees 1 and uses its own cell again.
                mergedCells[i].DecrementRowSpan();
                i += mergedCells[i].GetCell().ColumnSpan;
                continue;
            }
            if (cellIndex < row.Cells.Count)
            {
                // A new vertical merge starts in this slot. A finished tracker left at 1 in the
                // same slot is replaced.
                if (row.Cells[cellIndex].RowSpan > 1)
                {
                    mergedCells[i] = new MergedCellTracker(row.Cells[cellIndex]);
                }
                i += row.Cells[cellIndex].ColumnSpan;
            }
            else
            {
                i++;
            }
            cellIndex++;
        }
    }

    /// <summary>
    /// Writes the row-start command, the table-wide format without band sizes, the row format, and
    /// then one cell definition per column slot.
    /// </summary>
    private void WriteRowDefinition(Tables.TableRow row, MergedCellTracker[] mergedCells)
    {
        writer.WriteCommand(ResourceStrings.GetString(-1864897888));
        WriteTableFormat(row.Parent.TableFormat, false);
        WriteRowFormat(row.RowFormat);
        writer.WriteLine();
        WriteCellDefinitions(row, mergedCells);
    }

    /// <summary>
    /// A nested row puts the same definition into a group opened with an option keyword and closed
    /// by its own command. A second group follows with the paragraph-end command. The whole block
    /// comes after the row's cells.
    /// </summary>
    private void WriteNestedRowDefinition(Tables.TableRow row, MergedCellTracker[] mergedCells)
    {
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864897827));
        writer.WriteCommand(ResourceStrings.GetString(-1864897888));
        WriteTableFormat(row.Parent.TableFormat, false);
        WriteRowFormat(row.RowFormat);
        writer.WriteLine();
        WriteCellDefinitions(row, mergedCells);
        writer.WriteCommand(ResourceStrings.GetString(-1864897813));
        writer.WriteEndGroup();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864902100));
        writer.WriteCommand(ResourceStrings.GetString(-1864897905));
        writer.WriteEndGroup();
        writer.WriteLine();
    }

    /// <summary>
    /// Writes the cell's blocks at the row's nesting level, then a cell-end command. Top-level
    /// cells (level 1 or below) and nested cells use different cell-end commands.
    /// </summary>
    private void WriteCell(Tables.TableCell cell, int nestingLevel)
    {
        WriteBlocks(cell.Blocks, nestingLevel);
        writer.WriteCommand((nestingLevel <= 1) ? ResourceStrings.GetString(-1864897818) : ResourceStrings.GetString(-1864897803));
    }

    /// <summary>
    /// Writes table-wide properties: style and style options, width, alignment, indent, borders,
    /// positioning, default padding and spacing, autofit, and optionally band sizes.
    /// </summary>
    protected void WriteTableFormat(Tables.TableFormat format, bool writeBandSize)
    {
        int value = 0;
        if (format.Style != null)
        {
            int styleIndex = tableStyleIndices[format.Style];
            if (styleIndex < 0)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(-1864901796));
            }
            writer.WriteCommand(ResourceStrings.GetString(-1865327700), styleIndex);
            // Each enabled style option adds a flag. For banded rows and banded columns the logic
            // is reversed: the flag is written when the option is off.
            if (Tables.TableStyleFormatCollection.HasOption(format.StyleOptions, Tables.TableStyleOptions.FirstRow))
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902119));
            }
            if (Tables.TableStyleFormatCollection.HasOption(format.StyleOptions, Tables.TableStyleOptions.LastRow))
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902026));
            }
            if (Tables.TableStyleFormatCollection.HasOption(format.StyleOptions, Tables.TableStyleOptions.FirstColumn))
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902045));
            }
            if (Tables.TableStyleFormatCollection.HasOption(format.StyleOptions, Tables.TableStyleOptions.LastColumn))
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902064));
            }
            if (!Tables.TableStyleFormatCollection.HasOption(format.StyleOptions, Tables.TableStyleOptions.BandedRows))
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902067));
            }
            if (!Tables.TableStyleFormatCollection.HasOption(format.StyleOptions, Tables.TableStyleOptions.BandedColumns))
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864901960));
            }
        }
        // Width is written only when it is not the Auto value. WriteTableWidth handles the units.
        if (format.PreferredWidth != Tables.TableWidth.Auto)
        {
            WriteTableWidth(ResourceStrings.GetString(-1864897848), ResourceStrings.GetString(-1864898265), format.PreferredWidth);
        }
        if (format.Alignment != 0)
        {
            writer.WriteCommand(DocumentEnumMappings.HorizontalAlignmentToKeyword(format.Alignment));
        }
        // The left indent is followed by a unit command with value 3, the same value the padding
        // and spacing commands below use.
        if ((value = UnitConverter.Convert(format.IndentFromLeft, MeasureUnit2.Twips)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901997), value);
            writer.WriteCommand(ResourceStrings.GetString(-1864902010), 3);
        }
        WriteTableBorders(format.Borders);
        if (format.HasPositioning())
        {
            WriteTablePositioning(format.Positioning);
        }
        // Padding is written only when it differs from Padding.None. Each side is a unit command
        // with 3 followed by the twip value, in the order top, left, bottom, right.
        Padding defaultCellPadding = format.DefaultCellPadding;
        if (defaultCellPadding != Padding.None)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864897059), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897145), UnitConverter.Convert(defaultCellPadding.Top, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864897029), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897117), UnitConverter.Convert(defaultCellPadding.Left, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864897074), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897143), UnitConverter.Convert(defaultCellPadding.Bottom, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864897044), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897131), UnitConverter.Convert(defaultCellPadding.Right, MeasureUnit2.Twips));
        }
        // A single spacing value is repeated for all four sides, each preceded by its own unit
        // command.
        if ((value = UnitConverter.Convert(format.DefaultCellSpacing, MeasureUnit2.Twips)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864897425), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897515), value);
            writer.WriteCommand(ResourceStrings.GetString(-1864897525), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897473), value);
            writer.WriteCommand(ResourceStrings.GetString(-1864897455), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897512), value);
            writer.WriteCommand(ResourceStrings.GetString(-1864897411), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897502), value);
        }
        if (format.AutomaticallyResizeToFitContents)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901899), 1);
        }
        // Band sizes are written only when the caller asks for them. Both row-definition paths in
        // this class pass false.
        if (writeBandSize)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864896586), format.RowBandSize);
            writer.WriteCommand(ResourceStrings.GetString(-1864896602), format.ColumnBandSize);
        }
    }

    /// <summary>
    /// Writes each table border that exists. Only types at or before InsideVertical in the enum
    /// order get a keyword, and each border is followed by WriteTab.
    /// </summary>
    private void WriteTableBorders(MultipleBorders borders)
    {
        foreach (SingleBorderType supportedBorderType in borders.SupportedBorderTypes)
        {
            SingleBorder? singleBorder = borders.GetBorder(supportedBorderType);
            if (singleBorder.HasValue)
            {
                if (supportedBorderType <= SingleBorderType.InsideVertical)
                {
                    writer.WriteCommand(DocumentEnumMappings.SingleBorderTypeToKeyword(supportedBorderType));
                }
                WriteBorder(singleBorder.Value);
                writer.WriteTab();
            }
        }
    }

    /// <summary>
    /// Writes floating-table placement: the horizontal and vertical anchor and offset, then the
    /// distance from surrounding text.
    /// </summary>
    private void WriteTablePositioning(Tables.TablePositioning positioning)
    {
        HorizontalPosition horizontalPosition = positioning.HorizontalPosition;
        // Anchor commands are left out for Column horizontally and for the zero enum value
        // vertically.
        if (horizontalPosition.RelativeTo != HorizontalPositionAnchor.Column)
        {
            writer.WriteCommand(DocumentEnumMappings.HorizontalPositionAnchorToString(horizontalPosition.RelativeTo));
        }
        // PositionType 0 writes an absolute offset in twips. Any other type writes a named
        // position command, and Value is not used.
        if (horizontalPosition.PositionType == 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864896890), UnitConverter.Convert(horizontalPosition.Value, MeasureUnit2.Twips));
        }
        else
        {
            writer.WriteCommand(DocumentEnumMappings.HorizontalPositionTypeToString(horizontalPosition.PositionType));
        }
        VerticalPosition verticalPosition = positioning.VerticalPosition;
        if (verticalPosition.RelativeTo != 0)
        {
            writer.WriteCommand(DocumentEnumMappings.VerticalPositionAnchorToString(verticalPosition.RelativeTo));
        }
        if (verticalPosition.PositionType == 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864897280), UnitConverter.Convert(verticalPosition.Value, MeasureUnit2.Twips));
        }
        else
        {
            writer.WriteCommand(DocumentEnumMappings.VerticalPositionTypeToString(verticalPosition.PositionType));
        }
        // All four distances from surrounding text are always written, even when zero.
        Padding distanceFromSurroundingText = positioning.DistanceFromSurroundingText;
        writer.WriteCommand(ResourceStrings.GetString(-1864897190), UnitConverter.Convert(distanceFromSurroundingText.Top, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864897167), UnitConverter.Convert(distanceFromSurroundingText.Left, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864897208), UnitConverter.Convert(distanceFromSurroundingText.Bottom, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864897170), UnitConverter.Convert(distanceFromSurroundingText.Right, MeasureUnit2.Twips));
    }

    /// <summary>
    /// Writes the row height, the keep-together flag and the repeat-header flag for one row.
    /// </summary>
    protected void WriteRowFormat(Tables.TableRowFormat format)
    {
        Tables.TableRowHeight height = format.Height;
        // The sign encodes the rule: Auto writes 0, AtLeast writes positive twips and Exact writes
        // negative twips. Any other rule writes no height command.
        switch (height.Rule)
        {
            case Tables.TableRowHeightRule.Auto:
                writer.WriteCommand(ResourceStrings.GetString(-1864896525), 0);
                break;
            case Tables.TableRowHeightRule.AtLeast:
                writer.WriteCommand(ResourceStrings.GetString(-1864896525), UnitConverter.Convert(height.Value, MeasureUnit2.Twips));
                break;
            case Tables.TableRowHeightRule.Exact:
                writer.WriteCommand(ResourceStrings.GetString(-1864896525), UnitConverter.Convert(height.Value, MeasureUnit2.Twips) * -1);
                break;
        }
        // The command is written when breaking across pages is not allowed.
        if (!format.AllowBreakAcrossPages)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864896520));
        }
        if (format.RepeatOnEachPage)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864896533));
        }
    }

    /// <summary>
    /// Writes one cell definition per column slot, using the same walk as WriteTableRow so that
    /// definitions and written cells pair up one to one. Each definition ends with the cumulative
    /// right edge of its cell.
    /// </summary>
    private void WriteCellDefinitions(Tables.TableRow row, MergedCellTracker[] mergedCells)
    {
        // Running right edge. Cell widths of 100, 150 and 50 give edges at 100, 250 and 300, each
        // converted to twips.
        double cellRight = 0.0;
        int cellIndex = 0;
        int i = 0;
        while (i < mergedCells.Length)
        {
            Tables.TableCell tableCell = null;
            // For a slot covered by a merge from above, writes the continuation merge state and
            // reuses the origin cell's format and width.
            if (mergedCells[i] != null && mergedCells[i].GetRowSpanRemaining() > 1)
            {
                writer.WriteCommand(DocumentEnumMappings.CellMergeStateToString(CellMergeState.MergedWithPrecedingCell));
                tableCell = mergedCells[i].GetCell();
                cellRight += TableLayoutHelper.GetCellWidth(mergedCells[i].GetCell());
                i += mergedCells[i].GetCell().ColumnSpan;
            }
            else
            {
                if (cellIndex < row.Cells.Count)
                {
                    Tables.TableCell currentCell = row.Cells[cellIndex];
                    // A cell whose own RowSpan is above 1 writes the merge-start state.
                    if (currentCell.RowSpan > 1)
                    {
                        writer.WriteCommand(DocumentEnumMappings.CellMergeStateToString(CellMergeState.FirstCellInMergeRange));
                    }
                    tableCell = currentCell;
                    cellRight += TableLayoutHelper.GetCellWidth(currentCell);
                    i += currentCell.ColumnSpan;
                }
                else
                {
                    // Past the row's last cell, no definition is written and no width is added, so
                    // the right edge does not move.
                    tableCell = null;
                    i++;
                }
                cellIndex++;
            }
            if (tableCell != null)
            {
                WriteCellFormat(tableCell, tableCell.CellFormat, row.Parent.TableFormat);
                writer.WriteCommand(ResourceStrings.GetString(-1864896977), UnitConverter.Convert(cellRight, MeasureUnit2.Twips));
                writer.WriteLine();
            }
        }
    }

    /// <summary>
    /// Writes one cell's alignment, padding, wrap and fit flags, borders, shading, text direction
    /// and width.
    /// </summary>
    private void WriteCellFormat(Tables.TableCell cell, Tables.TableCellFormat format, Tables.TableFormat tableFormat)
    {
        // Vertical alignment and text direction are written only for non-zero enum values.
        if (format.VerticalAlignment != 0)
        {
            writer.WriteCommand(DocumentEnumMappings.VerticalAlignmentToString(format.VerticalAlignment));
        }
        Padding padding = format.Padding;
        if (padding != Padding.None)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864897377), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897469), UnitConverter.Convert(padding.Top, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864897293), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897351), UnitConverter.Convert(padding.Left, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864897307), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897364), UnitConverter.Convert(padding.Bottom, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864897407), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897354), UnitConverter.Convert(padding.Right, MeasureUnit2.Twips));
        }
        if (!format.WrapText)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901915));
        }
        if (format.FitText)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901930));
        }
        // Missing cell borders fall back to the table's borders; see WriteCellBorders.
        WriteCellBorders(cell, format.Borders, tableFormat.Borders);
        if (!format.BackgroundColor.IsEmpty && ColorIndices().TryGetValue(format.BackgroundColor, out var colorIndex) && colorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901946), colorIndex);
        }
        if (format.TextDirection != 0)
        {
            writer.WriteCommand(DocumentEnumMappings.TableCellTextDirectionToString(format.TextDirection));
        }
        // An explicit preferred width wins and ends the method, skipping the column fallback
        // below.
        if (format.PreferredWidth != Tables.TableWidth.Auto)
        {
            WriteTableWidth(ResourceStrings.GetString(-1864898264), ResourceStrings.GetString(-1864898297), format.PreferredWidth);
            return;
        }
        // Without an explicit width, uses the table column's preferred width when the column index
        // is in range and the width is positive. That width is always written in points.
        Tables.TableColumnCollection tableColumnCollection = cell.Parent?.Parent?.Columns;
        if (tableColumnCollection != null && cell.GetColumnIndex() >= 0 && cell.GetColumnIndex() < tableColumnCollection.Count)
        {
            double width = tableColumnCollection[cell.GetColumnIndex()]?.PreferredWidth ?? 0.0;
            if (width > 0.0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864898264), DocumentEnumMappings.TableWidthUnitToInt(Tables.TableWidthUnit.Point));
                writer.WriteCommand(ResourceStrings.GetString(-1864898297), UnitConverter.Convert(width, MeasureUnit2.Twips));
            }
        }
    }

    /// <summary>
    /// Style-level counterpart of WriteCellFormat. It uses a different command set, has no fallback
    /// to table borders or column widths, and writes borders through WriteCellStyleBorders.
    /// </summary>
    protected void WriteCellProperties(Tables.TableCellFormat format)
    {
        if (format.VerticalAlignment != 0)
        {
            writer.WriteCommand(DocumentEnumMappings.VerticalAlignmentToLabel(format.VerticalAlignment));
        }
        Padding padding = format.Padding;
        if (padding != Padding.None)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899719), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864899789), UnitConverter.Convert(padding.Top, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864899809), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897321), UnitConverter.Convert(padding.Left, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864899754), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864899807), UnitConverter.Convert(padding.Bottom, MeasureUnit2.Twips));
            writer.WriteCommand(ResourceStrings.GetString(-1864899828), 3);
            writer.WriteCommand(ResourceStrings.GetString(-1864897339), UnitConverter.Convert(padding.Right, MeasureUnit2.Twips));
        }
        if (!format.WrapText)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864901944));
        }
        WriteCellStyleBorders(format.Borders);
        Color backgroundColor = format.BackgroundColor;
        if (!backgroundColor.IsEmpty && ColorIndices().TryGetValue(format.BackgroundColor, out var colorIndex) && colorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902343), colorIndex);
        }
        if (format.PreferredWidth != Tables.TableWidth.Auto)
        {
            WriteTableWidth(ResourceStrings.GetString(-1864898296), ResourceStrings.GetString(-1864898205), format.PreferredWidth);
        }
    }

    /// <summary>
    /// Writes the cell's borders side by side, taking any side the cell lacks from the table.
    /// </summary>
    private void WriteCellBorders(Tables.TableCell cell, MultipleBorders cellBorders, MultipleBorders tableBorders)
    {
        foreach (SingleBorderType supportedBorderType in cellBorders.SupportedBorderTypes)
        {
            SingleBorder? singleBorder = cellBorders.GetBorder(supportedBorderType);
            if (!singleBorder.HasValue)
            {
                // A missing side uses the table's outer border at the table edge and its inside
                // border elsewhere. In a 3-row table, a cell at row 1 with RowSpan 2 gives 1 + 2 =
                // 3, so its bottom uses the table's Bottom border.
                switch (supportedBorderType)
                {
                    case SingleBorderType.Top:
                        singleBorder = tableBorders.GetBorder((cell.GetRowIndex() == 0) ? SingleBorderType.Top : SingleBorderType.InsideHorizontal);
                        break;
                    case SingleBorderType.Bottom:
                        singleBorder = tableBorders.GetBorder((cell.GetRowIndex() + cell.RowSpan == cell.Parent.Parent.GetRowCount()) ? SingleBorderType.Bottom : SingleBorderType.InsideHorizontal);
                        break;
                    case SingleBorderType.Left:
                        singleBorder = tableBorders.GetBorder((cell.GetColumnIndex() == 0) ? SingleBorderType.Left : SingleBorderType.InsideVertical);
                        break;
                    case SingleBorderType.Right:
                        singleBorder = tableBorders.GetBorder((cell.GetColumnIndex() + cell.ColumnSpan == cell.Parent.Parent.GetColumnCount()) ? SingleBorderType.Right : SingleBorderType.InsideVertical);
                        break;
                }
            }
            // A side with no border on either the cell or the table writes nothing.
            if (!singleBorder.HasValue)
            {
                continue;
            }
            // A side label is written only for types at or before Bottom and for the two
            // diagonals. Other supported types write just the border.
            if (supportedBorderType <= SingleBorderType.Bottom || supportedBorderType == SingleBorderType.DiagonalDown || supportedBorderType == SingleBorderType.DiagonalUp)
            {
                writer.WriteCommand(DocumentEnumMappings.SingleBorderTypeToTableKeyword(supportedBorderType));
            }
            WriteBorder(singleBorder.Value);
            writer.WriteTab();
        }
    }

    /// <summary>
    /// Like WriteCellBorders but with no table fallback, labelled through
    /// SingleBorderTypeToXmlName.
    /// </summary>
    private void WriteCellStyleBorders(MultipleBorders borders)
    {
        foreach (SingleBorderType supportedBorderType in borders.SupportedBorderTypes)
        {
            SingleBorder? singleBorder = borders.GetBorder(supportedBorderType);
            if (singleBorder.HasValue)
            {
                if (supportedBorderType <= SingleBorderType.Bottom || supportedBorderType == SingleBorderType.DiagonalDown || supportedBorderType == SingleBorderType.DiagonalUp)
                {
                    writer.WriteCommand(DocumentEnumMappings.SingleBorderTypeToXmlName(supportedBorderType));
                }
                WriteBorder(singleBorder.Value);
                writer.WriteTab();
            }
        }
    }

    /// <summary>
    /// Writes the unit command and then the value command for one width.
    /// </summary>
    private void WriteTableWidth(string unitCommand, string valueCommand, Tables.TableWidth width)
    {
        // A zero-valued unit writes nothing. Point widths are converted to twips, and Percentage
        // values are multiplied by 50 and rounded, so 50 becomes 2500 and 12.5 becomes 625. Any
        // other unit writes only the unit command.
        if (width.Unit != 0)
        {
            writer.WriteCommand(unitCommand, DocumentEnumMappings.TableWidthUnitToInt(width.Unit));
            switch (width.Unit)
            {
                case Tables.TableWidthUnit.Point:
                    writer.WriteCommand(valueCommand, UnitConverter.Convert(width.Value, MeasureUnit2.Twips));
                    break;
                case Tables.TableWidthUnit.Percentage:
                    writer.WriteCommand(valueCommand, (int)Math.Round(width.Value * 50.0));
                    break;
            }
        }
    }

    /// <summary>
    /// Written in field form: an instruction option group holds the field type name and the
    /// instruction text, and a result option group holds the entry blocks at nesting level 0.
    /// </summary>
    private void WriteTableOfEntries(TableOfEntries tableOfEntries)
    {
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864897567));
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864898619));
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864902377));
        // The same character defaults that open a run.
        writer.WriteCommand(ResourceStrings.GetString(-1865223057), 0);
        writer.WriteCommand(ResourceStrings.GetString(-1864899520), 24);
        // The field type name is written only for a non-zero type, separated from the instruction
        // text by a tab.
        if (tableOfEntries.FieldType != 0)
        {
            writer.WriteText(DocumentEnumMappings.FieldTypeToName(tableOfEntries.FieldType), false);
            writer.WriteTab();
        }
        writer.WriteText(tableOfEntries.InstructionText, false);
        writer.WriteEndGroup();
        writer.WriteEndGroup();
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864899017));
        WriteBlocks(tableOfEntries.Entries, 0);
        writer.WriteEndGroup();
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Dispatches each inline by ElementType. Types with no case here are skipped without output.
    /// </summary>
    private void WriteInlines(IEnumerable<Inline> inlines)
    {
        foreach (Inline item in inlines)
        {
            switch (item.ElementType)
            {
                case ElementType.Run:
                    {
                        Run run = (Run)item;
                        WriteRun(run);
                        break;
                    }
                case ElementType.SpecialCharacter:
                    WriteSpecialCharacter((SpecialCharacter)item);
                    break;
                case ElementType.Field:
                    WriteField((Field)item);
                    break;
                case ElementType.Hyperlink:
                    WriteHyperlink((Hyperlink)item);
                    break;
                case ElementType.Shape:
                    // Horizontal-line shapes go through WritePlaceholderShape, which writes fixed
                    // content. All other shapes go through WriteShape.
                    if (((Drawing.Shape)item).IsHorizontalLine())
                    {
                        WritePlaceholderShape((Drawing.DrawingElement)item);
                    }
                    else
                    {
                        WriteShape((Drawing.DrawingElement)item);
                    }
                    break;
                case ElementType.TextBox:
                    // Text boxes share the shape path, which also writes their blocks.
                    WriteShape((TextBox)item);
                    break;
                case ElementType.Picture:
                    WritePicture((Picture)item);
                    break;
                case ElementType.BookmarkStart:
                    WriteBookmarkStart((BookmarkStart)item);
                    break;
                case ElementType.BookmarkEnd:
                    WriteBookmarkEnd((BookmarkEnd)item);
                    break;
                case ElementType.Note:
                    WriteNote((Note)item);
                    break;
                case ElementType.PreservedInline:
                    WritePreservedInline((PreservedInline)item);
                    break;
            }
        }
    }

    /// <summary>
    /// Each run is its own group and resets character properties first, so formatting never carries
    /// from one run to the next.
    /// </summary>
    private void WriteRun(Run run)
    {
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864898505));
        writer.WriteCommand(ResourceStrings.GetString(-1864899492));
        writer.WriteCommand(ResourceStrings.GetString(-1865223057), 0);
        writer.WriteCommand(ResourceStrings.GetString(-1864899520), 24);
        WriteCharacterFormat(run.CharacterFormat);
        writer.WriteText(run.Text, false);
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes break, tab and note-mark characters as commands. Character types with no case here
    /// write nothing.
    /// </summary>
    private void WriteSpecialCharacter(SpecialCharacter specialCharacter)
    {
        switch (specialCharacter.CharacterType)
        {
            // Both line-break kinds use the same command, and CarriageReturn below uses it too.
            case SpecialCharacterType.LineBreak:
            case SpecialCharacterType.ClearedLineBreak:
                writer.WriteCommand(ResourceStrings.GetString(-1865406322));
                break;
            case SpecialCharacterType.PageBreak:
                writer.WriteCommand(ResourceStrings.GetString(-1865398442));
                break;
            case SpecialCharacterType.ColumnBreak:
                writer.WriteCommand(ResourceStrings.GetString(-1865398437));
                break;
            // A tab or note mark writes its character format just before the command, without
            // opening a group of its own.
            case SpecialCharacterType.Tab:
                WriteCharacterFormat(specialCharacter.CharacterFormat);
                writer.WriteCommand(ResourceStrings.GetString(-1865398515));
                break;
            case SpecialCharacterType.NoteMark:
                WriteCharacterFormat(specialCharacter.CharacterFormat);
                writer.WriteCommand(ResourceStrings.GetString(-1864899666));
                break;
            case SpecialCharacterType.CarriageReturn:
                writer.WriteCommand(ResourceStrings.GetString(-1865406322));
                break;
        }
    }

    /// <summary>
    /// Writes the full character format. Direction, font size and underline style are always
    /// written; the other properties appear only when set, non-empty or non-zero.
    /// </summary>
    protected void WriteCharacterFormat(CharacterFormat format)
    {
        int value = 0;
        writer.WriteCommand(format.RightToLeft ? ResourceStrings.GetString(-1864902377) : ResourceStrings.GetString(-1864899492));
        if (format.Style != null)
        {
            // The character style must be registered; the same indexer and negative-index rules as
            // the other style tables apply.
            int styleIndex = characterStyleIndices[format.Style];
            if (styleIndex < 0)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(-1864902373));
            }
            writer.WriteCommand(ResourceStrings.GetString(-1865397095), styleIndex);
        }
        WriteFonts(format.Fonts);
        // Size is converted to half points and is always written, even when zero.
        writer.WriteCommand(ResourceStrings.GetString(-1864899520), UnitConverter.Convert(format.Size, MeasureUnit2.HalfPts));
        if (format.Bold)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865222661));
        }
        if (format.Italic)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865222922));
        }
        Color fontColor = format.FontColor;
        if (!fontColor.IsEmpty && ColorIndices().TryGetValue(format.FontColor, out var fontColorIndex) && fontColorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902320), fontColorIndex);
        }
        // The fontColor local is reused for the shading, highlight and underline colors.
        fontColor = format.GetShadingColor();
        if (!fontColor.IsEmpty && ColorIndices().TryGetValue(format.GetShadingColor(), out var shadingColorIndex) && shadingColorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902329), shadingColorIndex);
        }
        fontColor = format.HighlightColor;
        if (!fontColor.IsEmpty && ColorIndices().TryGetValue(format.HighlightColor, out var highlightColorIndex) && highlightColorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865399681), highlightColorIndex);
        }
        if (format.Strikethrough)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865399549));
        }
        if (format.DoubleStrikethrough)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902327), 1);
        }
        if (format.Subscript)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865342546));
        }
        if (format.Superscript)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865341867));
        }
        if (format.AllCaps)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865397100));
        }
        if (format.SmallCaps)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902213));
        }
        if (format.Hidden)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865225537));
        }
        // Underline style is written for every run, including the zero value.
        writer.WriteCommand(DocumentEnumMappings.UnderlineTypeToString(format.UnderlineStyle));
        fontColor = format.UnderlineColor;
        if (!fontColor.IsEmpty && ColorIndices().TryGetValue(format.UnderlineColor, out var underlineColorIndex) && underlineColorIndex >= 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902225), underlineColorIndex);
        }
        if ((value = UnitConverter.Convert(format.Kerning, MeasureUnit2.HalfPts)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865295404), value);
        }
        // Character spacing is written twice, once in quarter points and once in twips, under two
        // different commands.
        if ((value = UnitConverter.Convert(format.Spacing, MeasureUnit2.QuarterPts)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902251), value);
        }
        if ((value = UnitConverter.Convert(format.Spacing, MeasureUnit2.Twips)) != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902247), value);
        }
        // The magnitude comes from Math.Abs, and the sign picks the command. Positions of −3 and
        // +3 write the same converted value under different commands.
        if ((value = UnitConverter.Convert(Math.Abs(format.Position), MeasureUnit2.HalfPts)) != 0)
        {
            writer.WriteCommand((format.Position < 0.0) ? ResourceStrings.GetString(-1864902158) : ResourceStrings.GetString(-1864902261), value);
        }
        // A scaling of 100 is neutral and is skipped.
        if (format.Scaling != 100)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902151), format.Scaling);
        }
        // Language is written as its LCID under two commands, unless it is the invariant culture.
        if (!format.Language.Equals(CultureInfo.InvariantCulture))
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865397184), format.Language.LCID);
            writer.WriteCommand(ResourceStrings.GetString(-1864902168), format.Language.LCID);
        }
        // A border with style zero writes nothing; any other style writes a label and then
        // WriteBorder.
        if (format.Border.Style != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899694));
            WriteBorder(format.Border);
        }
    }

    /// <summary>
    /// Writes only what the TextStyle explicitly defines (HasValue), with a nullable boolean
    /// counting only when true. Color, font, language and border values are read from format, and
    /// the remaining values from style.
    /// </summary>
    protected void WriteCharacterStyleFormat(CharacterFormat format, TextStyle style)
    {
        int value = 0;
        writer.WriteCommand(style.GetEmboss().GetValueOrDefault() ? ResourceStrings.GetString(-1864902377) : ResourceStrings.GetString(-1864899492));
        if (style.GetCharacterStyle() != null)
        {
            int styleIndex = characterStyleIndices[style.GetCharacterStyle()];
            if (styleIndex < 0)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(-1864902373));
            }
            writer.WriteCommand(ResourceStrings.GetString(-1865397095), styleIndex);
        }
        if (style.GetFontSet().HasValue)
        {
            WriteFonts(format.Fonts);
        }
        if (style.GetFontSize().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899520), UnitConverter.Convert(style.GetFontSize().Value, MeasureUnit2.HalfPts));
        }
        if (style.GetShadow().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865222661));
        }
        if (style.GetContour().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865222922));
        }
        Color color;
        if (style.GetFontColor().HasValue)
        {
            color = format.FontColor;
            if (!color.IsEmpty && ColorIndices().TryGetValue(format.FontColor, out var fontColorIndex) && fontColorIndex >= 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902320), fontColorIndex);
            }
        }
        if (style.GetHighlightColor().HasValue || style.GetTextDirection().HasValue)
        {
            color = format.GetShadingColor();
            if (!color.IsEmpty && ColorIndices().TryGetValue(format.GetShadingColor(), out var shadingColorIndex) && shadingColorIndex >= 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902329), shadingColorIndex);
            }
        }
        if (style.GetHighlightColor().HasValue)
        {
            color = format.HighlightColor;
            if (!color.IsEmpty && ColorIndices().TryGetValue(format.HighlightColor, out var highlightColorIndex) && highlightColorIndex >= 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1865399681), highlightColorIndex);
            }
        }
        if (style.GetBold().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865399549));
        }
        if (style.GetItalic().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902327), 1);
        }
        if (style.GetDoubleStrikethrough().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865342546));
        }
        if (style.GetStrikethrough().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865341867));
        }
        if (style.GetAllCaps().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865397100));
        }
        if (style.GetSmallCaps().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902213));
        }
        if (style.GetHidden().GetValueOrDefault())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865225537));
        }
        UnderlineType? underlineType = style.GetUnderline();
        if (underlineType.HasValue)
        {
            LatexWriter underlineWriter = writer;
            underlineType = style.GetUnderline();
            underlineWriter.WriteCommand(DocumentEnumMappings.UnderlineTypeToString(underlineType.Value));
        }
        if (style.GetUnderlineColor().HasValue)
        {
            color = format.UnderlineColor;
            if (!color.IsEmpty && ColorIndices().TryGetValue(format.UnderlineColor, out var underlineColorIndex) && underlineColorIndex >= 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902225), underlineColorIndex);
            }
        }
        double? measure = style.GetKerning();
        if (measure.HasValue)
        {
            measure = style.GetKerning();
            if ((value = UnitConverter.Convert(measure.Value, MeasureUnit2.HalfPts)) != 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1865295404), value);
            }
        }
        measure = style.GetSpacing();
        if (measure.HasValue)
        {
            measure = style.GetSpacing();
            if ((value = UnitConverter.Convert(measure.Value, MeasureUnit2.QuarterPts)) != 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902251), value);
            }
            measure = style.GetSpacing();
            if ((value = UnitConverter.Convert(measure.Value, MeasureUnit2.Twips)) != 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864902247), value);
            }
        }
        measure = style.GetPosition();
        if (measure.HasValue)
        {
            measure = style.GetPosition();
            if ((value = UnitConverter.Convert(Math.Abs(measure.Value), MeasureUnit2.HalfPts)) != 0)
            {
                LatexWriter positionWriter = writer;
                measure = style.GetPosition();
                positionWriter.WriteCommand((measure.GetValueOrDefault() < 0.0 && measure.HasValue) ? ResourceStrings.GetString(-1864902158) : ResourceStrings.GetString(-1864902261), value);
            }
        }
        int? scaling = style.GetScaling();
        // Unset scaling counts as 100 and is skipped, as in WriteCharacterFormat.
        if (scaling.GetValueOrDefault(100) != 100)
        {
            LatexWriter scalingWriter = writer;
            string scalingCommand = ResourceStrings.GetString(-1864902151);
            scaling = style.GetScaling();
            scalingWriter.WriteCommand(scalingCommand, scaling.Value);
        }
        // Language needs both a language on the style and a format language other than the
        // invariant culture.
        if (style.GetLanguage() != null && !format.Language.Equals(CultureInfo.InvariantCulture))
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865397184), format.Language.LCID);
            writer.WriteCommand(ResourceStrings.GetString(-1864902168), format.Language.LCID);
        }
        if (style.GetBorder().HasValue && format.Border.Style != 0)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864899694));
            WriteBorder(format.Border);
        }
    }

    /// <summary>
    /// Only the ASCII font name is written. Names that are empty or have no entry in the font table
    /// write nothing.
    /// </summary>
    private void WriteFonts(CharacterFonts fonts)
    {
        if (!string.IsNullOrEmpty(fonts.FontNameAscii) && FontIndices().TryGetValue(fonts.FontNameAscii, out var fontIndex))
        {
            writer.WriteCommand(ResourceStrings.GetString(-1865223057), fontIndex);
        }
    }

    /// <summary>
    /// Floating pictures take the shape path; all others are written inline.
    /// </summary>
    private void WritePicture(Picture picture)
    {
        if (picture.Layout.IsFloating)
        {
            WriteShape(picture);
            return;
        }
        WriteInlinePicture(picture);
    }

    /// <summary>
    /// Writes the primary picture inside an option group, then a second group that holds a metafile
    /// copy only when ExportPictureWithMetafile is set. Without that option the second group is
    /// empty.
    /// </summary>
    private void WriteInlinePicture(Picture picture)
    {
        writer.WriteLine();
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864899773));
        WritePictureData(picture, false, false);
        writer.WriteEndGroup();
        writer.WriteLine();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864902181));
        if (options.ExportPictureWithMetafile)
        {
            WritePictureData(picture, true, false);
        }
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes one picture group: properties, fixed scale values, size, a format command and the
    /// image bytes as hex text. asShape selects shape-style properties, and asMetafile writes the
    /// extracted stream under the metafile command whatever the source format.
    /// </summary>
    protected void WritePictureData(Picture picture, bool asMetafile, bool asShape)
    {
        MemoryStream memoryStream = null;
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1865398761));
        if (asShape)
        {
            WriteShapePictureProperties(picture);
        }
        else
        {
            WritePictureProperties(picture);
        }
        // Fixed values of 100. Both pairs of size commands that follow receive the same
        // Layout.Size converted to twips.
        writer.WriteCommand(ResourceStrings.GetString(-1864899592), 100);
        writer.WriteCommand(ResourceStrings.GetString(-1864899608), 100);
        writer.WriteCommand(ResourceStrings.GetString(-1864902198), UnitConverter.Convert(picture.Layout.Size.Width, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864902593), UnitConverter.Convert(picture.Layout.Size.Height, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864899624), UnitConverter.Convert(picture.Layout.Size.Width, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864899639), UnitConverter.Convert(picture.Layout.Size.Height, MeasureUnit2.Twips));
        if (asMetafile)
        {
            // The extracted stream is written as is, and the picture's own format is not checked
            // on this path.
            memoryStream = StreamExtractor.ExtractStream(picture.PictureStream);
            writer.WriteCommand(ResourceStrings.GetString(-1864902620), 8);
        }
        else
        {
            switch (picture.Format)
            {
                case PictureFormat.Emf:
                    writer.WriteCommand(ResourceStrings.GetString(-1864902636));
                    break;
                case PictureFormat.Png:
                    writer.WriteCommand(ResourceStrings.GetString(-1864902650));
                    break;
                case PictureFormat.Jpeg:
                    writer.WriteCommand(ResourceStrings.GetString(-1864902648));
                    break;
                case PictureFormat.Gif:
                case PictureFormat.Tiff:
                    // GIF and TIFF are re-encoded as PNG. If the conversion throws,
                    // PictureLoader.FallbackImage is written instead, still under the PNG command.
                    try
                    {
                        memoryStream = (MemoryStream)ImageEncoder2.Instance.Convert(picture.PictureStream, ImageFormat2.Png);
                    }
                    catch
                    {
                        memoryStream = PictureLoader.FallbackImage;
                    }
                    writer.WriteCommand(ResourceStrings.GetString(-1864902650));
                    break;
                case PictureFormat.Wmf:
                    memoryStream = null;
                    // WMF is converted to PNG when possible. Otherwise memoryStream stays null,
                    // and the original stream is written under the metafile command.
                    WmfValidator.TryConvertToPng(picture.PictureStream, ref memoryStream);
                    if (memoryStream != null)
                    {
                        writer.WriteCommand(ResourceStrings.GetString(-1864902650));
                    }
                    else
                    {
                        writer.WriteCommand(ResourceStrings.GetString(-1864902620), 8);
                    }
                    break;
                case PictureFormat.Svg:
                    {
                        Stream svgStream = null;
                        // SVG is rasterized with the given arguments. On failure, the fallback
                        // image is written under the PNG command.
                        if (External.Svg.SvgRenderer.TryRasterize(External.Svg.SvgVersion.Svg11, picture.PictureStream, ref svgStream, 3, 6, 72f))
                        {
                            memoryStream = (MemoryStream)svgStream;
                        }
                        else
                        {
                            memoryStream = PictureLoader.FallbackImage;
                        }
                        writer.WriteCommand(ResourceStrings.GetString(-1864902650));
                        break;
                    }
            }
        }
        // Uses the converted stream when there is one and the picture's own stream otherwise.
        // Formats without a case above write no format command and their original bytes.
        string text = DoubleComparer.ToHexString(memoryStream ?? picture.PictureStream);
        memoryStream?.Dispose();
        // Hex text is split into lines of 100 characters. 250 characters give two full lines and a
        // final 50; 200 characters give two lines and an empty final write.
        int lineCount = text.Length / 100;
        int i;
        for (i = 0; i < lineCount; i++)
        {
            writer.WriteText(text.Substring(i * 100, 100), false);
            writer.WriteLine();
        }
        writer.WriteText(text.Substring(i * 100), false);
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes two fixed properties, then the preserved properties minus those same two keys so
    /// neither is written twice. A line break comes before every fifth written property.
    /// </summary>
    private void WriteShapePictureProperties(Picture picture)
    {
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864900038));
        WriteShapeProperty(ResourceStrings.GetString(-1864900451), ResourceStrings.GetString(-1865222967));
        WriteShapeProperty(ResourceStrings.GetString(-1864902535), ResourceStrings.GetString(-1865220809));
        if (picture.GetPreservedData() is PropertyMap propertyMap)
        {
            int count = 0;
            foreach (KeyValuePair<string, object> item in propertyMap.GetProperties())
            {
                string key = item.Key;
                if (!(key == ResourceStrings.GetString(-1864900451)) && !(key == ResourceStrings.GetString(-1864902535)))
                {
                    if (count % 5 == 0)
                    {
                        writer.WriteLine();
                    }
                    WriteShapeProperty(item.Key, item.Value);
                    count++;
                }
            }
        }
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes the hidden flag, the rotation multiplied by 65536 (45 becomes 2949120), and then
    /// every preserved property without filtering.
    /// </summary>
    private void WritePictureProperties(Picture picture)
    {
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864900038));
        if (picture.Hidden)
        {
            WriteShapeProperty(ResourceStrings.GetString(-1864898009), ResourceStrings.GetString(-1865220809));
        }
        if (picture.Layout.Transform.Rotation != 0.0)
        {
            WriteShapeProperty(ResourceStrings.GetString(-1865410908), (picture.Layout.Transform.Rotation * 65536.0).ToString(CultureInfo.InvariantCulture));
        }
        if (picture.GetPreservedData() is PropertyMap propertyMap)
        {
            foreach (KeyValuePair<string, object> item in propertyMap.GetProperties())
            {
                WriteShapeProperty(item.Key, item.Value);
            }
        }
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes a drawing element as a shape group: bounds and anchors, wrapping, shape type, then
    /// element-specific properties, preserved properties, text box content and a result group.
    /// </summary>
    private void WriteShape(Drawing.DrawingElement element)
    {
        Picture picture = element as Picture;
        TextBox textBox = element as TextBox;
        Drawing.Shape shape = element as Drawing.Shape;
        bool isFloating = element.Layout.IsFloating;
        FloatingLayout floatingLayout = element.Layout as FloatingLayout;
        writer.WriteLine();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864899656));
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864900002));
        // Offsets apply only to floating elements with PositionType 0. Other position types and
        // inline elements start at 0. Right and bottom add the layout size, so a left of 10 with a
        // width of 100 gives 110 before conversion.
        double left = ((isFloating && floatingLayout.HorizontalPosition.PositionType == 0) ? floatingLayout.HorizontalPosition.Value : 0.0);
        double top = ((isFloating && floatingLayout.VerticalPosition.PositionType == 0) ? floatingLayout.VerticalPosition.Value : 0.0);
        writer.WriteCommand(ResourceStrings.GetString(-1864902551), UnitConverter.Convert(left, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864902565), UnitConverter.Convert(top, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864902578), UnitConverter.Convert(left + element.Layout.Size.Width, MeasureUnit2.Twips));
        writer.WriteCommand(ResourceStrings.GetString(-1864902465), UnitConverter.Convert(top + element.Layout.Size.Height, MeasureUnit2.Twips));
        // Inline elements write fixed anchor commands instead of mapped anchors.
        writer.WriteCommand(isFloating ? DocumentEnumMappings.HorizontalPositionAnchorToLabel(floatingLayout.HorizontalPosition.RelativeTo) : ResourceStrings.GetString(-1864902481));
        writer.WriteCommand(ResourceStrings.GetString(-1864902499));
        writer.WriteCommand(isFloating ? DocumentEnumMappings.VerticalPositionAnchorToLabel(floatingLayout.VerticalPosition.RelativeTo) : ResourceStrings.GetString(-1864902517));
        writer.WriteCommand(ResourceStrings.GetString(-1864902405));
        // Inline elements use the fixed values 3 and 0 for the two wrapping commands.
        writer.WriteCommand(ResourceStrings.GetString(-1864902423), isFloating ? DocumentEnumMappings.TextWrappingStyleToInt(floatingLayout.WrappingStyle) : 3);
        writer.WriteCommand(ResourceStrings.GetString(-1864902435), isFloating ? DocumentEnumMappings.WrapTextTypeToInt(floatingLayout.WrapText) : 0);
        if (isFloating)
        {
            // Behind-text and in-front-of-text wrapping force the value to 1 or 0. Other styles
            // take GetBehindText().
            switch (floatingLayout.WrappingStyle)
            {
                case TextWrappingStyle.BehindText:
                    writer.WriteCommand(ResourceStrings.GetString(-1864902464), 1);
                    break;
                case TextWrappingStyle.InFrontOfText:
                    writer.WriteCommand(ResourceStrings.GetString(-1864902464), 0);
                    break;
                default:
                    writer.WriteCommand(ResourceStrings.GetString(-1864902464), floatingLayout.GetBehindText() ? 1 : 0);
                    break;
            }
        }
        // The shape type comes first from preserved data; otherwise it is 75 for pictures, 202 for
        // text boxes, or the first code in GetShapeTypesByCode() whose value matches the shape's
        // type. A shape with no match writes no type property.
        int? shapeTypeCode = (element.GetPreservedData() as PropertyMap)?.GetShapeTypeCode();
        if (!shapeTypeCode.HasValue)
        {
            if (picture != null)
            {
                shapeTypeCode = 75;
            }
            else if (textBox != null)
            {
                shapeTypeCode = 202;
            }
            else if (shape != null && ShapeAttributes.GetShapeTypesByCode().ContainsValue(shape.ShapeType))
            {
                shapeTypeCode = ShapeAttributes.GetShapeTypesByCode().First((KeyValuePair<int, Drawing.ShapeType> t) => t.Value == shape.ShapeType).Key;
            }
        }
        if (shapeTypeCode.HasValue)
        {
            WriteShapeProperty(ResourceStrings.GetString(-1864900451), shapeTypeCode.Value.ToString(CultureInfo.InvariantCulture));
        }
        if (picture != null)
        {
            writer.WriteLine();
            // Passing the Picture as the value makes WriteShapeProperty write a full picture group
            // inside the property.
            WriteShapeProperty(ResourceStrings.GetString(-1864899957), picture);
        }
        if (isFloating)
        {
            // Floating layout becomes shape properties: distances in EMU, position types and
            // anchors as mapped ints, and overlap as 1 or 0.
            WriteShapeProperty(ResourceStrings.GetString(-1864898755), UnitConverter.Convert(floatingLayout.DistanceFromText.Left, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864898776), UnitConverter.Convert(floatingLayout.DistanceFromText.Top, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864898812), UnitConverter.Convert(floatingLayout.DistanceFromText.Right, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864898690), UnitConverter.Convert(floatingLayout.DistanceFromText.Bottom, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864900235), DocumentEnumMappings.HorizontalPositionTypeToInt(floatingLayout.HorizontalPosition.PositionType).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864900230), DocumentEnumMappings.HorizontalPositionAnchorToInt(floatingLayout.HorizontalPosition.RelativeTo).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864900244), DocumentEnumMappings.VerticalPositionTypeToInt(floatingLayout.VerticalPosition.PositionType).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864900271), DocumentEnumMappings.VerticalPositionAnchorToInt(floatingLayout.VerticalPosition.RelativeTo).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864900285), (floatingLayout.GetAllowOverlap() ? 1 : 0).ToString(CultureInfo.InvariantCulture));
        }
        if (textBox != null)
        {
            // Text box inner margins are written in EMU, followed by the text direction as an int.
            WriteShapeProperty(ResourceStrings.GetString(-1864898729), UnitConverter.Convert(textBox.TextBoxFormat.InternalMargin.Left, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864900467), UnitConverter.Convert(textBox.TextBoxFormat.InternalMargin.Top, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864898746), UnitConverter.Convert(textBox.TextBoxFormat.InternalMargin.Right, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864898654), UnitConverter.Convert(textBox.TextBoxFormat.InternalMargin.Bottom, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
            WriteShapeProperty(ResourceStrings.GetString(-1864898657), DocumentEnumMappings.TextDirectionToInt(textBox.TextBoxFormat.TextDirection).ToString(CultureInfo.InvariantCulture));
        }
        if (shape != null)
        {
            // An empty fill writes only the fill flag's off value. Otherwise the flag is on and is
            // followed by the color as an int.
            Color? color = shape.Fill.IsEmpty ? ((Color?)null) : new Color?(shape.Fill.GetColor());
            if (color.HasValue)
            {
                WriteShapeProperty(ResourceStrings.GetString(-1864898676), ResourceStrings.GetString(-1865220809));
                WriteShapeProperty(ResourceStrings.GetString(-1864900355), DocumentEnumMappings.ColorToInt(color.Value).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                WriteShapeProperty(ResourceStrings.GetString(-1864898676), ResourceStrings.GetString(-1865221961));
            }
            Drawing.Pen outline = shape.Outline;
            // Outline properties are written only when the pen has a positive width and a
            // non-empty fill. Otherwise only the line flag's off value is written.
            if (outline.Width > 0.0 && !outline.Fill.IsEmpty)
            {
                WriteShapeProperty(ResourceStrings.GetString(-1864898562), ResourceStrings.GetString(-1865220809));
                WriteShapeProperty(ResourceStrings.GetString(-1864900371), DocumentEnumMappings.ColorToInt(outline.Fill.GetColor()).ToString(CultureInfo.InvariantCulture));
                WriteShapeProperty(ResourceStrings.GetString(-1864900387), UnitConverter.Convert(outline.Width, MeasureUnit2.EMU).ToString(CultureInfo.InvariantCulture));
                WriteShapeProperty(ResourceStrings.GetString(-1864900403), DocumentEnumMappings.PenCompoundTypeToInt(outline.CompoundType).ToString(CultureInfo.InvariantCulture));
                WriteShapeProperty(ResourceStrings.GetString(-1864898636), DocumentEnumMappings.PenDashTypeToInt(outline.DashType).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                WriteShapeProperty(ResourceStrings.GetString(-1864898562), ResourceStrings.GetString(-1865221961));
            }
        }
        // Preserved properties follow the computed ones, with a line break before property 0, 5,
        // 10 and so on.
        if (element.GetPreservedData() is PropertyMap propertyMap)
        {
            int count = 0;
            foreach (KeyValuePair<string, object> item in propertyMap.GetProperties())
            {
                if (count % 5 == 0)
                {
                    writer.WriteLine();
                }
                WriteShapeProperty(item.Key, item.Value);
                count++;
            }
        }
        if (textBox != null)
        {
            writer.WriteLine();
            writer.WriteBeginGroup();
            writer.WriteCommand(ResourceStrings.GetString(-1864899946));
            // Text box blocks are written at nesting level 0, apart from any table the shape sits
            // in.
            WriteBlocks(textBox.Blocks, 0);
            writer.WriteEndGroup();
        }
        writer.WriteEndGroup();
        writer.WriteLine();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864900801));
        // For pictures with ExportPictureWithMetafile, the result group holds a paragraph reset
        // with zero indents and a metafile copy of the picture.
        if (picture != null && options.ExportPictureWithMetafile)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864897905));
            writer.WriteCommand(ResourceStrings.GetString(-1864898110));
            writer.WriteCommand(ResourceStrings.GetString(-1864900831));
            writer.WriteCommand(ResourceStrings.GetString(-1865319199), 0);
            writer.WriteCommand(ResourceStrings.GetString(-1864899361), 0);
            writer.WriteCommand(ResourceStrings.GetString(-1864901766));
            WritePictureData(picture, true, false);
        }
        writer.WriteEndGroup();
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes one name/value pair as nested groups. String values are written as text, and Picture
    /// values as a full picture group after a tab. Any other value leaves the value group empty, so
    /// callers turn numbers into invariant-culture strings first.
    /// </summary>
    protected void WriteShapeProperty(string name, object value)
    {
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1865006201));
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1865326194));
        writer.WriteText(name, false);
        writer.WriteEndGroup();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1865324576));
        if (value is string text)
        {
            writer.WriteText(text, false);
        }
        else if (value is Picture picture)
        {
            writer.WriteTab();
            WritePictureData(picture, false, false);
        }
        writer.WriteEndGroup();
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Rebuilds a shape from the ShapeAttributes kept on a ColorSource. Nullable values are written
    /// only when present and flags only when true. Then come the attribute bag (a line break before
    /// every fifth entry), any text box content and an empty result group.
    /// </summary>
    private void WritePreservedShape(ColorSource source)
    {
        ShapeAttributes attributes = source.GetShapeAttributes();
        writer.WriteLine();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864899656));
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864900002));
        if (attributes.GetMarginLeft().HasValue)
        {
            // Margins are written as stored, with no unit conversion, unlike the bounds in
            // WriteShape.
            writer.WriteCommand(ResourceStrings.GetString(-1864902551), attributes.GetMarginLeft().Value);
        }
        if (attributes.GetMarginRight().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902565), attributes.GetMarginRight().Value);
        }
        if (attributes.GetMarginTop().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902578), attributes.GetMarginTop().Value);
        }
        if (attributes.GetMarginBottom().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902465), attributes.GetMarginBottom().Value);
        }
        if (attributes.GetFlipHorizontal())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900824));
        }
        if (attributes.GetFlipVertical())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900840));
        }
        if (attributes.GetIsFilled())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902481));
        }
        if (attributes.GetHasLine())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902499));
        }
        if (attributes.GetHasShadow())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900746));
        }
        if (attributes.GetHasTextBox())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900762));
        }
        if (attributes.GetIsBordered())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902517));
        }
        if (attributes.GetIsTransparent())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902405));
        }
        if (attributes.GetRotation().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900093), attributes.GetRotation().Value);
        }
        if (attributes.GetZIndex().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900780), attributes.GetZIndex().Value);
        }
        if (attributes.GetIsHidden())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900775));
        }
        if (attributes.GetIsLocked())
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864900789));
        }
        if (attributes.GetAdjustX().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902423), attributes.GetAdjustX().Value);
        }
        if (attributes.GetAdjustY().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902435), attributes.GetAdjustY().Value);
        }
        if (attributes.GetAdjustZ().HasValue)
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864902464), attributes.GetAdjustZ().Value);
        }
        int count = 0;
        foreach (KeyValuePair<string, object> item in attributes.GetAttributes())
        {
            if (count % 5 == 0)
            {
                writer.WriteLine();
            }
            WriteShapeProperty(item.Key, item.Value);
            count++;
        }
        if (attributes.GetTextBox() != null)
        {
            writer.WriteBeginGroup();
            writer.WriteCommand(ResourceStrings.GetString(-1864899946));
            WriteBlocks(attributes.GetTextBox().Blocks, 0);
            writer.WriteEndGroup();
        }
        writer.WriteEndGroup();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864900801));
        writer.WriteEndGroup();
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes the same fixed picture group for every horizontal line: constant shape properties,
    /// constant size values and constant data lines from ResourceStrings. The element's own size
    /// and colors are not read.
    /// </summary>
    private void WritePlaceholderShape(Drawing.DrawingElement element)
    {
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1865398761));
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864900038));
        WriteShapeProperty(ResourceStrings.GetString(-1864900451), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900697), ResourceStrings.GetString(-1865221961));
        WriteShapeProperty(ResourceStrings.GetString(-1864900694), ResourceStrings.GetString(-1865221961));
        WriteShapeProperty(ResourceStrings.GetString(-1864900355), ResourceStrings.GetString(-1864900707));
        WriteShapeProperty(ResourceStrings.GetString(-1864898676), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864898562), ResourceStrings.GetString(-1865221961));
        WriteShapeProperty(ResourceStrings.GetString(-1864900722), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900624), ResourceStrings.GetString(-1865223472));
        WriteShapeProperty(ResourceStrings.GetString(-1864900625), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900643), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900285), ResourceStrings.GetString(-1865220809));
        writer.WriteEndGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864899592), 907);
        writer.WriteCommand(ResourceStrings.GetString(-1864899608), 6);
        writer.WriteCommand(ResourceStrings.GetString(-1864902198), 1764);
        writer.WriteCommand(ResourceStrings.GetString(-1864902593), 882);
        writer.WriteCommand(ResourceStrings.GetString(-1864899624), 1000);
        writer.WriteCommand(ResourceStrings.GetString(-1864899639), 500);
        writer.WriteCommand(ResourceStrings.GetString(-1864902620), 8);
        writer.WriteText(ResourceStrings.GetString(-1864900660), false);
        writer.WriteLine();
        writer.WriteText(ResourceStrings.GetString(-1864900939), false);
        writer.WriteLine();
        writer.WriteText(ResourceStrings.GetString(-1864900887), false);
        writer.WriteLine();
        writer.WriteText(ResourceStrings.GetString(-1864901294), false);
        writer.WriteLine();
        writer.WriteText(ResourceStrings.GetString(-1864901157), false);
        writer.WriteLine();
        writer.WriteText(ResourceStrings.GetString(-1864901545), false);
        writer.WriteLine();
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes a field as a group holding the dirty and locked flags, an instruction option group
    /// (with any form data) and a result option group.
    /// </summary>
    private void WriteField(Field field)
    {
        writer.WriteLine();
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1864897567));
        if (field.IsDirty)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898590));
        }
        if (field.IsLocked)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898605));
        }
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864898619));
        writer.WriteBeginGroup();
        // The instruction uses the field's character format before the field type name and
        // instruction elements.
        WriteCharacterFormat(field.CharacterFormat);
        if (field.FieldType != 0)
        {
            writer.WriteText(DocumentEnumMappings.FieldTypeToName(field.FieldType), false);
            writer.WriteTab();
        }
        WriteFieldContent(field.InstructionElements);
        writer.WriteEndGroup();
        // Form data sits inside the instruction option group, after the group holding the
        // instruction content.
        if (field.HasFormData())
        {
            WriteFormFieldData(field.FormData);
        }
        writer.WriteEndGroup();
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864899017));
        // Result elements are built with the shared listItemMap.
        WriteFieldContent(field.GetResultElements(listItemMap));
        writer.WriteEndGroup();
        writer.WriteEndGroup();
    }

    /// <summary>
    /// Writes the leading run of inlines directly, then any later blocks. For [Run, Run, Paragraph,
    /// Run], the two runs are written as inlines and the Paragraph as a block, while the trailing
    /// Run is dropped because only blocks are kept after the first non-inline.
    /// </summary>
    private void WriteFieldContent(ElementCollection elements)
    {
        List<Inline> inlines = elements.Cast<Element>().TakeWhile((Element element) => element is Inline).Cast<Inline>()
            .ToList();
        if (inlines.Count > 0)
        {
            WriteInlines(inlines);
        }
        List<Block> blocks = elements.Cast<Element>().Skip(inlines.Count)
            .Where((Element d) => d is Block)
            .Cast<Block>()
            .ToList();
        if (blocks.Count > 0)
        {
            // The paragraph-end command that WriteParagraph uses comes before the blocks, which
            // are then written at nesting level 0.
            writer.WriteCommand(ResourceStrings.GetString(-1864897905));
            WriteBlocks(blocks, 0);
        }
    }

    /// <summary>
    /// Writes form field data: the type-specific part, the help and status flags, then the name,
    /// enabled flag, calculate flag, macros, help text and status text, each only when set.
    /// </summary>
    private void WriteFormFieldData(FormFieldData formData)
    {
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864897579));
        writer.WriteBeginGroup();
        FormTextData formTextData = formData as FormTextData;
        if (formTextData != null)
        {
            WriteFormTextData(formTextData);
        }
        else
        {
            FormCheckBoxData formCheckBoxData = formData as FormCheckBoxData;
            if (formCheckBoxData != null)
            {
                WriteFormCheckBoxData(formCheckBoxData);
            }
            else
            {
                FormDropDownData formDropDownData = formData as FormDropDownData;
                if (formDropDownData != null)
                {
                    WriteFormDropDownData(formDropDownData);
                }
            }
        }
        // The help and status flags come here, and their texts follow later in their own option
        // groups.
        if (!string.IsNullOrEmpty(formData.HelpText))
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864903888));
        }
        if (!string.IsNullOrEmpty(formData.StatusText))
        {
            writer.WriteCommand(ResourceStrings.GetString(-1864903904));
        }
        if (!string.IsNullOrEmpty(formData.Name))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864898992));
            writer.WriteText(formData.Name, false);
            writer.WriteEndGroup();
        }
        // The disabled flag is written only when Enabled is false.
        if (!formData.Enabled)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864899005), 1);
        }
        if (formData.CalculateOnExit)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898890), 1);
        }
        if (!string.IsNullOrEmpty(formData.EntryMacro))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864898905));
            writer.WriteText(formData.EntryMacro, false);
            writer.WriteEndGroup();
        }
        if (!string.IsNullOrEmpty(formData.ExitMacro))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864898922));
            writer.WriteText(formData.ExitMacro, false);
            writer.WriteEndGroup();
        }
        if (!string.IsNullOrEmpty(formData.HelpText))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864898938));
            writer.WriteText(formData.HelpText, false);
            writer.WriteEndGroup();
        }
        if (!string.IsNullOrEmpty(formData.StatusText))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864898827));
            writer.WriteText(formData.StatusText, false);
            writer.WriteEndGroup();
        }
        writer.WriteEndGroup();
        writer.WriteEndGroup();
    }

    private void WriteFormTextData(FormTextData formTextData)
    {
        // Form type value 0 here, with 1 for check boxes and 2 for drop-downs in the writers
        // below.
        Writer().WriteCommand(ResourceStrings.GetString(-1864898963), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864899280), DocumentEnumMappings.FormTextTypeToInt(formTextData.TextType));
        // int.MaxValue means no limit and writes no length command.
        if (formTextData.MaximumLength != int.MaxValue)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864899327), formTextData.MaximumLength);
        }
        if (!string.IsNullOrEmpty(formTextData.DefaultValue))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864899296));
            writer.WriteText(formTextData.DefaultValue, false);
            writer.WriteEndGroup();
        }
        if (!string.IsNullOrEmpty(formTextData.ValueFormat))
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1864899312));
            writer.WriteText(formTextData.ValueFormat, false);
            writer.WriteEndGroup();
        }
    }

    private void WriteFormCheckBoxData(FormCheckBoxData formCheckBoxData)
    {
        Writer().WriteCommand(ResourceStrings.GetString(-1864898963), 1);
        // A null value writes 25 instead of 1 or 0.
        if (formCheckBoxData.Value.HasValue)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898844), formCheckBoxData.Value.Value ? 1 : 0);
        }
        else
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898844), 25);
        }
        Writer().WriteCommand(ResourceStrings.GetString(-1864899280), 0);
        // An explicit size writes a flag of 1 and then the size in half points.
        if (formCheckBoxData.Size.HasValue)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898855), 1);
            Writer().WriteCommand(ResourceStrings.GetString(-1864898868), UnitConverter.Convert(formCheckBoxData.Size.Value, MeasureUnit2.HalfPts));
        }
        Writer().WriteCommand(ResourceStrings.GetString(-1864898840), formCheckBoxData.DefaultValue ? 1 : 0);
    }

    private void WriteFormDropDownData(FormDropDownData formDropDownData)
    {
        Writer().WriteCommand(ResourceStrings.GetString(-1864898963), 2);
        if (formDropDownData.SelectedItemIndex.HasValue)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898844), formDropDownData.SelectedItemIndex.Value);
        }
        else
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898844), 25);
        }
        Writer().WriteCommand(ResourceStrings.GetString(-1864899280), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864903920));
        Writer().WriteCommand(ResourceStrings.GetString(-1864898840), formDropDownData.DefaultItemIndex);
        // Each item is written in its own option group, in list order.
        foreach (string item in formDropDownData.Items)
        {
            writer.WriteBeginGroup();
            writer.WriteOption(ResourceStrings.GetString(-1865268513));
            writer.WriteText(item, false);
            writer.WriteEndGroup();
        }
    }

    private void WriteHyperlink(Hyperlink hyperlink)
    {
        // A hyperlink is turned into a Field by DoubleComparer.ToField and then written through
        // WriteField.
        WriteField(DoubleComparer.ToField(hyperlink));
    }

    private void WriteBookmarkStart(BookmarkStart bookmarkStart)
    {
        // The bookmark name goes in an option group, and WriteBookmarkEnd writes the matching end
        // under a different option with the same name.
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864897595));
        writer.WriteText(bookmarkStart.Name, false);
        writer.WriteEndGroup();
    }

    private void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        writer.WriteBeginGroup();
        writer.WriteOption(ResourceStrings.GetString(-1864897995));
        writer.WriteText(bookmarkEnd.Name, false);
        writer.WriteEndGroup();
    }

    private void WriteNote(Note note)
    {
        SpecialCharacter specialCharacter = null;
        // Finds the first NoteMark in the note's paragraphs, skipping non-paragraph blocks and
        // stopping at the first match.
        foreach (Block block in note.Blocks)
        {
            if (!(block is Paragraph paragraph))
            {
                continue;
            }
            foreach (Inline inline in paragraph.Inlines)
            {
                if (inline is SpecialCharacter && ((SpecialCharacter)inline).CharacterType == SpecialCharacterType.NoteMark)
                {
                    specialCharacter = (SpecialCharacter)inline;
                    break;
                }
            }
            if (specialCharacter != null)
            {
                break;
            }
        }
        if (specialCharacter != null)
        {
            // The mark is written through WriteSpecialCharacter before the note group. Without a
            // mark, only the note group is written.
            WriteSpecialCharacter(specialCharacter);
        }
        writer.WriteBeginGroup();
        writer.WriteCommand(ResourceStrings.GetString(-1865399201));
        if (note.NoteType == NoteType.Endnote)
        {
            // Endnotes add one command to the note group; footnotes write none.
            writer.WriteCommand(ResourceStrings.GetString(-1864899148));
        }
        // Note blocks are written at nesting level 0.
        WriteBlocks(note.Blocks, 0);
        writer.WriteEndGroup();
    }

    private void WritePreservedInline(PreservedInline preservedInline)
    {
        // ColorSource data is rebuilt as a shape, and a NameHolder's name goes through WriteRaw
        // rather than WriteText and is followed by a tab. Any other preserved data writes nothing.
        if (preservedInline.GetPreservedData() is ColorSource colorSource)
        {
            WritePreservedShape(colorSource);
        }
        else if (preservedInline.GetPreservedData() is NameHolder nameHolder)
        {
            writer.WriteLine();
            writer.WriteRaw(nameHolder.GetName());
            writer.WriteTab();
        }
    }

    /// <summary>
    /// Writes a border's style command, then its color and width in twips.
    /// </summary>
    protected void WriteBorder(SingleBorder border)
    {
        writer.WriteCommand(DocumentEnumMappings.BorderStyleToString(border.Style));
        // Style zero writes only the style command. Any other style adds the color (when it has an
        // index) and the width.
        if (border.Style != 0)
        {
            Color color = border.Color;
            if (!color.IsEmpty && ColorIndices().TryGetValue(border.Color, out var colorIndex) && colorIndex >= 0)
            {
                writer.WriteCommand(ResourceStrings.GetString(-1864899159), colorIndex);
            }
            writer.WriteCommand(ResourceStrings.GetString(-1864899172), UnitConverter.Convert(border.Width, MeasureUnit2.Twips));
        }
    }

    /// <summary>
    /// Tracks one vertically merged cell: the origin cell and a count that starts at its RowSpan.
    /// The row after the origin row sees that value, and each later row sees one less; a count
    /// above 1 means the slot is still covered.
    /// </summary>
    private sealed class MergedCellTracker
    {
        private Tables.TableCell cell;

        private int rowSpanRemaining;

        public MergedCellTracker(Tables.TableCell cell)
        {
            SetCell(cell);
            SetRowSpanRemaining(cell.RowSpan);
        }

        public Tables.TableCell GetCell()
        {
            return cell;
        }

        private void SetCell(Tables.TableCell value)
        {
            cell = value;
        }

        public int GetRowSpanRemaining()
        {
            return rowSpanRemaining;
        }

        private void SetRowSpanRemaining(int value)
        {
            rowSpanRemaining = value;
        }

        /// <summary>
        /// Called once per covered row, after that row is written, by the tracker update in
        /// WriteTableRow.
        /// </summary>
        public void DecrementRowSpan()
        {
            int value = GetRowSpanRemaining();
            SetRowSpanRemaining(value - 1);
        }
    }
}
