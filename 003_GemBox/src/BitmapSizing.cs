/*
 * Allocates a pixel frame for drawing an area of the given size under a 2D transform.
 * ComputeMaxScale picks one scale factor. CreateBitmap multiplies both sides by it, rounds up,
 * keeps at least one pixel each way, and hands the scale back so drawing uses the same factor.
 */
using System;
using System.Numerics;

internal static class BitmapSizing
{
    internal static ImageFrame<fgk> CreateBitmap(ImageSize size, Matrix3x2 transform, out double scale)
    {
        scale = ComputeMaxScale(size, transform);

        var width = Math.Max(1, (int)Math.Ceiling(size.anzn() * scale));
        var height = Math.Max(1, (int)Math.Ceiling(size.anzp() * scale));

        return new ImageFrame<fgk>(width, height);
    }

    internal static double ComputeMaxScale(ImageSize size, Matrix3x2 transform)
    {
        // The negated comparisons also reject NaN sizes.
        if (!(size.anzn() > 0) || !(size.anzp() > 0) || double.IsInfinity(size.anzn()) || double.IsInfinity(size.anzp()))
        {
            throw new NotSupportedException(StringTable.GetLabel(-535360544));
        }
        double scale;
        double xLengthSquared = ((double)transform.M11 * transform.M11) + ((double)transform.M12 * transform.M12);
        double yLengthSquared = ((double)transform.M21 * transform.M21) + ((double)transform.M22 * transform.M22);
        double dot = ((double)transform.M11 * transform.M21) + ((double)transform.M12 * transform.M22);
        // This is the largest singular value of the 2x2 linear part: the identity gives 1, and M11
        // = 2, M22 = 3 gives 3.
        double maxStretch = Math.Sqrt((xLengthSquared + yLengthSquared + Math.Sqrt(((xLengthSquared - yLengthSquared) * (xLengthSquared - yLengthSquared)) +
                       (4 * (dot * dot)))) / 2);
        double sizeSum = size.anzn() + size.anzp();
        // This is the positive root of w·h·s² + (w+h)·s = 2073599, so the rounded-up frame stays
        // below (w·s+1)·(h·s+1) = 2073600 pixels.
        double pixelLimitScale = 4147198.0 /
                      (sizeSum + Math.Sqrt((sizeSum * sizeSum) + 4 * size.anzn() * size.anzp() * 2073599.0));

        scale = Math.Min(4.166666666666667 * (maxStretch == 0 ? 1 : maxStretch), pixelLimitScale);
        if (double.IsNaN(scale) || double.IsInfinity(scale) || scale <= 0)
        {
            throw new NotSupportedException(StringTable.GetLabel(-535360544));
        }
        return scale;
    }
}
