/// <summary>
/// A cell range that keeps one value, rich value and formula for its whole area and always reports
/// itself as merged, so worksheet cells can point at it as their merge range. A formula is kept in
/// the stored value as a CellFormula. Value, RichValue and Formula check for one first and send
/// reads and writes to its cached results, so a formula survives assignments to Value. Comment and
/// Hyperlink build fresh views over the worksheet collections on every access. MarkMergedRows and
/// MarkMergedColumns attach this range to worksheet cells.
/// </summary>
internal sealed class CellValueRange : GemBox.Spreadsheet.CellRange
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private object storedValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private GemBox.Spreadsheet.RichData.RichValueBase richValue;

    /// <summary>
    /// Copies only the bounds of the given range; no value, rich value or formula is carried over.
    /// </summary>
    internal CellValueRange(GemBox.Spreadsheet.CellRange range) : base(range.Parent, range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, range.LastColumnIndex)
    {
    }

    /// <summary>
    /// Rebinds source's bounds to another worksheet; source's stored and rich values are not
    /// copied.
    /// </summary>
    internal CellValueRange(GemBox.Spreadsheet.ExcelWorksheet worksheet, CellValueRange source) : base(worksheet, source.FirstRowIndex, source.FirstColumnIndex, source.LastRowIndex, source.LastColumnIndex)
    {
    }

    public override object Value
    {
        get
        {
            object value = StoredValue;
            // A formula yields its last cached result rather than its text, and text runs are
            // flattened to plain text.
            CellFormula formula = value as CellFormula;
            if (formula != null)
                return formula.GetCachedValue();
            TextRuns text = value as TextRuns;
            if (text != null)
                return text.GetText();
            return value;
        }
        set
        {
            // A null value skips type validation and, without a formula, simply clears the stored
            // value.
            if (value != null)
                GemBox.Spreadsheet.ExcelFile.ValidateValueType(value);
            CellFormula formula = StoredValue as CellFormula;
            // While a formula is stored, the assigned value only replaces its cached result; the
            // formula stays and OnValueChanged is not raised.
            if (formula != null)
            {
                formula.SetCachedValue(value, true);
                return;
            }
            StoredValue = value;
            OnValueChanged(value);
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal override object StoredValue
    {
        get
        {
            return storedValue;
        }
        set
        {
            storedValue = value;
        }
    }

    public override GemBox.Spreadsheet.RichData.RichValueBase RichValue
    {
        get
        {
            CellFormula formula = StoredValue as CellFormula;
            if (formula != null)
                return formula.GetRichValue();
            return richValue;
        }
        set
        {
            // The Value assignment runs first, so when a formula is stored it lands in the
            // formula's cached result before the rich value is handed to the formula.
            Value = StringTable.GetLabel(-535718293);
            CellFormula formula = StoredValue as CellFormula;
            if (formula != null)
            {
                formula.SetRichValue(value);
                return;
            }
            richValue = value;
        }
    }

    public override GemBox.Spreadsheet.ExcelComment Comment
    {
        get
        {
            // Each read creates a new view bound to this range; comment data lives in the
            // worksheet's Comments collection, not in this object.
            return new GemBox.Spreadsheet.ExcelComment(Parent.Comments, this);
        }
        set
        {
            // Copies the source comment's state into a new DrawingState owned by this worksheet;
            // null, or a comment without state, clears this range's comment.
            Comment.GetStorage().SetState(value != null && value.GetStorage().GetState() != null ? new DrawingState(Parent, value.GetStorage().GetState()) : null);
        }
    }

    public override GemBox.Spreadsheet.SpreadsheetHyperlink Hyperlink
    {
        get
        {
            return new GemBox.Spreadsheet.SpreadsheetHyperlink(Parent.Hyperlinks, this);
        }
        [param: System.Diagnostics.CodeAnalysis.AllowNull]
        set
        {
            // Copies the source state into a new NameInfo; null or stateless input removes this
            // range's hyperlink.
            Hyperlink.GetStorage().SetState(value != null && value.GetStorage().GetState() != null ? new NameInfo(value.GetStorage().GetState()) : null);
        }
    }

    public override string Formula
    {
        get
        {
            CellFormula formula = StoredValue as CellFormula;
            if (formula == null)
                return null;
            return formula.GetFormulaText();
        }
        set
        {
            // Any non-empty text replaces the stored value, plain or formula, with a new
            // CellFormula; null or empty clears the value entirely.
            if (!string.IsNullOrEmpty(value))
            {
                StoredValue = new CellFormula(Parent, value);
                return;
            }
            StoredValue = null;
        }
    }

    public override string FormulaR1C1
    {
        get
        {
            // The evaluator is anchored at the top-left cell, so relative references resolve
            // against it when the A1 formula is rewritten in R1C1 form.
            CellEvaluator evaluator = new CellEvaluator(this[0, 0], default(System.Nullable<bool>));
            Argument argument = evaluator.GetOwner().ParseFormula(Formula, evaluator);
            evaluator.SetDirtyMarked(true);
            return StringTable.GetLabel(-535704661) + argument.ToFormulaText(false, evaluator);
        }
        set
        {
            CellEvaluator evaluator = new CellEvaluator(this[0, 0], default(System.Nullable<bool>));
            evaluator.SetDirtyMarked(true);
            Argument argument = evaluator.GetOwner().ParseFormula(value, evaluator);
            // The parsed formula is written back through Formula, which replaces any stored value
            // with a new CellFormula.
            Formula = StringTable.GetLabel(-535704661) + argument.ToFormulaText(false);
        }
    }

    internal CellFormula GetFormulaValue()
    {
        return StoredValue as CellFormula;
    }

    public override bool Merged
    {
        get
        {
            // Always true; assigning any value throws InvalidOperationException.
            return true;
        }
        set
        {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535099587));
        }
    }

    /// <summary>
    /// Points each cell in rowCount rows from firstRow, across this range's columns, at this range.
    /// Cells that already belong to a merged range keep it, and a rowCount of zero or less does
    /// nothing. Example: firstRow 5 and rowCount 2 over columns 1 to 3 touch six cells.
    /// </summary>
    internal void MarkMergedRows(int firstRow, int rowCount)
    {
        if (rowCount > 0)
        {
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = FirstColumnIndex; column <= LastColumnIndex; column++)
                {
                    if (Parent.Rows[firstRow + row].AllocatedCells[column].MergedRange == null)
                        Parent.Rows[firstRow + row].AllocatedCells[column].SetMergedRange(this);
                }
            }
        }
    }

    /// <summary>
    /// Same as MarkMergedRows, but covers columnCount columns from firstColumn over this range's
    /// rows.
    /// </summary>
    internal void MarkMergedColumns(int firstColumn, int columnCount)
    {
        if (columnCount > 0)
        {
            for (int column = 0; column < columnCount; column++)
            {
                for (int row = FirstRowIndex; row <= LastRowIndex; row++)
                {
                    if (Parent.Rows[row].AllocatedCells[firstColumn + column].MergedRange == null)
                        Parent.Rows[row].AllocatedCells[firstColumn + column].SetMergedRange(this);
                }
            }
        }
    }

    /// <summary>
    /// Each flag is handled independently, so Content | Comment clears both; bits other than these
    /// three are not checked here.
    /// </summary>
    internal override void Clear(GemBox.Spreadsheet.ClearOptions options)
    {
        if ((options & GemBox.Spreadsheet.ClearOptions.Content) != 0)
            ClearContent();
        if ((options & GemBox.Spreadsheet.ClearOptions.Comment) != 0)
            ClearComment();
        if ((options & GemBox.Spreadsheet.ClearOptions.Hyperlink) != 0)
            ClearHyperlink();
    }

    private void ClearContent()
    {
        // Writes the field directly, so a formula is dropped along with its cached value and
        // OnValueChanged is not raised; the rich value is left as is.
        storedValue = null;
    }

    private void ClearComment()
    {
        // Assigns null only when a comment exists, and goes through the Comment setter to clear
        // its stored state.
        if (Comment.Exists)
            Comment = null;
    }

    private void ClearHyperlink()
    {
        if (Hyperlink.Exists)
            Hyperlink = null;
    }

    internal override GemBox.Spreadsheet.CellRange ToCellRange()
    {
        return new GemBox.Spreadsheet.CellRange(Parent, this);
    }
}
