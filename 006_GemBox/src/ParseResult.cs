using System.Collections;

/// <summary>
/// Holds two operands, an operator code, three flags and an item list, assigned in the order the
/// constructor receives them.
/// </summary>
internal sealed class ParseResult
{
    #region Fields

    private StorageItem2 leftOperand;

    private StorageItem2 rightOperand;

    private int operatorCode;

    private bool resolved;

    private bool flagged;

    private bool isChecked;

    private ArrayList items;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ParseResult"/> class.
    /// </summary>
    internal ParseResult(StorageItem2 nCnfStyleHorLast, StorageItem2 nCnfStyleVertLast, int nCnfStyleFirstLast, bool nBoolBands, bool nBoolFirstColLast, bool fBoolLastCol, ArrayList nLsPredefinedTableLook)
    {
        // The items list is stored by reference, so later changes made by the caller show through
        // GetItems.
        this.leftOperand = nCnfStyleHorLast;
        this.rightOperand = nCnfStyleVertLast;
        this.operatorCode = nCnfStyleFirstLast;
        this.resolved = nBoolBands;
        this.flagged = nBoolFirstColLast;
        this.isChecked = fBoolLastCol;
        this.items = nLsPredefinedTableLook;
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Gets the <see cref="leftOperand"/> value.
    /// </summary>
    internal StorageItem2 GetLeftOperand()
    {
        return this.leftOperand;
    }

    /// <summary>
    /// Gets the <see cref="rightOperand"/> value.
    /// </summary>
    internal StorageItem2 GetRightOperand()
    {
        return this.rightOperand;
    }

    /// <summary>
    /// Gets the <see cref="operatorCode"/> value.
    /// </summary>
    internal int GetOperatorCode()
    {
        return this.operatorCode;
    }

    /// <summary>
    /// Gets the <see cref="resolved"/> value.
    /// </summary>
    internal bool IsResolved()
    {
        return this.resolved;
    }

    /// <summary>
    /// Sets the <see cref="resolved"/> value.
    /// </summary>
    internal void SetResolved(bool value)
    {
        this.resolved = value;
    }

    /// <summary>
    /// Gets the <see cref="flagged"/> value.
    /// </summary>
    public bool IsFlagged()
    {
        return this.flagged;
    }

    /// <summary>
    /// Sets the <see cref="flagged"/> value.
    /// </summary>
    public void SetFlagged(bool value)
    {
        this.flagged = value;
    }

    /// <summary>
    /// Gets the <see cref="isChecked"/> value.
    /// </summary>
    public bool IsChecked()
    {
        return this.isChecked;
    }

    /// <summary>
    /// Sets the <see cref="isChecked"/> value.
    /// </summary>
    public void SetChecked(bool value)
    {
        this.isChecked = value;
    }

    /// <summary>
    /// Gets the <see cref="items"/> value.
    /// </summary>
    public ArrayList GetItems()
    {
        return this.items;
    }

    #endregion
}
