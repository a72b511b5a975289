/*
 * Holds a name and a visibility flag and compares by value. The worksheet constructor leaves Name
 * null and sets IsVisible only when the visibility is SheetVisibility.Visible, so every other
 * visibility gives false.
 */
using GemBox.Spreadsheet;

#region CellFormatExtras

internal sealed class CellFormatExtras
{
    #region Fields

    public string Name;

    public bool IsVisible = true;

    #endregion

    public CellFormatExtras() { }

    private CellFormatExtras(string sheetName, bool visible)
    {
        this.Name = sheetName;
        this.IsVisible = visible;
    }

    public CellFormatExtras(ExcelWorksheet sheet)
        : this(null, sheet.Visibility == SheetVisibility.Visible) { }

    public override int GetHashCode() => HashBuilder.Combine(HashCodeExtensions.SafeHashCode(this.Name), this.IsVisible.GetHashCode());

    /// <summary>
    /// Two instances with null names and the same flag are equal.
    /// </summary>
    public override bool Equals(object obj) => obj is CellFormatExtras other && this.Name == other.Name && this.IsVisible == other.IsVisible;
}
#endregion
