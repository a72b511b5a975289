/*
 * Builds a grayscale filter sized to the input frame, which the base operation then uses.
 */
using SkiaSharp;

internal sealed class GrayscaleOperation<TPixel> : OperationBase<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public GrayscaleOperation(PipelineContext context) : base(context)
    {
    }

    protected override FilterResult CreateFilter(FrameInput input, RenderOptions options)
    {
        return FilterResult.Create(FilterKind.Grayscale, input.GetSize());
    }
}
