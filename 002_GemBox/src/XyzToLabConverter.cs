/*
 * Converts an XYZ colour into lightness and two chromatic values relative to a white point fixed
 * at construction, which defaults to PaintPresets.ajkf. The formulas follow CIE 1976 L*u*v*: L
 * comes from the ratio of the anqy components, and the other two values are 13·L times the
 * difference between the u′ and v′ chromaticities of the colour and of the white point.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class XyzToLabConverter
{
    private readonly ContextType whitePoint;

    public XyzToLabConverter() : this(PaintPresets.ajkf) { }

    public XyzToLabConverter(ContextType whiteReferencePoint)
    {
        this.whitePoint = whiteReferencePoint;
    }

    public ContextType WhitePoint() => whitePoint;

    public PaintPresets ToLab(in ContextType xyz)
    {
        float l;

        var fractionX = xyz.anqy / WhitePoint().anqy;
        var u = CalcNominator(in xyz);
        var v = CalcVNominator(in xyz);
        var u0 = CalcNominator(WhitePoint());
        var v0 = CalcVNominator(WhitePoint());

        // Above 216/24389 the cube-root branch applies, otherwise the linear slope of 24389/27;
        // for example, a ratio of 1 gives 116·1 − 16 = 100.
        l = fractionX > 216f / 24389f ? 116f * MathF.Pow(fractionX, 1 / 3f) - 16f : 24389f / 27f * fractionX;

        // A NaN or negative L is clamped to 0.
        if (float.IsNaN(l) || l < 0f)
            l = 0f;

        var a = 13f * l * (u - u0);
        var b = 13f * l * (v - v0);

        // For black (0, 0, 0) the chromaticity denominators are 0, so u is NaN, which makes a NaN,
        // and it is reset to 0.
        if (float.IsNaN(a))
            a = 0;

        if (float.IsNaN(b))
            b = 0;

        return new PaintPresets(l, a, b, WhitePoint());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float CalcNominator(in ContextType a) => 4 * a.anqx / (a.anqx + 15 * a.anqy + 3 * a.anqz);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float CalcVNominator(in ContextType a) => 9 * a.anqy / (a.anqx + 15 * a.anqy + 3 * a.anqz);
}
