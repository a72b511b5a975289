/*
 * Component-wise arithmetic on ColorSpace3 pairs built from aezv and aezx. The division overloads
 * round each result up.
 */
using System;
using System.Numerics;

internal static class SizeExtensions
{
    public static ColorSpace3 Multiply(this ColorSpace3 a, ColorSpace3 b) =>
        new ColorSpace3(a.aezv() * b.aezv(), a.aezx() * b.aezx());

    public static ColorSpace3 Divide(this ColorSpace3 a, ColorSpace3 b) =>
        new ColorSpace3(a.aezv() / b.aezv(), a.aezx() / b.aezx());

    /// <summary>
    /// Divides in floating point through a PageSize2 conversion and rounds each part up. For
    /// example, (10, 7) divided by (4, 4) gives (2.5, 1.75) and then (3, 2).
    /// </summary>
    public static ColorSpace3 CeilingDivide(this ColorSpace3 a, int b, int c)
    {
        Vector2 vec = (Vector2)(PageSize2)a;
        vec /= new Vector2(b, c);
        vec.X = MathF.Ceiling(vec.X);
        vec.Y = MathF.Ceiling(vec.Y);
        return new ColorSpace3((int)vec.X, (int)vec.Y);
    }

    public static ColorSpace3 CeilingDivide(this ColorSpace3 a, int b) =>
        CeilingDivide(a, b, b);

    public static ColorSpace3 CeilingDivide(this ColorSpace3 a, ColorSpace3 b) =>
        CeilingDivide(a, b.aezv(), b.aezx());
}
