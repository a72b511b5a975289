/*
 * Names the formula kinds for geometry guides without any XEnum tokens, so values run in
 * declaration order from MultiplyDivide at 0 to LiteralValue at 16.
 */
namespace GemBox.DrawingML
{
    internal enum AdjustGuideFormulaType
    {
        MultiplyDivide,
        AddSubtract,
        AddDivide,
        IfElse,
        AbsoluteValue,
        ArcTan,
        CosineArcTan,
        Cosine,
        MaximumValue,
        MinimumValue,
        Modulo,
        PinTo,
        SineArcTan,
        Sine,
        SquareRoot,
        Tangent,
        LiteralValue
    }
}
