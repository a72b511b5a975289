internal sealed partial class FrameRenderer : FrameRendererBase, ContentOperator {
    private readonly GlyphRun4 glyphRun;
    private readonly TextDecorationRenderer decorationRenderer;
    /// <summary>
    /// The base receives an empty string as its third argument; the glyph run, passed by reference,
    /// is stored in the readonly field.
    /// </summary>
    public FrameRenderer(ClipRegion clip, RenderTarget target, in GlyphRun4 glyphRun, Equatable equatable, DecorationEffect effect, TextDecorationRenderer decorationRenderer, DrawOptions options = null) : base(clip, target, string.Empty, equatable, effect, options) {
        this.glyphRun = glyphRun;
        this.decorationRenderer = decorationRenderer;
    }
    /// <summary>
    /// Each call creates a new PixelRenderer bound to this instance and to the given cache, frame
    /// and options.
    /// </summary>
    FrameRenderer2<TPixel> ContentOperator.CreateRenderer<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) {
        return new FrameRenderer.PixelRenderer<TPixel>(cache, this, frame, options);
    }
}
