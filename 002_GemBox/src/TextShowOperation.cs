internal sealed partial class TextShowOperation : ContentOperator
{
    private readonly ImageCore pageSurface;

    private readonly IntPoint layoutInfo;

    private readonly DrawOptions overlay;

    private readonly Filter fontSet;

    private readonly ColorProfile textureSource;

    private readonly float scale;

    public TextShowOperation(ImageCore surface, IntPoint layout, Filter fonts, ColorProfile textures, float scaleFactor, DrawOptions options = null)
    {
        pageSurface = surface;
        layoutInfo = layout;
        fontSet = fonts;
        textureSource = textures;
        scale = scaleFactor;
        overlay = options;
    }

    public ImageCore Surface
    {
        get
        {
            return pageSurface;
        }
    }

    public IntPoint GetLayoutInfo()
    {
        return layoutInfo;
    }

    public DrawOptions Overlay
    {
        get
        {
            return overlay;
        }
    }

    public Filter GetFontSet()
    {
        return fontSet;
    }

    public ColorProfile GetTextureSource()
    {
        return textureSource;
    }

    public float GetScale()
    {
        return scale;
    }

    public FrameRenderer2<TPixelBg> ExecutePass<TPixelBg>(ImageCache cache, ImageFrame<TPixelBg> frame, ProcessingOptions options) where TPixelBg : unmanaged, IPixel<TPixelBg>
    {
        // Builds a RenderPass from the cache, this operation, the frame and the options, and
        // passes it together with Surface to ConfigurationHelper.xiy. Output is read only after
        // that call returns, so the result is whatever that call left in the pass.
        TextShowOperation.RenderPass<TPixelBg> pass = new TextShowOperation.RenderPass<TPixelBg>(cache, this, frame, options);
        ConfigurationHelper.xiy(Surface, pass);
        return pass.Output;
    }
}
