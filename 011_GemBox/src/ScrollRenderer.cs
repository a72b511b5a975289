/// <summary>
/// Cached renderer for any dtk item; focus stays off, so its layout applies no padding.
/// </summary>
internal sealed class ScrollRenderer : CachedRenderer<dtk>
{
    public ScrollRenderer(dtk item) : base(item)
    {
    }
}
