/*
 * Maps seven double-line BorderStyle3 values to fixed BorderWeights triples, and every other style
 * to null. GetBorderWidth turns a triple into one width through avsa and falls back to 1.0 when
 * there is none. HasBorderWeights reports whether a triple exists.
 */
using System;

internal static class BorderStyleExtensions {
    public static BorderWeights? GetBorderWeights(this BorderStyle3 shadeTypeSubcoderSelector) {
        switch (shadeTypeSubcoderSelector) {
            case BorderStyle3.Double: return new BorderWeights(1.0, 1.0, 1.0);
            case BorderStyle3.ThickThinSmallGap: return new BorderWeights(0.33, 0.40, 1.00);
            case BorderStyle3.ThinThickSmallGap: return new BorderWeights(1.00, 0.40, 0.33);
            case BorderStyle3.ThickThinMediumGap: return new BorderWeights(0.50, 0.50, 1.00);
            case BorderStyle3.ThinThickMediumGap: return new BorderWeights(1.00, 0.50, 0.50);
            case BorderStyle3.ThickThinLargeGap: return new BorderWeights(0.33, 1.00, 0.67);
            case BorderStyle3.ThinThickLargeGap: return new BorderWeights(0.67, 1.00, 0.33);
            // For the nullable struct, default is null. HasBorderWeights then returns false and
            // GetBorderWidth returns 1.0.
            default: return default;
        }
    }

    public static double GetBorderWidth(this BorderStyle3 shadeTypeSubcoderSelector) {
        BorderWeights? value = shadeTypeSubcoderSelector.GetBorderWeights();
        return value.HasValue ? value.Value.avsa() : 1.0;
    }

    public static bool HasBorderWeights(this BorderStyle3 shadeTypeSubcoderSelector) => shadeTypeSubcoderSelector.GetBorderWeights().HasValue;
}
