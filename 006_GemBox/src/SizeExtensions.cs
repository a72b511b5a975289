/*
 * Size2 helpers that apply multiplication and division to each dimension, plus division rounded
 * up.
 */
using System;
using System.Numerics;

internal static class SizeExtensions
{
    public static Size2 Multiply(this Size2 size, Size2 other)
    {
        return new Size2(size.bvsf() * other.bvsf(), size.bvsh() * other.bvsh());
    }

    public static Size2 Divide(this Size2 size, Size2 other)
    {
        return new Size2(size.bvsf() / other.bvsf(), size.bvsh() / other.bvsh());
    }

    /// <summary>
    /// Divides as floats and rounds each part up. For example, 10×7 divided by 3×3 gives 3.33×2.33,
    /// which becomes 4×3.
    /// </summary>
    public static Size2 CeilingDivide(this Size2 size, int width, int height)
    {
        var vector = (Vector2)(FloatPoint)size;
        vector /= new Vector2(width, height);
        vector.X = MathF.Ceiling(vector.X);
        vector.Y = MathF.Ceiling(vector.Y);

        return new Size2((int)vector.X, (int)vector.Y);
    }

    public static Size2 CeilingDivide(this Size2 size, int pagesCount)
    {
        return size.CeilingDivide(pagesCount, pagesCount);
    }

    public static Size2 CeilingDivide(this Size2 size, Size2 pagesCount)
    {
        return size.CeilingDivide(pagesCount.bvsf(), pagesCount.bvsh());
    }
}
