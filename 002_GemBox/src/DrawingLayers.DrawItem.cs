internal sealed partial class DrawingLayers : DrawingContext3
{
    /// <summary>
    /// A readonly value that pairs a render surface with a blend mode and a masked paint, all three
    /// set once in the constructor.
    /// </summary>
    private readonly struct DrawItem
    {
        private readonly RenderSurface<Pixel> geometry;

        private readonly BlendMode transform;

        private readonly MaskedPaint opacity;

        public DrawItem(RenderSurface<Pixel> a, BlendMode b, MaskedPaint c)
        {
            geometry = a;
            transform = b;
            opacity = c;
        }
    }
}
