/*
 * Allocates a pixel frame for an area of the given size drawn under a transform. ComputeDpiScale
 * checks the size, multiplies the transform's largest stretch by a fixed base density and caps the
 * result by the area. CreateCanvas scales the size by that density, rounds up and also returns the
 * density.
 */
using System;
using System.Numerics;

internal static class BitmapFactory
{
    internal static ImageFrame<Pixel> CreateCanvas(DoubleSize size, Matrix3x2 transform, out double scale)
    {
        scale = ComputeDpiScale(size, transform);

        // Rounding up keeps the whole area covered, and Math.Max keeps at least one pixel each way
        // for tiny sizes.
        var width = Math.Max(1, (int)Math.Ceiling(size.GetWidth() * scale));
        var height = Math.Max(1, (int)Math.Ceiling(size.GetHeight() * scale));

        return new ImageFrame<Pixel>(width, height);
    }

    internal static double ComputeDpiScale(DoubleSize size, Matrix3x2 transform)
    {
        if (!(size.GetWidth() > 0) || !(size.GetHeight() > 0) || double.IsInfinity(size.GetWidth()) || double.IsInfinity(size.GetHeight()))
            throw new NotSupportedException(ResourceStrings.ResolveString(1898297709));

        // The three terms form the Gram matrix of the transform's rows; e.g. the identity gives 1,
        // 1 and 0, so w = 1.
        var scale = (double)transform.M11 * transform.M11 + (double)transform.M12 * transform.M12;
        var skewY = (double)transform.M21 * transform.M21 + (double)transform.M22 * transform.M22;
        var skew = (double)transform.M11 * transform.M21 + (double)transform.M12 * transform.M22;

        // Biggest value.
        var w = Math.Sqrt((scale + skewY + Math.Sqrt((scale - skewY) * (scale - skewY) + 4 * skew * skew)) / 2);

        var maxSize = size.GetWidth() + size.GetHeight();
        // Positive root d of width·height·d² + (width + height)·d = 2.073599e6, so (width·d +
        // 1)(height·d + 1) equals that constant plus one.
        var maxDensity = 4.147198e6 / (maxSize + Math.Sqrt(maxSize * maxSize + 4 * size.GetWidth() * size.GetHeight() * 2.073599e6));

        var relativeDensity = Math.Min(4.166666666666667 * (w == 0 ? 1 : w), maxDensity);

        if (double.IsNaN(relativeDensity) || double.IsInfinity(relativeDensity) || relativeDensity <= 0)
            throw new NotSupportedException(ResourceStrings.ResolveString(1898297709));

        return relativeDensity;
    }
}
