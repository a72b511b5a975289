/*
 * Converts a three-axis value to polar form: the first component passes through unchanged, the
 * radius is the length of the two axes, and the angle comes from Atan2.
 */
using GemBox.Pdf.Objects;
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class PolarConverter
{
    public PolarConverter()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public dxa ToPolar(in PaintPresets value)
    {
        float lightness = value.ajkg;
        float axisA = value.ajkh;
        float axisB = value.ajki;
        float num = AngleConverter.bjmf(MathF.Atan2(axisB, axisA));
        // C# % keeps the sign of the dividend, so -90 stays -90 and the loop then adds 360 to give
        // 270; 430 becomes 70.
        num %= 360f;
        while (num < 0f)
        {
            num += 360f;
        }

        return new dxa(lightness, MathF.Sqrt(axisA * axisA + axisB * axisB), num, value.ajkj);
    }
}
