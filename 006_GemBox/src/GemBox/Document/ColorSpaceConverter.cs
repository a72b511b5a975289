/*
 * Converts between XYZ values and chromaticity form. In that form, x and y are the shares of X and
 * Y in X+Y+Z, and Y is carried through unchanged as luminance. The two methods are inverses,
 * except where the divisor is zero or near zero.
 */
using System;
using System.Runtime.CompilerServices;

#pragma warning disable IDE0130 // Namespace does not match folder structure.
namespace GemBox.Document;
#pragma warning restore IDE0130

/// <summary>
/// Color space conversion utilities.
/// </summary>
internal sealed class ColorSpaceConverter
{
    public ColorSpaceConverter() : base()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ChromaticityColor ToHsx(in FloatVector3 xyz)
    {
        var total = xyz.X + xyz.Y + xyz.Z;

        var x = xyz.X / total;
        var y = xyz.Y / total;

        // When X, Y and Z are all zero, 0/0 yields NaN, so the result falls back to chromaticity
        // (0, 0) and keeps Y.
        if (float.IsNaN(x) || float.IsNaN(y))
        {
            return new(0f, 0f, xyz.Y);
        }

        return new(x, y, xyz.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public FloatVector3 ToBiz(in ChromaticityColor xyy)
    {
        // A y near zero would make the divisions below blow up, so only the luminance is returned.
        if (MathF.Abs(xyy.Y) < Tolerances.Epsilon)
        {
            return new(0f, 0f, xyy.Luminance);
        }

        // Example: x 0.3, y 0.3 and luminance 0.6 give X 0.6, Y 0.6 and Z (1 - 0.3 - 0.3) * 0.6 /
        // 0.3 = 0.8.
        var x = xyy.X * xyy.Luminance / xyy.Y;
        var y = xyy.Luminance;
        var z = (1f - xyy.X - xyy.Y) * y / xyy.Y;

        return new(x, y, z);
    }
}
