/// <summary>
/// Cached renderer for view hosts that adds nothing beyond the base constructor.
/// </summary>
internal sealed class RendererWithState : CachedRenderer<ViewHost>
{
    public RendererWithState(ViewHost host) : base(host)
    {
    }
}
