/// <summary>
/// Stateless evaluator shared through Instance: GetDimensions returns a face's inner height and
/// puts its baseline offset in the out value, and ComputeScaled multiplies both integer inputs by
/// the spec's size ratio.
/// </summary>
internal sealed class IdentityEvaluator : EvaluatorBase {
    public IdentityEvaluator() {
    }

    public static readonly IdentityEvaluator Instance = new IdentityEvaluator();

    public int GetDimensions(FontFaceBase glyph, out int rightSideBearing) {
        rightSideBearing = glyph.GetBaselineOffset();
        return glyph.GetInnerHeight();
    }

    public double ComputeScaled(FontSpec glyph, int lineGapExtend, int leading, out double maxFontWidth) {
        maxFontWidth = leading * glyph.GetSizeRatio();
        return lineGapExtend * glyph.GetSizeRatio();
    }
}
