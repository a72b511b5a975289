/// <summary>
/// Passes src.With a GaussianBlurFilter built from the width, height, a clipping source and the
/// element's entries; the shorter overload supplies the default preset as the clipping source.
/// </summary>
internal static class EffectExtensions5
    {
        public static Element3 ApplyEffect(this Element3 src, float width, float height)
        {
            return ApplyEffect(src, width, height, DefaultColors.GetDefaultPreset());
        }

        public static Element3 ApplyEffect(this Element3 src, float width, float height, IScalarSource clipping)
        {
            return src.With(new GaussianBlurFilter(width, height, clipping, src.GetEntries()));
        }
    }
