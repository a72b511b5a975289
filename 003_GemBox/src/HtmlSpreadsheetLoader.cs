/*
 * Walks a parsed HTML document's body and writes its text into worksheet cells, keeping a cursor
 * of current row and column in the nested OutputWriter. Element handlers recurse through
 * ProcessChildren and ProcessElement, and the text they meet reaches a cell through AppendText or
 * AppendRaw and then WriteValue. Table, row and cell handlers move the cursor using the shared
 * tableScope, while inlineDepth decides whether text becomes rich-text runs. In single-cell mode
 * every row or column advance is skipped, so all content lands in the first cell, with line breaks
 * and separators between parts. Horizontal rules are only recorded while walking and become
 * borders once the whole body is done.
 */
using System.Linq;

internal sealed partial class HtmlSpreadsheetLoader
{
    /// <summary>
    /// When true, all content is written into one cell: row and column moves become line breaks or
    /// separators in the text.
    /// </summary>
    private readonly bool singleCell;
    /// <summary>
    /// Optional font whose character format seeds every rich-text run. Its presence also switches
    /// the last argument passed to ApplyTextStyle for those runs.
    /// </summary>
    private readonly GemBox.Spreadsheet.ExcelFont baseFont;

    private readonly HtmlSpreadsheetLoader.OutputWriter writer;

    /// <summary>
    /// Number of enclosing inline elements. Above zero, WriteValue stores text as rich-text runs
    /// instead of a plain value. ProcessTable resets it to 0 for its contents and restores it
    /// afterwards.
    /// </summary>
    private int inlineDepth;

    /// <summary>
    /// Next worksheet column to receive a column style. It grows across every column group this
    /// loader processes.
    /// </summary>
    private int columnOffset = 0;

    /// <summary>
    /// Cell whose style was last applied from element data, so WriteValue applies cell style only
    /// once per cell even when many text pieces reach it.
    /// </summary>
    private GemBox.Spreadsheet.ExcelCell lastStyledCell;

    /// <summary>
    /// Starts at OutsideTable, the enum's first value. Each table handler saves it, narrows it for
    /// its children and restores it on exit.
    /// </summary>
    private HtmlSpreadsheetLoader.TableScope tableScope;

    /// <summary>
    /// Each entry holds a row index, a border colour and a line style for a rule; they are applied
    /// by ApplyHorizontalRules after the body is processed.
    /// </summary>
    private System.Collections.Generic.List<System.Tuple<int, GemBox.Spreadsheet.SpreadsheetColor, GemBox.Spreadsheet.LineStyle>> horizontalRules;

    /// <summary>
    /// Open lists, innermost on top. Its depth sets the indent of list item markers.
    /// </summary>
    private System.Collections.Generic.Stack<HtmlSpreadsheetLoader.ListState> listStack = new System.Collections.Generic.Stack<HtmlSpreadsheetLoader.ListState>();

    private HtmlSpreadsheetLoader(HtmlSpreadsheetLoader.OutputWriter writer, bool singleCell, GemBox.Spreadsheet.ExcelFont baseFont)
    {
        this.writer = writer;
        this.singleCell = singleCell;
        this.baseFont = baseFont;
    }


    /// <summary>
    /// Puts one piece of text into the cell. It goes into the formula, into rich-text runs, or into
    /// a parsed or concatenated value, and then the cell style and number format from the element
    /// data are applied. AppendText and AppendRaw call it for each piece, so a cell may receive
    /// many calls.
    /// </summary>
    private void WriteValue(string text, FontFamilyInfo data, GemBox.Spreadsheet.ExcelCell cell)
    {
        GemBox.Spreadsheet.HtmlLoadOptions options = this.writer.GetOptions();
        TextRuns textRuns = cell.RichTextRuns as TextRuns;
        string numberFormat = StyleImporter.ReadContentText(data);

        // Once a cell holds formula data, later pieces keep extending the formula even if they do
        // not start with '='. Only the piece that opens the formula applies text style.
        if (options.HasFormulas && (text[0] == '=' || cell.FormulaData != null)) {
            cell.Formula += text;

            if (text[0] == '=' && data != null) {
                StyleImporter.ApplyTextStyle(cell, cell.Style.Font, data, true);
            }
        }
        else if (textRuns == null)
        {
            // The first inline piece converts the cell to rich text. Any plain value already there
            // becomes the first run, so earlier text is kept ahead of the new run.
            if (this.inlineDepth > 0)
            {
                textRuns = new TextRuns(this.writer.GetFile());
                if (cell.Value != null) {
                    textRuns.Append(new FontSpec(this.writer.GetFile(), cell.StringValue, this.baseFont?.GetCharacterFormat().Copy2() ?? new CharacterFormat()));
                }
                cell.RichTextRuns = textRuns;
            }
            else if (cell.Value == null)
            {
                object value = null;

                // Number and date parsing happens only for the first piece of an empty cell, and
                // not when the element's content text equals one particular label.
                if (options.ParseNumbers && numberFormat != StringTable.GetLabel(-535718328))
                {
                    value = GemBox.Spreadsheet.Utilities.ParseNumericValue(text, options.NumberStyles, options.ParseFormatProvider, false);
                }

                if (value == null && options.ParseDates && numberFormat != StringTable.GetLabel(-535718328))
                {
                    System.Collections.Generic.IEnumerable<string> dateTimeFormats;

                    // A number format read from the element is tried first as a date pattern,
                    // ahead of the formats in the options.
                    if (!string.IsNullOrEmpty(numberFormat)) {
                        dateTimeFormats = new string[] { numberFormat }.Concat(options.DateTimeFormats ?? new System.Collections.Generic.List<string>());
                    }
                    else {
                        System.Collections.Generic.IEnumerable<string> dateTimeFormats2 = options.DateTimeFormats;
                        dateTimeFormats = dateTimeFormats2;
                    }

                    value = GemBox.Spreadsheet.Utilities.ParseDateValue(text, options.DateTimeStyles, options.ParseFormatProvider, dateTimeFormats, false);
                }

                // If neither number nor date parsing succeeds, the raw text is stored.
                cell.Value = value ?? text;
            }
            else
            {
                // Object plus string concatenates, so a value parsed earlier turns into text: a
                // stored 12 followed by "3" gives the string "123".
                cell.Value += text;
            }

            if (data != null) {
                StyleImporter.ApplyTextStyle(cell, cell.Style.Font, data, true);
            }
        }

        // Runs are appended here both for a cell just converted above and for one that already had
        // runs. Each run starts from a copy of the base font format, or an empty format.
        if (textRuns != null)
        {
            var fontSpec = new FontSpec(this.writer.GetFile(), text, this.baseFont?.GetCharacterFormat().Copy2() ?? new CharacterFormat());
            textRuns.Append(fontSpec);

            if (data != null)
            {
                // Text style is layered from each item of the ancestor chain, limited by the
                // current inline depth, so nested inline formatting stacks onto the run's font.
                foreach (var item in StyleImporter.GetAncestorChain(data, this.inlineDepth - 1)) {
                    StyleImporter.ApplyTextStyle(cell, fontSpec.GetFont(), item, this.baseFont == null);
                }
            }
        }

        if (data != null && cell != this.lastStyledCell)
        {
            StyleImporter.ApplyCellStyle(cell, data);
            this.lastStyledCell = cell;
        }

        if (!string.IsNullOrEmpty(numberFormat)) {
            cell.Style.NumberFormat = numberFormat;
        }
    }

    /// <summary>
    /// Turns on wrapping so the inserted newline shows as a line break within the cell, then writes
    /// the newline as raw text.
    /// </summary>
    private void AppendLineBreak()
    {
        GemBox.Spreadsheet.ExcelCell currentCell = this.writer.GetCurrentCell();

        if (currentCell.Style.WrapText == false) {
            currentCell.Style.WrapText = true;
        }

        this.AppendRaw(System.Environment.NewLine);
    }

    /// <summary>
    /// Used in single-cell mode after each table cell, in place of moving to the next column.
    /// </summary>
    private void AppendCellSeparator() {
        this.AppendRaw(StringTable.GetLabel(-535567261));
    }

    /// <summary>
    /// Writes text without whitespace normalization. Trailing whitespace held back by AppendText is
    /// written first, so it is not lost ahead of the raw text. The text is added to the buffer too,
    /// so IsBufferEmpty sees it.
    /// </summary>
    private void AppendRaw(string text)
    {
        GemBox.Spreadsheet.ExcelCell currentCell = this.writer.GetCurrentCell();

        if (this.writer.GetTextBuffer() == null) {
            this.writer.SetTextBuffer(new System.Text.StringBuilder(text));
        }
        else
        {
            // pendingTrim counts the characters at the end of the buffer that were trimmed from
            // the last written piece but not yet put in the cell.
            if (this.writer.GetPendingTrim() > 0)
            {
                this.WriteValue(this.writer.GetTextBuffer().ToString(this.writer.GetTextBuffer().Length - this.writer.GetPendingTrim(), this.writer.GetPendingTrim()), null, currentCell);
                this.writer.SetPendingTrim(0);
            }

            this.writer.GetTextBuffer().Append(text);
        }

        this.WriteValue(text, null, currentCell);
    }

    /// <summary>
    /// Normalizes whitespace into the shared buffer, then writes only the newly added part.
    /// Trailing whitespace is held back until more text follows.
    /// </summary>
    private void AppendText(string text, FontFamilyInfo data)
    {
        GemBox.Spreadsheet.ExcelCell currentCell = this.writer.GetCurrentCell();

        if (this.writer.GetTextBuffer() == null) {
            this.writer.SetTextBuffer(new System.Text.StringBuilder());
        }

        // Starting before the held-back characters makes the slice include them. For example, "ab
        // " is written as "ab" with pendingTrim 1; if "cd" is then appended unchanged, the slice
        // is " cd" and the cell reads "ab cd".
        int startIndex = this.writer.GetTextBuffer().Length - this.writer.GetPendingTrim();

        string whiteSpace = data?[StringTable.GetLabel(-535372540)];
        TextNormalizer.AppendNormalized(this.writer.NormalizeText(text), this.writer.GetTextBuffer(), whiteSpace);

        // The slice can be empty when normalization added nothing, for example when collapsed
        // whitespace is dropped.
        text = this.writer.GetTextBuffer().ToString(startIndex, this.writer.GetTextBuffer().Length - startIndex);
        if (text.Length == 0) {
            return;
        }

        // For two white-space values the trailing characters are kept as they are; any other
        // value, including null, trims them and records how many were removed.
        if (whiteSpace != StringTable.GetLabel(-535372402) && whiteSpace != StringTable.GetLabel(-535372490))
        {
            int length = text.Length;

            text = text.TrimEnd(NamedColors.TrimChars);
            this.writer.SetPendingTrim(length - text.Length);
        }

        if (text.Length == 0) {
            return;
        }

        this.WriteValue(text, data, currentCell);
    }

    /// <summary>
    /// Sets an external hyperlink on the current cell from an attribute when that attribute is
    /// non-empty. The children are processed at one more inline level, so their text goes into
    /// rich-text runs.
    /// </summary>
    private void ProcessHyperlink(FontFamilyInfo data)
    {
        string text = data.GetElement().GetAttribute(StringTable.GetLabel(-535819533), null);
        if (!string.IsNullOrEmpty(text)) {
            GemBox.Spreadsheet.ExcelCell currentCell = this.writer.GetCurrentCell();

            currentCell.Hyperlink.IsExternal = true;
            currentCell.Hyperlink.Location = text;
        }

        // Depth is restored after the children, so the extra level applies only inside this
        // element.
        this.inlineDepth++;
        this.ProcessChildren(data);
        this.inlineDepth--;
    }

    /// <summary>
    /// Writes an attribute value, or an empty string when it is missing, as ordinary text with this
    /// element's style.
    /// </summary>
    private void ProcessInput(FontFamilyInfo data)
    {
        string text = data.GetElement().GetAttribute(StringTable.GetLabel(-535592758), string.Empty);

        this.AppendText(text, data);
    }

    /// <summary>
    /// Inside a table cell or in single-cell mode the rule becomes a line break. Outside tables it
    /// records a bordered row; directly inside a table or row scope it writes nothing.
    /// </summary>
    private void ProcessHorizontalRule(FontFamilyInfo data)
    {
        if (this.singleCell || this.tableScope == HtmlSpreadsheetLoader.TableScope.TableCell)
        {
            this.AppendLineBreak();
            return;
        }

        if (this.tableScope == HtmlSpreadsheetLoader.TableScope.OutsideTable)
        {
            // Starts a fresh row when the current one holds text or the cursor has moved right, so
            // the border row is empty.
            if (this.writer.IsBufferEmpty() == false || this.writer.GetColumnIndex() > 0) {
                this.writer.NextRow();
            }

            StyleImporter.ReadBorderDefinition(data, out var color, out var lineStyle);
            if (this.horizontalRules == null) {
                this.horizontalRules = new System.Collections.Generic.List<System.Tuple<int, GemBox.Spreadsheet.SpreadsheetColor, GemBox.Spreadsheet.LineStyle>>();
            }
            this.horizontalRules.Add(new System.Tuple<int, GemBox.Spreadsheet.SpreadsheetColor, GemBox.Spreadsheet.LineStyle>(this.writer.GetRowIndex(), color, lineStyle));

            // Two advances leave the recorded row r for the border and r+1 blank; content resumes
            // on r+2.
            this.writer.NextRow();
            this.writer.NextRow();
        }
    }

    /// <summary>
    /// Processes the table's children with inline depth cleared and the Table scope set. Both
    /// values are restored afterwards, so a table nested inside inline content does not turn its
    /// cells into rich text.
    /// </summary>
    private void ProcessTable(FontFamilyInfo data)
    {
        HtmlSpreadsheetLoader.TableScope previousScope = this.tableScope;
        this.tableScope = HtmlSpreadsheetLoader.TableScope.Table;

        int previousDepth = this.inlineDepth;
        this.inlineDepth = 0;

        // Children with this tag are processed first as blocks. ProcessElement skips the same tag,
        // so these children are handled exactly once, ahead of the rows.
        foreach (HtmlElement item in data.GetElement().GetChildren().FindByName(StringTable.GetLabel(-535372935)))
        {
            this.ProcessBlock(item.GetData());
        }

        this.ProcessChildren(data);

        this.tableScope = previousScope;
        this.inlineDepth = previousDepth;
    }

    /// <summary>
    /// Applies column styles from the child column elements, or from the group itself when it has
    /// none. Each one covers its span of columns, starting at columnOffset.
    /// </summary>
    private void ProcessColumnGroup(FontFamilyInfo data)
    {
        int num;

        var list = data.GetElement().GetChildren().FindByName(StringTable.GetLabel(-535732557)).Select(item => item.GetData()).ToList();
        if (list.Count == 0) {
            list.Add(data);
        }

        foreach (var item in list)
        {
            // A missing, non-numeric or below-one span counts as 1. For example, spans 2 and 3
            // style columns 0–1 and 2–4 and leave columnOffset at 5.
            if (!int.TryParse(item.GetElement().GetAttribute(StringTable.GetLabel(-535366014), string.Empty), out int span) || span < 1) {
                span = 1;
            }

            for (num = 0; num < span; num++) {
                StyleImporter.ApplyColumnStyle(this.writer.GetWorksheet().Columns[this.columnOffset + num], item);
            }

            this.columnOffset += span;
        }
    }

    /// <summary>
    /// Only a row directly in Table scope opens a new row and takes row style. The children are
    /// processed in any scope, and afterwards the cursor always moves to the next row unless in
    /// single-cell mode.
    /// </summary>
    private void ProcessTableRow(FontFamilyInfo data)
    {
        HtmlSpreadsheetLoader.TableScope previousScope = this.tableScope;

        if (this.tableScope == HtmlSpreadsheetLoader.TableScope.Table)
        {
            this.tableScope = HtmlSpreadsheetLoader.TableScope.TableRow;

            // Keeps rows from sharing a worksheet row with text written earlier at table level.
            if (this.writer.IsBufferEmpty() == false || this.writer.GetColumnIndex() > 0)
            {
                if (this.singleCell) {
                    this.AppendLineBreak();
                }
                else {
                    this.writer.NextRow();
                }
            }

            StyleImporter.ApplyRowStyle(this.writer.GetWorksheet().Rows[this.writer.GetRowIndex()], data);
        }

        this.ProcessChildren(data);

        if (this.singleCell == false) {
            this.writer.NextRow();
        }

        this.tableScope = previousScope;
    }

    /// <summary>
    /// A cell directly in TableRow scope gets a new worksheet cell position, merging, layout and
    /// style. In any other scope the current cell is used as it is, so only the comment attribute
    /// and the children take effect.
    /// </summary>
    private void ProcessTableCell(FontFamilyInfo data)
    {
        GemBox.Spreadsheet.ExcelCell currentCell = this.tableScope == HtmlSpreadsheetLoader.TableScope.TableRow ? null : this.writer.GetCurrentCell();
        HtmlSpreadsheetLoader.TableScope previousScope = this.tableScope;

        if (this.tableScope == HtmlSpreadsheetLoader.TableScope.TableRow)
        {
            this.tableScope = HtmlSpreadsheetLoader.TableScope.TableCell;

            // Text already in the buffer belongs to the previous position, so the cursor moves on
            // before this cell claims a position.
            if (this.writer.IsBufferEmpty() == false && this.singleCell == false) {
                this.writer.NextColumn();
            }

            // Column span and row span come from two attributes that default to 1.0. MergeCells
            // first skips any columns covered by earlier merges, so the current cell is read only
            // after the call.
            this.writer.MergeCells((int)data.GetElement().GetAttribute(StringTable.GetLabel(-535505162), 1.0), (int)data.GetElement().GetAttribute(StringTable.GetLabel(-535365996), 1.0));
            currentCell = this.writer.GetCurrentCell();

            StyleImporter.ApplyCellLayout(currentCell, data);
            StyleImporter.ApplyCellStyle(currentCell, data);

            // Recording the cell here stops WriteValue from applying the same cell style again for
            // each text piece.
            this.lastStyledCell = currentCell;
        }

        if (data.GetElement().HasAttribute(StringTable.GetLabel(-535819669))) {
            currentCell.Comment.Text = data.GetElement().GetAttributeValue(StringTable.GetLabel(-535819669));
        }

        this.ProcessChildren(data);

        // In single-cell mode a separator marks the end of the cell's text; otherwise the cursor
        // moves to the next column.
        if (this.singleCell) {
            this.AppendCellSeparator();
        }
        else {
            this.writer.NextColumn();
        }

        this.tableScope = previousScope;
    }

    /// <summary>
    /// Inside a table cell or in single-cell mode this inserts a newline in the cell. Outside
    /// tables it moves to the next row, and directly inside a table or row it has no effect.
    /// </summary>
    private void ProcessLineBreak()
    {
        if (this.singleCell || this.tableScope == HtmlSpreadsheetLoader.TableScope.TableCell)
        {
            this.AppendLineBreak();
            return;
        }

        if (this.tableScope == HtmlSpreadsheetLoader.TableScope.OutsideTable) {
            this.writer.NextRow();
        }
    }

    /// <summary>
    /// A block starts on a new line or row when there is pending text. Outside tables in multi-cell
    /// mode it ends its row after writing text, so following content starts on a new row.
    /// </summary>
    private void ProcessBlock(FontFamilyInfo data)
    {
        if (!this.writer.IsBufferEmpty())
        {
            if (this.singleCell || this.tableScope == HtmlSpreadsheetLoader.TableScope.TableCell) {
                this.AppendLineBreak();
            }
            else if (this.tableScope == HtmlSpreadsheetLoader.TableScope.OutsideTable) {
                this.writer.NextRow();
            }
        }

        this.ProcessChildren(data);

        if (!this.writer.IsBufferEmpty() && !this.singleCell && this.tableScope == HtmlSpreadsheetLoader.TableScope.OutsideTable) {
            this.writer.NextRow();
        }
    }

    /// <summary>
    /// Counts one more inline level for the children, so their text is written as rich-text runs.
    /// </summary>
    private void ProcessInline(FontFamilyInfo data)
    {
        this.inlineDepth++;
        this.ProcessChildren(data);
        this.inlineDepth--;
    }

    /// <summary>
    /// Writes an indented marker through WriteValue and then the item's content. WriteValue does
    /// not touch the text buffer, so the marker alone does not make IsBufferEmpty false.
    /// </summary>
    private void ProcessListItem(FontFamilyInfo data)
    {
        // An item outside any list gets a temporary root unordered list, which is popped again
        // after the item.
        if (this.listStack.Count == 0) {
            this.listStack.Push(new HtmlSpreadsheetLoader.ListState(HtmlSpreadsheetLoader.ListType2.UnOrdered, true));
        }

        if (!this.writer.IsBufferEmpty())
        {
            if (this.singleCell || this.tableScope == HtmlSpreadsheetLoader.TableScope.TableCell) {
                this.AppendLineBreak();
            }
            else if (this.tableScope == HtmlSpreadsheetLoader.TableScope.OutsideTable) {
                this.writer.NextRow();
            }
        }

        string text;
        // Ordered lists number items from 1 using the list's own counter; unordered lists use a
        // fixed marker.
        if (this.listStack.Peek().GetListType() != HtmlSpreadsheetLoader.ListType2.UnOrdered) {
            HtmlSpreadsheetLoader.ListState listState = this.listStack.Peek();
            int itemNumber = listState.GetItemNumber();
            listState.SetItemNumber(itemNumber + 1);
            text = $"{itemNumber}{StringTable.GetLabel(-535607933)}";
        }
        else {
            text = StringTable.GetLabel(-535504601);
        }

        // Three spaces per open list: an item in a list nested two deep gets six spaces of indent.
        string indent = new string(' ', 3 * this.listStack.Count);
        this.WriteValue(indent + text + StringTable.GetLabel(-535622646), data, this.writer.GetCurrentCell());

        this.ProcessChildren(data);

        if (this.listStack.Peek().IsRootList()) {
            this.listStack.Pop();
        }
    }

    /// <summary>
    /// The list's state is pushed for its children and popped afterwards, so numbering restarts for
    /// each list and nested lists indent deeper.
    /// </summary>
    private void ProcessList(FontFamilyInfo data, HtmlSpreadsheetLoader.ListType2 listType)
    {
        this.listStack.Push(new HtmlSpreadsheetLoader.ListState(listType, false));

        this.ProcessChildren(data);

        this.listStack.Pop();
    }

    /// <summary>
    /// Elements without a dedicated handler are treated as blocks when a style property has one
    /// particular value, and as inline otherwise.
    /// </summary>
    private void ProcessOtherElement(FontFamilyInfo data)
    {
        if (data[StringTable.GetLabel(-535794599)] == StringTable.GetLabel(-535591488)) {
            this.ProcessBlock(data);
        }
        else {
            this.ProcessInline(data);
        }
    }

    /// <summary>
    /// Dispatches on the tag name. Each recognised tag runs its handler and returns, and anything
    /// unmatched falls through to ProcessOtherElement.
    /// </summary>
    private void ProcessElement(HtmlElement element)
    {
        FontFamilyInfo data = element.GetData();
        string tagName = element.GetTagName();

        if (tagName == StringTable.GetLabel(-535599710)) {
            this.ProcessHyperlink(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819538)) {
            this.ProcessEmbeddedElement(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535613466)) {
            this.ProcessInput(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535812538)) {
            this.ProcessHorizontalRule(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819758)) {
            this.ProcessLineBreak();
            return;
        }

        if (tagName == StringTable.GetLabel(-535819772)) {
            this.ProcessTable(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819739)) {
            this.ProcessColumnGroup(data);
            return;
        }

        // These three tags are transparent containers: only their children are processed.
        if (tagName == StringTable.GetLabel(-535819692) || tagName == StringTable.GetLabel(-535819728) || tagName == StringTable.GetLabel(-535373169)) {
            this.ProcessChildren(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819655)) {
            this.ProcessTableRow(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819712) || tagName == StringTable.GetLabel(-535819732)) {
            this.ProcessTableCell(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819765)) {
            this.ProcessListItem(data);
            return;
        }

        if (tagName == StringTable.GetLabel(-535819662)) {
            this.ProcessList(data, HtmlSpreadsheetLoader.ListType2.UnOrdered);
            return;
        }

        if (tagName == StringTable.GetLabel(-535373066)) {
            this.ProcessList(data, HtmlSpreadsheetLoader.ListType2.Ordered);
            return;
        }

        // These tags are skipped entirely, including the one ProcessTable already handled as
        // blocks.
        if (tagName == StringTable.GetLabel(-535372935) || tagName == StringTable.GetLabel(-535389669) || tagName == StringTable.GetLabel(-535819276)) {
            return;
        }

        this.ProcessOtherElement(data);
    }

    /// <summary>
    /// Text children are written with the parent element's data as their style. Element children
    /// are dispatched, and other content kinds are ignored.
    /// </summary>
    private void ProcessChildren(FontFamilyInfo data)
    {
        if (data.GetElement().GetChildren() != null)
        {
            foreach (ContentPart item in data.GetElement().GetChildren())
            {
                switch (item.ContentKind())
                {
                    case ContentType.Element:
                        this.ProcessElement((HtmlElement)item);
                        break;

                    case ContentType.Text:
                        this.AppendText(((StringAccumulator)item).GetText(), data);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Entry point for one document: processes the body's children in order, then applies the
    /// recorded horizontal rules.
    /// </summary>
    private void ProcessDocument(HtmlDocument document)
    {
        FontFamilyInfo bodyData = document.GetBody().GetData();
        // In multi-cell mode the body's font styles the workbook's Normal style, which sets the
        // default look of all cells. Single-cell mode leaves it alone so the caller's style stays.
        if (!this.singleCell) {
            StyleImporter.ApplyFontStyle(this.writer.GetFile().Styles.Normal, this.writer.GetFile().Styles.Normal.Font, bodyData, true);
        }

        foreach (ContentPart item in document.GetBody().GetChildren())
        {
            switch (item.ContentKind())
            {
                case ContentType.Text:
                    this.AppendText(((StringAccumulator)item).GetText(), bodyData);
                    break;

                case ContentType.Element:
                    this.ProcessElement((HtmlElement)item);
                    break;
            }
        }

        // Runs last, because the rule borders span the used column range of the finished sheet.
        this.ApplyHorizontalRules();
    }

    /// <summary>
    /// Draws a bottom border on each recorded row, from the first to the last used column. Content
    /// written after a rule still widens that rule.
    /// </summary>
    private void ApplyHorizontalRules()
    {
        if (this.horizontalRules == null) {
            return;
        }

        GemBox.Spreadsheet.CellRange usedCellRange = this.writer.GetWorksheet().GetUsedCellRange(true);

        foreach (System.Tuple<int, GemBox.Spreadsheet.SpreadsheetColor, GemBox.Spreadsheet.LineStyle> item in this.horizontalRules)
        {
            this.writer.GetWorksheet().Cells.GetSubrangeAbsolute(item.Item1, usedCellRange.FirstColumnIndex, item.Item1, usedCellRange.LastColumnIndex).Style.Borders.SetBorders(GemBox.Spreadsheet.MultipleBorders.Bottom, item.Item2, item.Item3);
        }
    }

    /// <summary>
    /// Loads HTML from a stream into the workbook, resolving linked resources relative to path. A
    /// body made only of a frame container loads each linked page into its own worksheet; otherwise
    /// the document fills one newly added worksheet.
    /// </summary>
    public static void LoadFromStream(GemBox.Spreadsheet.ExcelFile file, System.IO.Stream stream, string path, GemBox.Spreadsheet.HtmlLoadOptions options)
    {
        ArgumentGuard.ThrowIfNull(stream, StringTable.GetLabel(-535606754));
        ArgumentGuard.ThrowIfNull(options, StringTable.GetLabel(-535608852));

        var uriResolver = new HtmlResourceUri(HtmlBaseUri.FromPath(path));
        HtmlDocument document = HtmlDocument.Load(stream, options.Encoding, uriResolver, options.StyleMediaType);

        HtmlElement frameContainer = GetFrameContainer(document);
        if (frameContainer != null) {
            LoadLinkedPages(file, document, frameContainer, options, uriResolver);
            return;
        }

        var loader = new HtmlSpreadsheetLoader(new HtmlSpreadsheetLoader.OutputWriter(file, options), false, null);
        loader.ProcessDocument(document);
    }

    /// <summary>
    /// Parses an HTML fragment into the first cell of a separate workbook and returns that cell. It
    /// runs in single-cell mode, with the given style on the cell and its font as the base for
    /// rich-text runs.
    /// </summary>
    public static GemBox.Spreadsheet.ExcelCell LoadFromString(string html, GemBox.Spreadsheet.HtmlLoadOptions options, GemBox.Spreadsheet.CellStyle style)
    {
        if (html == null) {
            throw new System.ArgumentNullException(StringTable.GetLabel(-535504560));
        }
        ArgumentGuard.ThrowIfNull(options, StringTable.GetLabel(-535608852));

        var file = new GemBox.Spreadsheet.ExcelFile();
        var worksheet = file.Worksheets.Add(StringTable.GetLabel(-535522988));

        if (style != null) {
            worksheet.Cells[0, 0].Style = style;
        }

        HtmlDocument document = HtmlDocument.Parse(html, null, options.StyleMediaType);
        // This writer constructor takes the sheet created above instead of adding a new one.
        var loader = new HtmlSpreadsheetLoader(new HtmlSpreadsheetLoader.OutputWriter(file, worksheet, options), true, style?.Font);

        loader.ProcessDocument(document);

        if (file.Worksheets.Count > 0) {
            return file.Worksheets[0].Cells[0, 0];
        }
        return null;
    }

    /// <summary>
    /// Returns the body's only child when it is an element with a particular tag; otherwise returns
    /// null.
    /// </summary>
    private static HtmlElement GetFrameContainer(HtmlDocument document)
    {
        if (document.GetBody().GetChildren().Count == 1 && document.GetBody().GetChildren()[0] is HtmlElement result && result.GetTagName() == StringTable.GetLabel(-535504565)) {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Loads each linked page into a new worksheet named by GetSheetName, using a fresh loader so
    /// no cursor, list or rule state carries across pages.
    /// </summary>
    private static void LoadLinkedPages(GemBox.Spreadsheet.ExcelFile file, HtmlDocument document, HtmlElement frameContainer, GemBox.Spreadsheet.HtmlLoadOptions options, IResourceBase resourceBase)
    {
        System.Collections.Generic.List<string> list = HtmlSpreadsheetLoader.GetLinkedPageUris(document, frameContainer);
        if (list.Count == 0) {
            return;
        }

        foreach (string uri in list)
        {
            try
            {
                using var stream = resourceBase.OpenResource(uri, RelationshipKind.Html);

                // Resources referenced by the page resolve relative to the page's own address, not
                // the frame document's.
                var pageResolver = new HtmlResourceUri(new System.Uri(resourceBase.GetBaseUri(), uri));

                var pageDocument = HtmlDocument.Load(stream, options.Encoding, pageResolver, options.StyleMediaType);
                string sheetName = HtmlSpreadsheetLoader.GetSheetName(pageDocument, uri);
                var worksheet = file.Worksheets.Add(sheetName);

                // Exceptions from any page are caught, so the remaining pages still load; a
                // worksheet added before the failure remains in the workbook.
                var loader = new HtmlSpreadsheetLoader(new HtmlSpreadsheetLoader.OutputWriter(file, worksheet, options), false, null);
                loader.ProcessDocument(pageDocument);
            }
            catch { }
        }
    }

    /// <summary>
    /// Collects page addresses from head elements with a given tag and relationship, matched
    /// case-insensitively. Only when none are found does it use qualifying children of the frame
    /// container, filtered by attribute suffixes and another attribute's value.
    /// </summary>
    private static System.Collections.Generic.List<string> GetLinkedPageUris(HtmlDocument document, HtmlElement frameContainer)
    {
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

        string strValue;
        if (document.HasHead())
        {
            foreach (ContentPart item in document.GetHead().GetChildren())
            {
                if (item.ContentKind() == ContentType.Element && ((HtmlElement)item).GetTagName() == StringTable.GetLabel(-535800244) && string.Equals(((HtmlElement)item).GetRelationship(), StringTable.GetLabel(-535504518), System.StringComparison.OrdinalIgnoreCase))
                {
                    string text = ((HtmlElement)item).GetAttribute(StringTable.GetLabel(-535819533), null);
                    if (!string.IsNullOrEmpty(text)) {
                        list.Add(text);
                    }
                }
            }
        }

        if (list.Count == 0)
        {
            foreach (ContentPart item2 in frameContainer.GetChildren())
            {
                if (item2.ContentKind() == ContentType.Element && ((HtmlElement)item2).GetTagName() == StringTable.GetLabel(-535579681)) {
                    strValue = ((HtmlElement)item2).GetAttribute(StringTable.GetLabel(-535819752), null);
                    string strValue2 = ((HtmlElement)item2).GetAttribute(StringTable.GetLabel(-535606557), null);
                    if (!string.IsNullOrEmpty(strValue) && !strValue.EndsWith(StringTable.GetLabel(-535504521), System.StringComparison.OrdinalIgnoreCase) && !strValue.EndsWith(StringTable.GetLabel(-535504742), System.StringComparison.OrdinalIgnoreCase) && !string.Equals(strValue2, StringTable.GetLabel(-535504754), System.StringComparison.OrdinalIgnoreCase)) {
                        list.Add(strValue);
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Uses the text of the first head element with a given tag, or else the file name without
    /// extension: "pages/sheet1.htm" gives "sheet1".
    /// </summary>
    private static string GetSheetName(HtmlDocument document, string uri)
    {
        string defaultValue = document.GetHead().GetChildren().OfType<HtmlElement>()
            .FirstOrDefault(item => item.GetTagName() == StringTable.GetLabel(-535819669))?.GetTextContent();

        if (string.IsNullOrEmpty(defaultValue)) {
            defaultValue = System.IO.Path.GetFileNameWithoutExtension(uri);
        }
        return defaultValue;
    }

    /// <summary>
    /// Holds the write position (row and column), the buffer of text written to the current cell,
    /// and row-limit counters. Every row or column change resets the buffer, so it only ever holds
    /// the current cell's text.
    /// </summary>
    private sealed class OutputWriter
    {
        private static readonly string TrialNotice = GemBox.Spreadsheet.Utilities.Aggregate(StringTable.GetLabel(-535600638), StringTable.GetLabel(-535603741), StringTable.GetLabel(-535600430), StringTable.GetLabel(-535600510), StringTable.GetLabel(-535600390));

        /// <summary>
        /// Rows left before the limit action. It is set to int.MaxValue when the workbook's row
        /// allowance is below 150, and it is only consulted by NextRow when that allowance is
        /// exactly 150.
        /// </summary>
        private int rowsUntilLimit;

        /// <summary>
        /// Counts down on each cell access once trialRandom is set. At 0, NormalizeText substitutes
        /// TrialNotice; below 0 it restarts at a random value from 10 to 30.
        /// </summary>
        private int cellsUntilNotice = 1;

        /// <summary>
        /// Stays null until the limit action allows continuing; while null, cellsUntilNotice stays
        /// at 1 and text passes through unchanged.
        /// </summary>
        private System.Random trialRandom;

        private readonly GemBox.Spreadsheet.ExcelFile file;

        private readonly GemBox.Spreadsheet.ExcelWorksheet worksheet;

        private readonly GemBox.Spreadsheet.HtmlLoadOptions options;

        private int rowIndex;

        private int columnIndex;

        private System.Text.StringBuilder textBuffer;

        /// <summary>
        /// Number of trailing characters at the end of textBuffer that have not yet been written to
        /// the cell.
        /// </summary>
        private int pendingTrim;

        /// <summary>
        /// Adds a new worksheet to the file and writes into it.
        /// </summary>
        public OutputWriter(GemBox.Spreadsheet.ExcelFile file, GemBox.Spreadsheet.HtmlLoadOptions options)
            : this(file, file.Worksheets.Add(StringTable.GetLabel(-535522988)), options)
        {
        }

        public OutputWriter(GemBox.Spreadsheet.ExcelFile file, GemBox.Spreadsheet.ExcelWorksheet worksheet, GemBox.Spreadsheet.HtmlLoadOptions options)
        {
            if (file == null) {
                throw new System.ArgumentNullException(StringTable.GetLabel(-535504591));
            }
            if (worksheet == null) {
                throw new System.ArgumentNullException(StringTable.GetLabel(-535504596));
            }
            ArgumentGuard.ThrowIfNull(options, StringTable.GetLabel(-535608852));

            this.file = file;
            this.worksheet = worksheet;
            this.options = options;

            this.SetRowIndex(0);
            this.SetColumnIndex(0);

            // For an allowance of exactly 150, this starts the countdown at 150.
            this.rowsUntilLimit = file.MaxRowCount - file.RowCountBase;
            if (this.rowsUntilLimit - 150 < 0) {
                this.rowsUntilLimit = int.MaxValue;
            }
        }

        public GemBox.Spreadsheet.ExcelFile GetFile() {
            return this.file;
        }

        public GemBox.Spreadsheet.ExcelWorksheet GetWorksheet() {
            return this.worksheet;
        }

        public GemBox.Spreadsheet.HtmlLoadOptions GetOptions() {
            return this.options;
        }

        public int GetRowIndex() {
            return this.rowIndex;
        }

        private void SetRowIndex(int value) {
            this.rowIndex = value;
        }

        public int GetColumnIndex() {
            return this.columnIndex;
        }

        private void SetColumnIndex(int value) {
            this.columnIndex = value;
        }

        public System.Text.StringBuilder GetTextBuffer() {
            return this.textBuffer;
        }

        public void SetTextBuffer(System.Text.StringBuilder value) {
            this.textBuffer = value;
        }

        public int GetPendingTrim() {
            return this.pendingTrim;
        }

        public void SetPendingTrim(int value) {
            this.pendingTrim = value;
        }


        /// <summary>
        /// Clearing the buffer also clears pendingTrim, so held-back whitespace from the previous
        /// cell is dropped.
        /// </summary>
        private void ResetTextBuffer()
        {
            if (this.GetTextBuffer() != null)
            {
                this.SetTextBuffer(null);
                this.SetPendingTrim(0);
            }
        }

        /// <summary>
        /// Moves right past cells that lie inside a merged range but are not its top-left cell. For
        /// a merge over rows 0–1 and columns 0–1, at row 1 the cursor moves from column 0 to column
        /// 2.
        /// </summary>
        private void SkipMergedCells()
        {
            GemBox.Spreadsheet.ExcelRow excelRow = this.GetWorksheet().Rows[this.GetRowIndex()];
            while (true)
            {
                GemBox.Spreadsheet.CellRange mergedRange = excelRow.Cells[this.GetColumnIndex()].MergedRange;
                GemBox.Spreadsheet.CellRange cellRange = mergedRange;
                if (mergedRange != (GemBox.Spreadsheet.CellRange)null && (this.GetColumnIndex() > cellRange.FirstColumnIndex || this.GetRowIndex() > cellRange.FirstRowIndex) && this.GetColumnIndex() <= cellRange.LastColumnIndex) {
                    this.SetColumnIndex(this.GetColumnIndex() + 1);
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// Each call counts as a cell access for the notice countdown. Negative indexes are clamped
        /// to 0.
        /// </summary>
        public GemBox.Spreadsheet.ExcelCell GetCurrentCell()
        {
            if (this.trialRandom != null)
            {
                if (--this.cellsUntilNotice < 0) {
                    this.cellsUntilNotice = this.trialRandom.Next(10, 31);
                }
            }

            int row = ((this.GetRowIndex() < 0) ? 0 : this.GetRowIndex());
            int column = ((this.GetColumnIndex() < 0) ? 0 : this.GetColumnIndex());
            return this.GetWorksheet().Cells[row, column];
        }

        /// <summary>
        /// Moves to column 0 of the next row and clears the cell buffer. With an allowance of 150,
        /// calls 1–149 proceed unchecked and call 150 consults the limit action.
        /// </summary>
        public void NextRow()
        {
            if (this.GetFile().MaxRowCount - this.GetFile().RowCountBase == 150)
            {
                int remaining = this.rowsUntilLimit--;
                // Stop restores the counter and returns without advancing, so the cursor stays on
                // row 149. ContinueAsTrial advances once more, then starts the random notice. The
                // default action calls ThrowFreeLimitReached once the counter goes negative.
                if (remaining <= 1)
                {
                    switch (GemBox.Spreadsheet.SpreadsheetInfo.GetFreeLimitAction(this.GetFile()))
                    {
                        case GemBox.Spreadsheet.FreeLimitReachedAction.Stop:
                            this.rowsUntilLimit++;
                            return;

                        case GemBox.Spreadsheet.FreeLimitReachedAction.ContinueAsTrial:
                            if (this.rowsUntilLimit >= 0) {
                                break;
                            }
                            this.rowsUntilLimit--;
                            this.trialRandom = new System.Random();
                            break;

                        default:
                            if (this.rowsUntilLimit >= 0) {
                                break;
                            }
                            GemBox.Spreadsheet.SpreadsheetInfo.ThrowFreeLimitReached();
                            break;
                    }
                }
            }

            this.ResetTextBuffer();

            int row = this.GetRowIndex();
            this.SetRowIndex(row + 1);

            this.SetColumnIndex(0);
        }

        /// <summary>
        /// Moves one column right and then past any merged cells. The buffer is cleared first, so
        /// the next text starts a new value.
        /// </summary>
        public void NextColumn()
        {
            if (this.trialRandom != null)
            {
                if (--this.cellsUntilNotice < 0) {
                    this.cellsUntilNotice = this.trialRandom.Next(10, 31);
                }
            }

            this.ResetTextBuffer();

            int column = this.GetColumnIndex();
            this.SetColumnIndex(column + 1);

            // Skipping merged cells here keeps rows from earlier row-spanning cells from being
            // overwritten.
            this.SkipMergedCells();
        }

        /// <summary>
        /// Marks a subrange anchored at the cursor as merged, sized from the two spans, when either
        /// span exceeds 1. Cells covered by earlier merges are skipped first, so the merge starts
        /// at a free column.
        /// </summary>
        public void MergeCells(int columnSpan, int rowSpan)
        {
            if (this.trialRandom != null)
            {
                if (--this.cellsUntilNotice < 0) {
                    this.cellsUntilNotice = this.trialRandom.Next(10, 31);
                }
            }

            this.SkipMergedCells();
            if (rowSpan > 1 || columnSpan > 1) {
                int firstRowIndex = this.GetRowIndex();
                int firstColumnIndex = this.GetColumnIndex();

                this.GetWorksheet().Cells.GetSubrangeRelative(firstRowIndex, firstColumnIndex, rowSpan, columnSpan).Merged = true;
            }
        }


        /// <summary>
        /// Returns the text unchanged unless the notice countdown is exactly 0, in which case
        /// TrialNotice replaces it.
        /// </summary>
        public string NormalizeText(string text)
        {
            if (this.cellsUntilNotice != 0) {
                return text;
            }
            return HtmlSpreadsheetLoader.OutputWriter.TrialNotice;
        }

        /// <summary>
        /// A buffer that is null, empty or a single space counts as empty, so a lone separator
        /// space does not start a new row or column.
        /// </summary>
        public bool IsBufferEmpty() {
            if (this.GetTextBuffer() == null || this.GetTextBuffer().Length == 0 || (this.GetTextBuffer().Length == 1 && this.GetTextBuffer()[0] == ' ')) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Per-list state: its type, the next item number starting at 1, and whether ProcessListItem
    /// created it for an item outside any list.
    /// </summary>
    private sealed class ListState
    {
        private readonly bool isRoot;

        private readonly HtmlSpreadsheetLoader.ListType2 listType;

        private int itemNumber = 1;

        public ListState(HtmlSpreadsheetLoader.ListType2 listType, bool isRoot)
        {
            this.listType = listType;
            this.isRoot = isRoot;
        }

        public bool IsRootList() {
            return this.isRoot;
        }

        public HtmlSpreadsheetLoader.ListType2 GetListType() {
            return this.listType;
        }

        public int GetItemNumber() {
            return this.itemNumber;
        }

        public void SetItemNumber(int value) {
            this.itemNumber = value;
        }
    }

    private enum ListType2
    {
        Ordered,

        UnOrdered
    }

    /// <summary>
    /// How deep the walk is inside a table. Line breaks, rules and blocks move rows only in
    /// OutsideTable and add in-cell newlines only in TableCell.
    /// </summary>
    private enum TableScope
    {
        OutsideTable,

        Table,

        TableRow,

        TableCell
    }
}
