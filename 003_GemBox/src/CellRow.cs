/// <summary>
/// Holds an ordered list of FormulaReference items and builds it from text split into top-level
/// arguments. Parse takes each piece from SplitArguments and turns it into a reference with
/// FormulaReference.Create. When a piece with Target() 0 follows a space separator and the last
/// item also has Target() 0, Parse replaces that item with one built from both values instead of
/// adding a new one. Join writes the non-null items back out with a separator, which is a comma by
/// default. The enumerator reads items by position through the indexer.
/// </summary>
internal sealed class CellRow : System.Collections.Generic.IEnumerable<FormulaReference>, System.Collections.IEnumerable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<FormulaReference> cells = new System.Collections.Generic.List<FormulaReference>();

    public CellRow() { }

    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FormulaReference this[int index] { get { return this.cells[index]; } set { this.cells[index] = value; } }

    public int Size() { return this.cells.Count; }

    public void RemoveCell(int index) { this.cells.RemoveAt(index); }

    public System.Collections.Generic.IEnumerator<FormulaReference> GetEnumerator()
    {
        // Size() is read again on each step, so changes made to the list during enumeration show
        // up on the next step rather than raising List's enumerator check.
        for (int index = 0; index < this.Size(); index++)
        {
            yield return this[index];
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

    /// <summary>
    /// Both shorter overloads pass null for the worksheet and the calculation options.
    /// </summary>
    public static CellRow Parse(GemBox.Spreadsheet.ExcelFile file, string text) { return Parse(file, text, (GemBox.Spreadsheet.ExcelWorksheet)null); }

    public static CellRow Parse(GemBox.Spreadsheet.ExcelFile file, string text, GemBox.Spreadsheet.ExcelWorksheet worksheet) { return Parse(file, text, worksheet, (CalculationOptions2)null); }

    public static CellRow Parse(GemBox.Spreadsheet.ExcelFile file, string text, GemBox.Spreadsheet.ExcelWorksheet worksheet, CalculationOptions2 options)
    {
        var row = new CellRow();
        // Null or empty text gives an empty row, not null.
        if (!string.IsNullOrEmpty(text))
        {
            FormulaReference reference;
            // Char 0 means no separator has been seen yet, so the first piece can never merge into
            // an earlier one.
            var previousSeparator = (char)0;

            foreach (System.Tuple<string, char> part in SplitArguments(text))
            {
                var add = true;
                reference = FormulaReference.Create(file, part.Item1, worksheet, options, null, false, false);

                // For "1 2", the piece "1" arrives with separator ' '. If both "1" and "2" give
                // Target() 0, the second is folded into the first through the formatted label, and
                // the row keeps one item.
                if (reference.Target() == 0 && previousSeparator == ' ')
                {
                    var last = row.cells.Count > 0 ? row.cells[row.cells.Count - 1] : null;
                    if (last != null && last.Target() == 0)
                    {
                        row.cells[row.cells.Count - 1] = FormulaReference.FromText(file, string.Format(null, StringTable.GetLabel(-535404647), ((FormulaCellValue)last).Value(), ((FormulaCellValue)reference).Value()));
                        add = false;
                    }
                }

                if (add)
                {
                    row.cells.Add(reference);
                }

                // The separator that ended this piece decides whether the next piece may merge
                // into it.
                previousSeparator = part.Item2;
            }
        }

        return row;
    }

    internal void AddCell(FormulaReference reference) { this.cells.Add(reference); }

    /// <summary>
    /// A marked reference is added as the same object. Any other reference is rebuilt from its
    /// ToString text, so the row gets a new instance.
    /// </summary>
    internal void AddCellFrom(CellRow source, FormulaReference reference, GemBox.Spreadsheet.ExcelFile file)
    {
        if (reference.IsMarked())
        {
            this.cells.Add(reference);
        }
        else
        {
            this.cells.Add(FormulaReference.FromText(file, reference.ToString()));
        }
    }

    public override string ToString() { return this.Join(FormulaReference.DefaultFormat); }

    public string Join(IFormulaWriter writer) { return this.Join(',', writer); }

    internal string Join(char separator) { return this.Join(separator, FormulaReference.DefaultFormat); }

    internal string Join(char separator, IFormulaWriter writer)
    {
        var builder = new System.Text.StringBuilder();
        foreach (FormulaReference cell in this.cells)
        {
            if (cell != null)
            {
                builder.Append(cell.__n2424047c07da8e709cddbe82(writer)).Append(separator);
            }
        }

        // This drops the trailing separator that the loop added after the last item.
        if (builder.Length > 0)
        {
            builder.Length--;
        }

        // A row with no items, or with only null items, gives null rather than an empty string.
        return builder.Length > 0 ? builder.ToString() : null;
    }

    /// <summary>
    /// Yields each piece with the separator that ended it. It splits only on comma, space or
    /// semicolon outside quotes and at bracket depth 0. All three bracket kinds share one depth
    /// counter, so "SUM(A1, B1) C1" yields "SUM(A1, B1)" and "C1".
    /// </summary>
    private static System.Collections.Generic.IEnumerable<System.Tuple<string, char>> SplitArguments(string text)
    {
        int lastSeparator, depth, quotedDepth;
        var inDoubleQuotes = false;
        var inSingleQuotes = false;
        lastSeparator = -1;
        depth = quotedDepth = 0;

        for (var index = 0; index < text.Length; index++)
        {
            var ch = text[index];
            switch (ch)
            {
                // A double quote inside single quotes is treated as plain text, and a single quote
                // inside double quotes is treated the same way.
                case '"':
                    if (!inSingleQuotes)
                    {
                        inDoubleQuotes = !inDoubleQuotes;
                        quotedDepth = 0;
                    }

                    break;

                case '\'':
                    if (!inDoubleQuotes)
                    {
                        inSingleQuotes = !inSingleQuotes;
                        quotedDepth = 0;
                    }

                    break;

                case '(':
                case '[':
                case '{':
                    if (inSingleQuotes || inDoubleQuotes)
                    {
                        quotedDepth++;
                    }
                    else
                    {
                        depth++;
                    }

                    break;

                case ')':
                case ']':
                case '}':
                    if (inSingleQuotes || inDoubleQuotes)
                    {
                        quotedDepth--;
                    }
                    else
                    {
                        depth--;
                    }

                    break;

                case ',':
                case ' ':
                case '\x003B':
                    if (!inDoubleQuotes && !inSingleQuotes && depth == 0)
                    {
                        // Empty pieces between adjacent separators are skipped, but lastSeparator
                        // still moves. For example, "A1,,B1" yields only "A1" and "B1".
                        if (index - 1 - lastSeparator > 0)
                        {
                            // A space run followed by a comma or semicolon counts as that comma or semicolon.
                            var separator = ch;
                            var next = index;
                            // Text[index] is the space itself, so next moves past the whole space
                            // run. In "A1  ,B1", the scan from index 2 stops at 4 on ','. "A1"
                            // then gets ',' as its separator, and the later space and comma only
                            // produce empty pieces, which are skipped.
                            while (ch == ' ' && next < text.Length && text[next] == ' ')
                            {
                                next++;
                            }

                            if (ch == ' ' && next < text.Length && (text[next] == ',' || text[next] == '\x003B'))
                            {
                                separator = text[next];
                            }

                            yield return new System.Tuple<string, char>(text.Substring(lastSeparator + 1, index - 1 - lastSeparator), separator);
                        }

                        lastSeparator = index;
                    }

                    break;
            }
        }

        // The text after the last separator is yielded with char.MinValue, because no separator
        // ends it.
        if (text.Length - 1 - lastSeparator > 0)
        {
            yield return new System.Tuple<string, char>(text.Substring(lastSeparator + 1, text.Length - 1 - lastSeparator), char.MinValue);
        }
    }
}
