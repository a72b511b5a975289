/*
 * Stores the mutable settings of one drawing item: size, enabled flag, fill, shadow, starting row
 * and column, layout, border, and an owner list that also serves as the parent the base class
 * sees. The filter set and the TextStyleScaler are created on first request, and HasFilters lets
 * callers test for filters without causing that creation. One static MeasureBase is shared by
 * every instance and is what the IOptionsProvider member returns, so SetSharedContext affects all
 * instances at once.
 */
using System.Diagnostics;

internal sealed class GraphicsState3 : StyleBase2, IOptionsProvider
{
    private static MeasureBase sharedContext;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ItemList2 owner;

    private BorderSet2 filters;

    private TextStyleScaler textStyleScaler;

    private bool enabled;

    private double width;

    private double height;

    private VerticalAlignment4 fill;

    private Brush3 shadow;

    private int startRow;

    private int startColumn;

    private RangeMeasure layout;

    private DataBarRule border;

    internal static MeasureBase GetSharedContext()
    {
        return sharedContext;
    }

    internal static void SetSharedContext(MeasureBase value)
    {
        sharedContext = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public double GetWidth()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetHeight()
    {
        return height;
    }

    public void SetHeight(double value)
    {
        height = value;
    }

    public VerticalAlignment4 GetFill()
    {
        return fill;
    }

    public void SetFill(VerticalAlignment4 value)
    {
        fill = value;
    }

    public BorderSet2 GetFilters()
    {
        return filters ?? (filters = new BorderSet2());
    }

    public void SetFilters(BorderSet2 value)
    {
        filters = value;
    }

    public bool HasFilters()
    {
        return filters != null;
    }

    /// <summary>
    /// Returns false without allocating when no filter set exists. Otherwise the side is visible
    /// when caig() on its entry returns false.
    /// </summary>
    public bool IsVisible(BorderSide side)
    {
        if (HasFilters())
        {
            return !GetFilters()[side].caig();
        }
        return false;
    }

    public Brush3 GetShadow()
    {
        return shadow;
    }

    public void SetShadow(Brush3 value)
    {
        shadow = value;
    }

    public int GetStartRow()
    {
        return startRow;
    }

    public void SetStartRow(int value)
    {
        startRow = value;
    }

    public int GetStartColumn()
    {
        return startColumn;
    }

    public void SetStartColumn(int value)
    {
        startColumn = value;
    }

    /// <summary>
    /// The scaler is built once with this instance and cached, so repeated calls return the same
    /// object.
    /// </summary>
    public TextStyleScaler DrawingExtensions()
    {
        return textStyleScaler ?? (textStyleScaler = new TextStyleScaler(this));
    }

    public RangeMeasure GetLayout()
    {
        return layout;
    }

    public void SetLayout(RangeMeasure value)
    {
        layout = value;
    }

    public DataBarRule GetBorder()
    {
        return border;
    }

    public void SetBorder(DataBarRule value)
    {
        border = value;
    }

    public ItemList2 GetOwner()
    {
        return owner;
    }

    /// <summary>
    /// Lets the base class reach the owner list, which is null until SetOwner is called.
    /// </summary>
    private protected override ItemCollectionBase2 Parent()
    {
        return owner;
    }

    internal void SetOwner(ItemList2 value)
    {
        owner = value;
    }

    MeasureBase IOptionsProvider.__nc21c8a23dda5592d843998a9()
    {
        return GetSharedContext();
    }
}
