/*
 * Implements a filter of type Color that carries a negation flag and a style source. On first
 * request it builds a cell style over itself, and it copies itself into another column by
 * rebinding its style source to that column's style collection.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using GemBox.Spreadsheet;

internal sealed class ColorFilter : Filter, IFilterState<StyleOverrides>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CellStyle cellStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool negated;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StyleOverrides source;

    internal ColorFilter()
    {
    }

    public bool IsNegated()
    {
        return this.negated;
    }

    public void SetNegated(bool value)
    {
        this.negated = value;
    }

    internal StyleOverrides GetSource()
    {
        return this.source;
    }

    internal void SetSource(StyleOverrides value)
    {
        this.source = value;
    }

    public override FilterType FilterType
    {
        get
        {
            return FilterType.Color;
        }
    }

    /// <summary>
    /// Created lazily and cached. The StyleStore wraps the style collection reached through
    /// ActiveWorkbookHost rather than through a column, so that host must be set when this is first
    /// called.
    /// </summary>
    internal CellStyle GetCellStyle()
    {
        if (this.cellStyle == null)
            this.cellStyle = new CellStyle((IStyleSource) new StyleStore(ActiveWorkbookHost.cskk().csle().Range.Parent.Parent.Styles, (Filter) this));
        return this.cellStyle;
    }

    public override string ToString()
    {
        return string.Format((IFormatProvider) CultureInfo.InvariantCulture, StringTable.GetLabel(-535519953), (object) (this.IsNegated() ? StringTable.GetLabel(-535593355) : StringTable.GetLabel(-535519905)));
    }

    /// <summary>
    /// Accepts any values, so CanApply never rejects this filter.
    /// </summary>
    internal override bool CanApply(IOptionalValues values)
    {
        return true;
    }

    /// <summary>
    /// The clone gets the negation flag and a source passed through the target column's
    /// Styles.cont, but not the cached cell style, which the clone rebuilds on demand.
    /// </summary>
    internal override Filter CloneForColumn(FilterColumn column)
    {
        ColorFilter filter = new ColorFilter();
        filter.SetNegated(this.IsNegated());
        filter.SetSource(column.cskk().csle().Range.Parent.Parent.Styles.cont(this.GetSource(), true));
        return filter;
    }
}
