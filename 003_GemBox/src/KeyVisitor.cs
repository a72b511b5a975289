/// <summary>
/// Keeps a key target and a blend flag fixed at construction and, for each frame, creates a
/// PixelFrame3 processor that receives this instance with the configuration, source frame and
/// render options.
/// </summary>
internal sealed class KeyVisitor: Operation
{
private readonly KeyTarget settings;
private readonly bool blendEnabled;
public KeyVisitor(KeyTarget settings, bool blendEnabled)
{
this.settings=settings; this.blendEnabled=blendEnabled;
}
public KeyTarget GetSettings()
{
return settings;
}
public bool IsBlendEnabled()
{
return blendEnabled;
}
public IQuantizer<TPixel> CreateProcessor<TPixel>(Configuration configuration, ImageFrame<TPixel> source, RenderOptions options) where TPixel: unmanaged,IPixel<TPixel>
{
return new PixelFrame3<TPixel>(configuration,this,source,options);
}
}
