/*
 * Caches the bounds of target evaluated with transformSource repainted in PresetColors.ahys, with
 * no source shape or active state. SetActive does nothing and GetTransform is always identity.
 * Result computes the bounds on its first call and reuses the cache afterwards, unless the
 * computed rectangle itself reports IsNegative().
 */
using System.Numerics;

internal sealed partial class DrawingLayers : DrawingContext3
{
    private struct ConstantTransformStep : BoundsProvider
    {
        private DrawOptions target;

        private Stroke transformSource;

        private RenderSurface<Pixel> geometry;

        private RenderCache transformEvaluator;

        private PreciseRect cachedResult;

        public ConstantTransformStep(DrawOptions a, in Stroke b, RenderSurface<Pixel> c, RenderCache d)
        {
            target = a;
            transformSource = b;
            geometry = c;
            transformEvaluator = d;
            cachedResult = PreciseRect.bgot;
        }

        public void SetActive(bool a) { }

        public PreciseRect Result()
        {
            if (cachedResult.IsNegative())
            {
                cachedResult = transformEvaluator.auzr(
                    transformSource.WithPaint(PresetColors.ahys),
                    TransformExtensions.GetTransform((IGraphicsBuilder)geometry),
                    Matrix3x2.Identity
                ).aulz(
                    target
                ).GetBounds();
            }

            return cachedResult;
        }

        public Matrix3x2 GetTransform()
            => Matrix3x2.Identity;
    }
}
