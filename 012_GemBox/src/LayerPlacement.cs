internal sealed partial class LayerPlacement : IEffect {
    /// <summary>
    /// Holds the background, placement and owning effect until the foreground's pixel type is
    /// known. Output stays null until Build runs.
    /// </summary>
    private sealed class ResamplerBuilder<TPixel> : ResamplerBase2 where TPixel : unmanaged, IElement<TPixel> {
        private readonly RenderContext context;
        private readonly LayerPlacement owner;
        private readonly BufferDescriptor<TPixel> background;
        private readonly Placement placement;

        public ResamplerBuilder(RenderContext renderContext, LayerPlacement parent, BufferDescriptor<TPixel> target, Placement layout) {
            context = renderContext;
            owner = parent;
            background = target;
            placement = layout;
        }
        public IRenderScope<TPixel> Output {
            get;
            private set;
        }
        public void Build<TPixelFg>(BufferDescriptor<TPixelFg> foreground) where TPixelFg : unmanaged, IElement<TPixelFg> {
            // Build accepts a foreground of any pixel type and pairs it with the background type
            // in one resampler. The resampler also takes the owner's blend mode, opacity, offsets
            // and settings as they are at the time of the call.
            Output = new PixelResampler<TPixel, TPixelFg>(context, foreground, background, placement, owner.GetBlendMode(), owner.GetOpacity(), owner.GetOffsetX(), owner.GetOffsetY(), owner.Settings);
        }
    }
}
