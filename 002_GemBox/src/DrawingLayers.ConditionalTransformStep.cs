/*
 * Computes and caches the bounds of the shape that ClipShapeBounds.SelectShape picks from source,
 * target, the active flag and fallback, evaluated with transformSource repainted in
 * PresetColors.ahys. The constructor and SetActive reset the cache to PreciseRect.bgot, and Result
 * recomputes only while the cache reports IsNegative(). GetTransform returns identity while the
 * step is active and source's transform otherwise.
 */
using System.Numerics;

internal sealed partial class DrawingLayers : DrawingContext3
{
    private struct ConditionalTransformStep : BoundsProvider
    {
        private PathGeometry4 source;

        private DrawOptions target;

        private Stroke transformSource;

        private RenderSurface<Pixel> geometry;

        private RenderCache transformEvaluator;

        private DrawOptions fallback;

        private bool isActive;

        private PreciseRect cachedResult;

        public ConditionalTransformStep(PathGeometry4 a, DrawOptions b, in Stroke c, RenderSurface<Pixel> d, RenderCache e, DrawOptions f = null)
        {
            source = a;
            target = b;
            transformSource = c;
            geometry = d;
            transformEvaluator = e;
            fallback = f;
            isActive = true;
            cachedResult = PreciseRect.bgot;
        }

        public void SetActive(bool a)
        {
            // The step should be active when a is false or source's transform is identity; the
            // flag and cache change only when that disagrees with isActive. Example: active, a
            // true and a non-identity transform give false, so the step deactivates.
            if (isActive != (!a || source.afrx().IsIdentity))
            {
                isActive = !isActive;
                // Invalidate
                cachedResult = PreciseRect.bgot;
            }
        }

        public PreciseRect Result()
        {
            if (cachedResult.IsNegative())
            {
                // Because fallback is passed by ref, SelectShape can replace the stored value.
                cachedResult = transformEvaluator.auzr(
                    transformSource.WithPaint(PresetColors.ahys),
                    TransformExtensions.GetTransform((IGraphicsBuilder)geometry),
                    Matrix3x2.Identity
                ).aulz(ClipShapeBounds.SelectShape(source, target, isActive, ref fallback)
                ).GetBounds();
            }

            return cachedResult;
        }

        public Matrix3x2 GetTransform()
            => isActive ? Matrix3x2.Identity : source.afrx();
    }
}
