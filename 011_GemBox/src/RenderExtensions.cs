/// <summary>
/// Turns positioned glyphs and transforms into drawing work: one method writes text runs straight
/// to a target, the other two wrap a command or processor into a cache via WithOptions.
/// DrawTransformed skips fully transparent draws and routes pure whole-pixel translations to a
/// separate renderer.
/// </summary>
internal static class RenderExtensions
{
    public static void ApplyCommands(this TextTarget target, in GlyphPositions positions, IFontSource2 fontSource)
    {
        GlyphSpan glyphs = positions.GetGlyphs();

        var buffer = new MemoryBuffer<TextRunInfo>(glyphs.GetCount());
        // The pooled buffer is released in finally even when filling or drawing throws.
        try
        {
            var runs = buffer.GetSpan();

            positions.FillRuns(runs, fontSource);

            // Bounds cover all runs and go to BeginText before any run is drawn.
            RectF bounds = TextLayoutBounds.ComputeGlyphBounds(runs, fontSource.GetFontSize());
            target.BeginText(in bounds);

            foreach (var run in runs)
                run.GetShading().DrawWithBrush(target, run.GetStart(), run.GetEnd(), run.GetBrush(), fontSource);

            target.EndText();
        }
        finally
        {
            buffer.Release();
        }
    }

    public static CacheBase DrawWithTransform(this CacheBase cache, TransformContext context, System.Numerics.Vector2 origin, GlyphPositions positions, EquatableBase key, StyleBase style, Shader shader, IPathShape shape)
    {
        var state = new TransformState(positions.Font.GetFace().GetTransform());
        state.SetOrigin(origin);
        return cache.WithOptions(new GeometryCommand(context, state, in positions, key, style, shader, shape));
    }

    public static CacheBase DrawTransformed(this CacheBase cache, FrameSequence frames, System.Numerics.Matrix3x2 transform, float opacity, IPathShape shape, Brush2 brush)
    {
        if (opacity <= 0F)
            return cache;

        // Only a matrix with an identity linear part and integer offsets takes this path; the
        // brush is not passed to it.
        if (TryGetTranslation(transform, out var offset))
            return TranslationRenderer.Render(cache, frames, offset, opacity, shape);

        var settings = ContextExtensions.GetOrAdd(cache);

        return cache.WithOptions(new TransformedImageProcessor(frames, transform, brush, settings.GetColorMap(), settings.GetMatrix(), opacity, shape));
    }

    private static bool TryGetTranslation(System.Numerics.Matrix3x2 transform, out Anchor2 offset)
    {
        offset = default;

        // Any scale, rotation or skew beyond the 1e-6 tolerance rejects the matrix.
        if (!NearlyEqual(transform.M11, 1F) || !NearlyEqual(transform.M22, 1F) || !IsNearlyZero(transform.M12) || !IsNearlyZero(transform.M21))
            return false;

        int x = (int)System.MathF.Round(transform.M31);
        int y = (int)System.MathF.Round(transform.M32);

        // Example: M31 = 3.0000005 rounds to 3 and passes, while M31 = 12.5 fails. NaN fails every
        // test because its comparisons are false.
        if (!NearlyEqual(transform.M31, x) || !NearlyEqual(transform.M32, y))
            return false;

        offset = new Anchor2(x, y);
        return true;
    }

    private static bool NearlyEqual(float left, float right)
    {
        return System.MathF.Abs(left - right) < 1E-06F;
    }

    private static bool IsNearlyZero(float value)
    {
        return System.MathF.Abs(value) < 1E-06F;
    }
}
