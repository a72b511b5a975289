/// <summary>
/// A mutable bag of render settings with a Get and Set pair for each field. No setter validates or
/// reacts to its value, and GetCombinedOffset is the only member that computes a result.
/// </summary>
internal sealed class RenderOptions
{
    private VerticalAlignment2 transform;
    private Brush4 fillBrush;
    private GridMetrics offset;
    /// <summary>
    /// Null means no extra offset; GetCombinedOffset then returns the base offset unchanged.
    /// </summary>
    private GridMetrics? extraOffset;

    private bool hasShadow;
    private bool isVisible;
    private bool isLocked;
    private bool isSelected;
    private bool isHighlighted;
    private bool isHidden;

    /// <summary>
    /// isEnabled is the only flag that starts true; all the other flags start false.
    /// </summary>
    private bool isEnabled = true;

    private bool isEditable;
    private bool isCollapsed;

    /// <summary>
    /// Line width starts at 1, while scale starts at 0.0.
    /// </summary>
    private int lineWidth = 1;

    private double scale;
    private bool isRotated;

    public RenderOptions()
    {

    }

    public VerticalAlignment2 GetTransform()
    {
        return transform;
    }

    public void SetTransform(VerticalAlignment2 @value)
    {
        this.transform = @value;
    }

    public Brush4 GetFillBrush()
    {
        return fillBrush;
    }

    public void SetFillBrush(Brush4 @value)
    {
        fillBrush = @value;
    }

    /// <summary>
    /// GridMetrics is a value type (it is used inside Nullable), so this returns a copy and
    /// changing that copy does not change the stored offset.
    /// </summary>
    public GridMetrics GetOffset()
    {
        return offset;
    }

    public void SetOffset(GridMetrics @value)
    {
        offset = @value;
    }

    public GridMetrics? GetExtraOffset()
    {
        return extraOffset;
    }

    public void SetExtraOffset(GridMetrics? @value)
    {
        extraOffset = @value;
    }

    public GridMetrics GetCombinedOffset()
    {
        // Example: a base of (1, 2, 3, 4) plus an extra of (10, 20, 30, 40) gives (11, 22, 33,
        // 44), added side by side for left, top, right and bottom.
        if (GetExtraOffset().HasValue)
        {
            var baseOffset = GetOffset();
            var additional = GetExtraOffset().GetValueOrDefault();
            return new GridMetrics(baseOffset.GetLeft() + additional.GetLeft(), baseOffset.GetTop() + additional.GetTop(), baseOffset.GetRight() + additional.GetRight(), baseOffset.GetBottom() + additional.GetBottom());
        }

        return GetOffset();
    }

    public bool GetHasShadow()
    {
        return hasShadow;
    }

    public void SetHasShadow(bool @value)
    {
        this.hasShadow = @value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool @value)
    {
        this.isVisible = @value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool @value)
    {
        this.isLocked = @value;
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool @value)
    {
        this.isSelected = @value;
    }

    public bool GetIsHighlighted()
    {
        return isHighlighted;
    }

    public void SetIsHighlighted(bool @value)
    {
        this.isHighlighted = @value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool @value)
    {
        this.isHidden = @value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool @value)
    {
        this.isEnabled = @value;
    }

    public bool GetIsEditable()
    {
        return isEditable;
    }

    public void SetIsEditable(bool @value)
    {
        isEditable = @value;
    }

    public bool GetIsCollapsed()
    {
        return isCollapsed;
    }

    public void SetIsCollapsed(bool @value)
    {
        isCollapsed = @value;
    }

    public int GetLineWidth()
    {
        return lineWidth;
    }

    /// <summary>
    /// Any int is stored, including zero or a negative value.
    /// </summary>
    public void SetLineWidth(int @value)
    {
        lineWidth = @value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double @value)
    {
        // Any double is stored as given, including zero, negative or NaN values.
        scale = @value;
    }

    public bool GetIsRotated()
    {
        return isRotated;
    }

    public void SetIsRotated(bool @value)
    {
        isRotated = @value;
    }
}
