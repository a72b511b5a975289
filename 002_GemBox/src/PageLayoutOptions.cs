/*
 * Mutable bag of page layout settings: a page, a text origin, bounds with an optional offset, a
 * set of boolean flags, a ratio and an integer scale factor. Only GetCombinedBounds computes
 * anything; every other member stores or returns a field, and the setters accept any value without
 * checks.
 */
#nullable enable

internal sealed class PageLayoutOptions
{
    /// <summary>
    /// Starts as null despite the non-nullable type, so SetPage must be called before the result of
    /// GetPage is used.
    /// </summary>
    private PageDescriptor page = null!;
    private TextDirection origin;
    private PathContext bounds;
    /// <summary>
    /// Null means no offset, and GetCombinedBounds then returns the bounds as stored.
    /// </summary>
    private PathContext? offset;
    private bool locked;
    private bool selected;
    private bool dirty;
    private bool enabled;
    private bool expanded;
    private bool readOnly;
    private bool printable;
    private bool compressed;
    /// <summary>
    /// Defaults to 0.0, and every boolean field except autoScaled defaults to false.
    /// </summary>
    private double ratio;
    private bool mirrored;
    /// <summary>
    /// The only settings with non-zero defaults: auto scaling is on and the scale factor starts at
    /// 1.
    /// </summary>
    private bool autoScaled = true;
    private int scaleFactor = 1;

    public PageLayoutOptions()
    {}

    public PageDescriptor GetPage()
    {
        return page;
    }

    public void SetPage(PageDescriptor value)
    {
        page = value;
    }

    public TextDirection GetOrigin()
    {
        return origin;
    }

    public void SetOrigin(TextDirection value)
    {
        origin = value;
    }

    public PathContext GetBounds()
    {
        return bounds;
    }

    public void SetBounds(PathContext value)
    {
        bounds = value;
    }

    public PathContext? GetOffset()
    {
        return offset;
    }

    public void SetOffset(PathContext? value)
    {
        offset = value;
    }

    /// <summary>
    /// Adds each edge of the offset to the same edge of the bounds, so an offset can move and
    /// resize them. Bounds with left 10, top 20, right 110 and bottom 220 plus an offset of 5, -5,
    /// 5, -5 give 15, 15, 115, 215.
    /// </summary>
    public PathContext GetCombinedBounds()
    {
        if (GetOffset().HasValue)
        {
            PathContext baseBounds = GetBounds();
            // GetValueOrDefault cannot fall back here because HasValue was just checked.
            PathContext shift = GetOffset().GetValueOrDefault();
            return new PathContext(
                baseBounds.GetLeft() + shift.GetLeft(),
                baseBounds.GetTop() + shift.GetTop(),
                baseBounds.GetRight() + shift.GetRight(),
                baseBounds.GetBottom() + shift.GetBottom());
        }

        return GetBounds();
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public bool IsSelected()
    {
        return selected;
    }

    public void SetSelected(bool value)
    {
        selected = value;
    }

    public bool IsDirty()
    {
        return dirty;
    }

    public void SetDirty(bool value)
    {
        dirty = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool IsExpanded()
    {
        return expanded;
    }

    public void SetExpanded(bool value)
    {
        expanded = value;
    }

    public bool IsReadOnly()
    {
        return readOnly;
    }

    public void SetReadOnly(bool value)
    {
        readOnly = value;
    }

    public bool IsAutoScaled()
    {
        return autoScaled;
    }

    public void SetAutoScaled(bool value)
    {
        autoScaled = value;
    }

    public bool IsPrintable()
    {
        return printable;
    }

    public void SetPrintable(bool value)
    {
        printable = value;
    }

    public bool IsCompressed()
    {
        return compressed;
    }

    public void SetCompressed(bool value)
    {
        compressed = value;
    }

    public int GetScaleFactor()
    {
        return scaleFactor;
    }

    public void SetScaleFactor(int value)
    {
        scaleFactor = value;
    }

    public double GetRatio()
    {
        return ratio;
    }

    public void SetRatio(double value)
    {
        ratio = value;
    }

    public bool IsMirrored()
    {
        return mirrored;
    }

    public void SetMirrored(bool value)
    {
        mirrored = value;
    }
}
