/// <summary>
/// Keeps an execution context and color options fixed at construction and, for each frame, creates
/// an ImageFrameProcessor that receives this instance with the configuration, frame and render
/// options.
/// </summary>
internal sealed class ImageSourceFactory2: Operation
{
private readonly ExecutionContext source;
private readonly ColorValue3 colorOptions;
public ImageSourceFactory2(ExecutionContext source, ColorValue3 colorOptions)
{
this.source=source; this.colorOptions=colorOptions;
}
public ExecutionContext GetSource()
{
return source;
}
public ColorValue3 GetOptions()
{
return colorOptions;
}
public IQuantizer<TPixel> CreateProcessor<TPixel>(Configuration configuration,ImageFrame<TPixel> frame, RenderOptions options) where TPixel: unmanaged,IPixel<TPixel>
{
return new ImageFrameProcessor<TPixel>(configuration,this,frame,options);
}
}
