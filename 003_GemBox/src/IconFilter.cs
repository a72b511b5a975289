using GemBox.Spreadsheet;
using System.Globalization;

/// <summary>
/// Represents a filter by icon.
/// </summary>
internal sealed class IconFilter : Filter
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SpreadsheetIcon icon;


    internal IconFilter()
    {
    }


    /// <summary>
    /// Get the icon for filtering data.
    /// </summary>
    /// <returns>The icon used for filtering data.</returns>
    public SpreadsheetIcon GetIcon()
    {
        return this.icon;
    }


    /// <summary>
    /// Set the icon for filtering data.
    /// </summary>
    /// <param name="value">The icon used for filtering data.</param>
    public void SetIcon(SpreadsheetIcon value)
    {
        this.icon = value;
    }


    /// <summary>
    /// Filtering type.
    /// </summary>
    public override FilterType FilterType
    {
        get
        {
            return GemBox.Spreadsheet.FilterType.Icon;
        }
    }


    /// <summary>
    /// Represents the object as a string.
    /// </summary>
    /// <returns> The string that represents the Filter.</returns>
    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535787955), this.FilterType);
    }


    /// <summary>
    /// Every value passes; icon matching is not decided here.
    /// </summary>
    internal override bool Matches(IOptionalValues value)
    {
        return true;
    }


    /// <summary>
    /// The copy carries only the icon; the column argument is not used.
    /// </summary>
    internal override Filter CloneWithIcon(FilterColumn filterColumn)
    {
        IconFilter filter = new IconFilter();

        filter.SetIcon(this.GetIcon());

        return filter;
    }
}
