/// <summary>
/// Renderer for display items that turns focus on at creation, so its layout applies padding.
/// </summary>
internal sealed class FocusedRenderer : CachedRenderer<DisplayItem>
{
    public FocusedRenderer(DisplayItem item) : base(item)
    {
        SetFocused(true);
    }
}
