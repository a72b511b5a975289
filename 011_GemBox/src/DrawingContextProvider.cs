/// <summary>
/// Supplies render targets by passing through any DrawingContextTarget argument unchanged and
/// returning null for every other object.
/// </summary>
internal sealed class DrawingContextProvider : DrawingContextBase
{
    public DrawingContextProvider() : base(null, false, false)
    {
    }

    protected override RenderTarget CreateDrawingContextCore(object obj)
    {
        return obj is DrawingContextTarget context ? context : null!;
    }
}
