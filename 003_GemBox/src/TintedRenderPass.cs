internal sealed partial class TintedRenderPass<T0> : OverlayBase<T0> where T0 : unmanaged, IPixelFormat<T0> {
    public TintedRenderPass(IRenderContext renderContext, Viewport viewport, IResolver<T0> resolver, Bindings bindings) : base(renderContext, viewport, resolver, bindings) {
        this.viewport = viewport;
    }

    /// <summary>
    /// Runs once per closed generic type, so all instances with the same T0 share one tint value.
    /// </summary>
    static TintedRenderPass() {
        TintedRenderPass<T0>.tintColor = ColorFactory.ascy(0, 10, 0, 255);
    }

    protected override void Render() {
        // A border shape built from the viewport and the tint is dispatched before the base render
        // runs.
        DrawDispatcher.cqih(new BorderShape(viewport.ajui(), TintedRenderPass<T0>.tintColor), deop, deoo, ajcg());
        base.Render();
    }
}
