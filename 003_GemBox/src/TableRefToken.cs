/// <summary>
/// A formula operand for a table reference that holds the table, its resolved cell range, the
/// reference text and whether the table has a header row. Tokens are created through the
/// calculation options' parser. Evaluation returns the range, and both text forms emit the token as
/// a constant through the formula writer. ReplaceStructuredRef rewrites each occurrence of a table
/// name and its bracketed specifier in formula text.
/// </summary>
internal sealed class TableRefToken : FormulaReference
{
    internal readonly string referenceText;
    private readonly GemBox.Spreadsheet.Tables.Table table;
    private readonly GemBox.Spreadsheet.CellRange range;
    private readonly bool hasHeaderRow;
    private readonly GemBox.Spreadsheet.ExcelFile ownerFile;

    /// <summary>
    /// ownerFile can differ from file and is null unless given; Owner returns it.
    /// </summary>
    internal TableRefToken(GemBox.Spreadsheet.ExcelFile file, GemBox.Spreadsheet.Tables.Table table, GemBox.Spreadsheet.CellRange range, string referenceText, bool hasHeaderRow, GemBox.Spreadsheet.ExcelFile ownerFile = null) : base(file)
    {
        this.table = table;
        this.range = range;
        this.referenceText = referenceText;
        this.hasHeaderRow = hasHeaderRow;
        this.ownerFile = ownerFile;
    }

    public GemBox.Spreadsheet.Tables.Table GetTable()
    {
        return table;
    }

    public GemBox.Spreadsheet.CellRange GetRange()
    {
        return range;
    }

    public bool GetHasHeaderRow()
    {
        return hasHeaderRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NameKind Target()
    {
        return NameKind.Table;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Value()
    {
        return GetRange();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Spreadsheet.ExcelFile Owner()
    {
        return ownerFile;
    }

    internal static string ReplaceStructuredRef(string formula, string tableName)
    {
        int index = 0;
        // Each case-insensitive match, together with any bracket group directly after it, is cut
        // out and replaced by a fixed label.
        while (index < formula.Length && (index = formula.IndexOf(tableName, index, System.StringComparison.OrdinalIgnoreCase)) >= 0)
        {
            int length = tableName.Length + GetBracketLength(formula, index + tableName.Length);
            formula = formula.Remove(index, length).Insert(index, StringTable.GetLabel(-535717479));
            index += 5;
        }
        return formula;
    }

    /// <summary>
    /// Returns the length of the bracket group at start, nested groups included, or 0 if no '[' is
    /// there; an unclosed group runs to the end of the text. Example: in "T[[A]]x" from index 1,
    /// the inner group measures 3, the scan jumps past it and the outer group returns 5.
    /// </summary>
    private static int GetBracketLength(string text, int start)
    {
        int position = start;
        if (position >= text.Length || text[position] != '[')
            return 0;
        while (++position < text.Length)
        {
            switch (text[position])
            {
                case '[':
                    // Skips the nested group so that its ']' does not close the outer one.
                    position += GetBracketLength(text, position) - 1;
                    break;
                case ']':
                    return position - start + 1;
            }
        }
        return position - start;
    }

    public static TableRefToken Create(GemBox.Spreadsheet.ExcelFile file, string name, GemBox.Spreadsheet.ExcelWorksheet worksheet)
    {
        return Create((CalculationOptions2)FormulaReference.DefaultKind, file, name, worksheet);
    }

    public static TableRefToken Create(CalculationOptions2 options, GemBox.Spreadsheet.ExcelFile file, string name, GemBox.Spreadsheet.ExcelWorksheet worksheet)
    {
        return options.ParseTableReference(file, name, worksheet);
    }

    public override bool Equals(object obj)
    {
        TableRefToken other = obj as TableRefToken;
        return other != null && EqualsCore(other);
    }

    /// <summary>
    /// Equality ignores the range, text and header flag: tokens match when they share the same
    /// workbook instance and equal tables.
    /// </summary>
    private bool EqualsCore(TableRefToken other)
    {
        return object.ReferenceEquals(this, other) || (other != null && object.ReferenceEquals(File, other.File) && object.Equals(GetTable(), other.GetTable()));
    }

    public override int GetHashCode()
    {
        // The hash uses only the file and the table, in line with EqualsCore; a null table
        // contributes 0.
        int fileHash = HashCodeExtensions.SafeHashCode(File);
        GemBox.Spreadsheet.Tables.Table currentTable = GetTable();
        return HashBuilder.Combine(fileHash, currentTable != null ? HashCodeExtensions.SafeHashCode(currentTable) : 0);
    }

    public override GemBox.Spreadsheet.CellRange Range()
    {
        return GetRange();
    }

    public override string ToFormulaText(IFormulaWriter writer)
    {
        return writer.WriteConstant(this);
    }

    public override string Format(IFormulaWriter writer, GemBox.Spreadsheet.ExcelCell cell)
    {
        return writer.WriteConstant(this);
    }
}
