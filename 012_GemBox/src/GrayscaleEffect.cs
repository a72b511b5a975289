/// <summary>
/// Maps the main pixel vector to an approximate color in the grayscale color space, built from the
/// vector's grey average.
/// </summary>
internal sealed class GrayscaleEffect<T> : AnimationBuilder<T> where T : unmanaged, IElement<T>
{
    public GrayscaleEffect(RenderContext context) : base(context)
    {
    }
    protected override PixelColor BuildGrayscaleOutput(PixelVector ipvMain, IDocumentSession session)
    {
        return PixelColor.CreateApprox(ColorSpace2.Grayscale, ipvMain.GreyAverage());
    }
}
