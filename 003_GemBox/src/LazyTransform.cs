/*
 * Computes a glyph run's clip region lazily: the run is hit-tested once at the transform's
 * translation, and the result is cached as the base region. The transform's linear part
 * (translation zeroed) is either baked into the region or handed to the caller through
 * GetTransform, never both.
 */
using System.Numerics;

internal struct LazyTransform : IDrawable
{
    private readonly GlyphRun3 glyphRun;
    private readonly Matrix3x2 transform;
    private readonly Converter2 converter;
    private bool applyLinearPart;
    private ClipRegion baseRegion;
    private ClipRegion transformedRegion;

    public LazyTransform(in GlyphRun3 glyphRun, in Matrix3x2 transform, Converter2 converter)
    {
        this.glyphRun = glyphRun;
        this.transform = transform;
        this.converter = converter;
        applyLinearPart = true;
        baseRegion = ClipRegion.Unset;
        transformedRegion = ClipRegion.Unset;
    }

    private Matrix3x2 GetLinearPart()
    {
        var mat = transform;
        mat.Translation = default;
        return mat;
    }

    internal ClipRegion GetCachedValue()
    {
        return baseRegion;
    }

    public void SetEnabled(bool enabled)
    {
        // Leaves applyLinearPart equal to (!enabled || linear part is identity) and clears only
        // the transformed cache. Example: with scale 2, translation (10,5) and enabled true, the
        // region stays unscaled and GetTransform returns the scale.
        if (applyLinearPart != (!enabled || GetLinearPart().IsIdentity))
        {
            applyLinearPart = !applyLinearPart;

            transformedRegion = ClipRegion.Unset;
        }
    }

    public ClipRegion GetRegion()
    {
        if (transformedRegion.IsUnset())
        {
            if (baseRegion.IsUnset())
            {
                baseRegion = glyphRun.HitTest(transform.Translation, converter ?? ValueConverter6.Default);
            }

            transformedRegion = baseRegion;
            if (applyLinearPart)
                MatrixOps.Transform(GetLinearPart(), ref transformedRegion);
        }

        return transformedRegion;
    }

    public Matrix3x2 GetTransform()
    {
        if (!applyLinearPart)
            return GetLinearPart();

        return Matrix3x2.Identity;
    }
}
