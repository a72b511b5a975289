/*
 * Implements IMatrixOperations for AffineTransform2 values whose linear part is a diagonal scale
 * held in M11 and M22. Most methods read only those two fields and the offsets, and treat M12 and
 * M21 as zero unless an incoming transform is of kind Unknown. Operations that change a transform
 * do so in place through ref parameters and update Kind so it matches the fields they wrote. The
 * explicit interface members at the end only forward to the public methods.
 */
using System;
using System.Collections.Generic;

internal sealed class ScaleTransformOperations : IMatrixOperations
{
    /// <summary>
    /// For a diagonal matrix the determinant is the product of the two scales, so off-diagonal
    /// fields are ignored. For example, scales 2 and 3 give 6.
    /// </summary>
    public double Determinant(in AffineTransform2 transform)
    {
        return transform.M11 * transform.M22;
    }

    /// <summary>
    /// Inverts a pure scale by taking reciprocals: M11 = 4 becomes 0.25. OffsetX and OffsetY are
    /// left as they are.
    /// </summary>
    public bool TryInvert(ref AffineTransform2 transform)
    {
        // The comparison is exact, so only a scale of exactly 0 fails. A tiny scale such as 1e-300
        // is inverted to 1e300.
        const double epsilon = 0;

        if (transform.M11 == epsilon || transform.M22 == epsilon)
        {
            return false;
        }

        transform.M11 = 1 / transform.M11;
        transform.M22 = 1 / transform.M22;
        return true;
    }

    /// <summary>
    /// Writes transform followed by target into target, treating target as a pure scale; its
    /// previous offsets are replaced, not combined. Any kind not listed, such as Identity, leaves
    /// target unchanged.
    /// </summary>
    public void PrependTransform(in AffineTransform2 transform, ref AffineTransform2 target)
    {
        switch (transform.Kind)
        {
            case MatrixKind.Translation:
                {
                    // The incoming offsets are multiplied by target's scales. For example, offset
                    // (5, 7) with scale (2, 3) gives (10, 21).
                    target.OffsetX = transform.OffsetX * target.M11;
                    target.OffsetY = transform.OffsetY * target.M22;
                    target.Kind = MatrixKind.TranslationScaling;
                    break;
                }

            case MatrixKind.Scaling:
                {
                    target.M11 *= transform.M11;
                    target.M22 *= transform.M22;
                    break;
                }

            case MatrixKind.TranslationScaling:
                {
                    target.OffsetX = transform.OffsetX * target.M11;
                    target.OffsetY = transform.OffsetY * target.M22;
                    target.M11 *= transform.M11;
                    target.M22 *= transform.M22;
                    target.Kind = MatrixKind.TranslationScaling;
                    break;
                }

            case MatrixKind.Unknown:
                {
                    target.OffsetX = transform.OffsetX * target.M11;
                    target.OffsetY = transform.OffsetY * target.M22;
                    // M12 and M21 must be computed here, while target.M11 and target.M22 still
                    // hold the original scale, before the next two lines overwrite them.
                    target.M12 = transform.M12 * target.M22;
                    target.M21 = transform.M21 * target.M11;
                    target.M11 *= transform.M11;
                    target.M22 *= transform.M22;
                    target.Kind = MatrixKind.Unknown;
                    break;
                }
        }
    }

    /// <summary>
    /// Writes target followed by transform into target. The incoming offsets are copied unscaled,
    /// unlike in PrependTransform: scale (2, 3) appended with translation (5, 7) keeps offsets (5,
    /// 7).
    /// </summary>
    public void AppendTransform(ref AffineTransform2 target, in AffineTransform2 transform)
    {
        switch (transform.Kind)
        {
            case MatrixKind.Translation:
                {
                    // A translation carries no scale, so M11 and M22 stay as they are.
                    target.OffsetX = transform.OffsetX;
                    target.OffsetY = transform.OffsetY;
                    target.Kind = MatrixKind.TranslationScaling;
                    break;
                }

            case MatrixKind.Scaling:
                {
                    target.M11 *= transform.M11;
                    target.M22 *= transform.M22;
                    break;
                }

            case MatrixKind.TranslationScaling:
                {
                    target.M11 *= transform.M11;
                    target.M22 *= transform.M22;
                    target.OffsetX = transform.OffsetX;
                    target.OffsetY = transform.OffsetY;
                    target.Kind = MatrixKind.TranslationScaling;
                    break;
                }

            case MatrixKind.Unknown:
                {
                    // Each off-diagonal term must use target's scale before that scale is
                    // multiplied on the following line. Swapping the lines would multiply the
                    // scale into M12 and M21 twice.
                    target.M12 = target.M11 * transform.M12;
                    target.M11 *= transform.M11;
                    target.M21 = target.M22 * transform.M21;
                    target.M22 *= transform.M22;
                    target.OffsetX = transform.OffsetX;
                    target.OffsetY = transform.OffsetY;
                    target.Kind = MatrixKind.Unknown;
                    break;
                }
        }
    }

    /// <summary>
    /// The offset is given in unscaled units and multiplied by the current scale, so offset (5, 7)
    /// with scale (2, 3) stores (10, 21). Kind becomes TranslationScaling even when the offset is
    /// zero.
    /// </summary>
    public void SetTranslation(ref AffineTransform2 transform, in Point4 offset)
    {
        transform.OffsetX = offset.GetX() * transform.M11;
        transform.OffsetY = offset.GetY() * transform.M22;
        transform.Kind = MatrixKind.TranslationScaling;
    }

    /// <summary>
    /// Same rule as SetTranslation, but for one axis only; the Y offset is untouched.
    /// </summary>
    public void SetTranslationX(ref AffineTransform2 transform, double offsetX)
    {
        transform.OffsetX = offsetX * transform.M11;
        transform.Kind = MatrixKind.TranslationScaling;
    }

    public void SetTranslationY(ref AffineTransform2 transform, double offsetY)
    {
        transform.OffsetY = offsetY * transform.M22;
        transform.Kind = MatrixKind.TranslationScaling;
    }

    /// <summary>
    /// Applies only the scale and ignores the offsets. For example, (4, 5) with scale (2, 3) gives
    /// (8, 15).
    /// </summary>
    public void ScaleCoordinates(in AffineTransform2 transform, double x, double y, ref double scaledX, ref double scaledY)
    {
        scaledX = x * transform.M11;
        scaledY = y * transform.M22;
    }

    public Point4 ScaleCoordinates(in AffineTransform2 transform, in Point4 point)
    {
        return new Point4(point.GetX() * transform.M11, point.GetY() * transform.M22);
    }

    /// <summary>
    /// Scales position and size, then turns a negative width or height back into a positive one by
    /// moving the origin.
    /// </summary>
    public void ScaleCoordinates(in AffineTransform2 transform, ref BoundsRect rect)
    {
        rect.X *= transform.M11;
        rect.Y *= transform.M22;
        rect.Width *= transform.M11;
        rect.Height *= transform.M22;

        // With X = 1, Width = 4 and M11 = -2, scaling gives X = -2 and Width = -8. This step then
        // yields X = -10 and Width = 8, covering the same span from -10 to -2.
        if (rect.Width < 0)
        {
            rect.X += rect.Width;
            rect.Width = -rect.Width;
        }

        if (rect.Height < 0)
        {
            rect.Y += rect.Height;
            rect.Height = -rect.Height;
        }
    }

    /// <summary>
    /// Recovers an offset in unscaled units, undoing SetTranslationX: OffsetX 10 with M11 2 gives
    /// 5. The comparer decides what counts as zero, so a tolerant comparer also rejects near-zero
    /// scales, and the result is NaN on failure.
    /// </summary>
    public bool TryDivideTranslationX(in AffineTransform2 divisor, in AffineTransform2 source, IEqualityComparer<double> comparer, out double result)
    {
        if (comparer.Equals(divisor.M11, 0))
        {
            result = double.NaN;
            return false;
        }

        result = source.OffsetX / divisor.M11;
        return true;
    }

    public bool TryDivideTranslationY(in AffineTransform2 divisor, in AffineTransform2 source, IEqualityComparer<double> comparer, out double result)
    {
        if (comparer.Equals(divisor.M22, 0))
        {
            result = double.NaN;
            return false;
        }

        result = source.OffsetY / divisor.M22;
        return true;
    }

    /// <summary>
    /// Fails if either scale compares equal to zero, and result is then default. Otherwise each
    /// offset is divided by its own axis scale.
    /// </summary>
    public bool TryDivideTranslation(in AffineTransform2 divisor, in AffineTransform2 source, IEqualityComparer<double> comparer, out Point4 result)
    {
        if (comparer.Equals(divisor.M11, 0) || comparer.Equals(divisor.M22, 0))
        {
            result = default;
            return false;
        }

        result = new Point4(source.OffsetX / divisor.M11, source.OffsetY / divisor.M22);
        return true;
    }

    /// <summary>
    /// Tests whether second has the same scale as first, adjusting one of them in place when they
    /// match.
    /// </summary>
    public bool TryCompact(ref AffineTransform2 first, ref AffineTransform2 second, IEqualityComparer<double> comparer)
    {
        switch (second.Kind)
        {
            case MatrixKind.Identity:
            case MatrixKind.Translation:
                {
                    // A unit scale in first is rewritten with zeroed scale fields and Kind
                    // Identity. The offsets of second are not checked in this method.
                    if (comparer.Equals(1, first.M11) && comparer.Equals(1, first.M22))
                    {
                        first.M11 = first.M22 = 0;
                        first.Kind = MatrixKind.Identity;
                        return true;
                    }

                    return false;
                }

            case MatrixKind.Scaling:
            case MatrixKind.TranslationScaling:
                {
                    // Only the scales are compared, nothing is modified, and a TranslationScaling
                    // second keeps its offsets.
                    return comparer.Equals(second.M11, first.M11) && comparer.Equals(second.M22, first.M22);
                }

            case MatrixKind.Unknown:
                {
                    // A general matrix qualifies only when its diagonal matches first and both
                    // off-diagonals compare equal to zero. It is then relabelled
                    // TranslationScaling, with its fields kept.
                    if (comparer.Equals(second.M11, first.M11) && comparer.Equals(second.M12, 0) && comparer.Equals(second.M21, 0) && comparer.Equals(second.M22, first.M22))
                    {
                        second.Kind = MatrixKind.TranslationScaling;
                        return true;
                    }

                    return false;
                }

            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Same as TryCompact, but second must also have offsets that compare equal to zero before it
    /// is merged or relabelled.
    /// </summary>
    public bool TryCompactStrict(ref AffineTransform2 first, ref AffineTransform2 second, IEqualityComparer<double> comparer)
    {
        var kind = second.Kind;

        switch (kind)
        {
            case MatrixKind.Identity:
                {
                    if (comparer.Equals(1, first.M11) && comparer.Equals(1, first.M22))
                    {
                        first.M11 = first.M22 = 0;
                        first.Kind = MatrixKind.Identity;
                        return true;
                    }

                    return false;
                }

            case MatrixKind.Translation:
                {
                    if (comparer.Equals(second.OffsetX, 0) && comparer.Equals(second.OffsetY, 0) && comparer.Equals(1, first.M11) && comparer.Equals(1, first.M22))
                    {
                        // Fields are set to exact zeros because the comparer may have accepted
                        // near-zero values such as 1e-12. Both transforms become Identity.
                        first.M11 = first.M22 = second.M11 = second.M22 = second.OffsetX = second.OffsetY = 0;
                        first.Kind = second.Kind = MatrixKind.Identity;
                        return true;
                    }

                    return false;
                }

            case MatrixKind.Scaling:
                {
                    return comparer.Equals(second.M11, first.M11) && comparer.Equals(second.M22, first.M22);
                }

            case MatrixKind.TranslationScaling:
                {
                    if (comparer.Equals(second.M11, first.M11) && comparer.Equals(second.M22, first.M22) && comparer.Equals(second.OffsetX, 0) && comparer.Equals(second.OffsetY, 0))
                    {
                        // The offsets are set to exact zeros for the same reason, so the Scaling
                        // result carries no leftover tiny translation.
                        second.OffsetX = second.OffsetY = 0;
                        second.Kind = MatrixKind.Scaling;
                        return true;
                    }

                    return false;
                }

            case MatrixKind.Unknown:
                {
                    if (comparer.Equals(second.M11, first.M11) && comparer.Equals(second.M12, 0) && comparer.Equals(second.M21, 0) && comparer.Equals(second.M22, first.M22) && comparer.Equals(second.OffsetX, 0) && comparer.Equals(second.OffsetY, 0))
                    {
                        // Clears the off-diagonal terms and offsets that the comparer accepted as
                        // zero, leaving a plain Scaling transform.
                        second.M12 = second.M21 = second.OffsetX = second.OffsetY = 0;
                        second.Kind = MatrixKind.Scaling;
                        return true;
                    }

                    return false;
                }

            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Only the X axis counts: M11 = -2 gives 2 whatever M22 is.
    /// </summary>
    public double GetScaleX(in AffineTransform2 transform)
    {
        return Math.Abs(transform.M11);
    }

    /// <summary>
    /// For example, scales -2 and 3 give 6.
    /// </summary>
    public double GetAbsoluteDeterminant(in AffineTransform2 transform)
    {
        return Math.Abs(transform.M11 * transform.M22);
    }

    /// <summary>
    /// A uniform positive scale is moved entirely into the scale output, and the transform is reset
    /// to default. For example, (2, 2) gives scale 2.
    /// </summary>
    public bool TryNormalize(ref AffineTransform2 transform, out double scale, out Point4 offset)
    {
        if (transform.M11 > 0 && transform.M11 == transform.M22)
        {
            scale = transform.M11;
            offset = default;
            transform = default;
            return true;
        }

        // Otherwise the larger magnitude becomes the scale and both axes are divided by it: (4,
        // -2) gives scale 4 and leaves (1, -0.5). The method fails, leaving the transform
        // unchanged, only when both scales are zero. The offset output is always default.
        scale = Math.Max(Math.Abs(transform.M11), Math.Abs(transform.M22));
        offset = default;

        if (scale != 0)
        {
            double factor = 1 / scale;
            transform.M11 *= factor;
            transform.M22 *= factor;
            return true;
        }

        return false;
    }

    public bool TryNormalizeGeometric(ref AffineTransform2 transform, out double scale, out Point4 offset)
    {
        if (transform.M11 > 0 && transform.M11 == transform.M22)
        {
            scale = transform.M11;
            offset = default;
            transform = default;
            return true;
        }

        // Uses the geometric mean instead of the larger scale: (8, 2) gives scale 4 and leaves (2,
        // 0.5). If either axis is zero the product is zero, DoubleHelper.IsZero reports it, and
        // the method returns false without changing the transform.
        scale = Math.Sqrt(Math.Abs(transform.M11 * transform.M22));
        offset = default;

        if (DoubleHelper.IsZero(scale))
        {
            return false;
        }

        double factor = 1 / scale;
        transform.M11 *= factor;
        transform.M22 *= factor;
        return true;
    }

    public System.Numerics.Matrix3x2 ToMatrix3x2(in AffineTransform2 transform, Point4 origin)
    {
        // The transform's own offsets are not used; the two translation values come from origin.
        // For example, scales (2, 2) with origin (10, 10) pass 10 and -10.
        return Matrix3x2Factory.Create(transform.M11, transform.M22, (transform.M11 - 1) * origin.GetX(), (1 - transform.M22) * origin.GetY());
    }

    public bool TryToRectangle(in AffineTransform2 transform, out BoundsRect rect)
    {
        // Only a transform with both scales positive maps to a rectangle at (0, 0) sized by the
        // scales, so (2, 3) gives a 2 by 3 rectangle. Zero or negative scales return false with a
        // default rectangle.
        if (transform.M11 > 0 && transform.M22 > 0)
        {
            rect = new BoundsRect(0, 0, transform.M11, transform.M22);
            return true;
        }

        rect = default;
        return false;
    }

    /// <summary>
    /// These explicit interface members contain no logic of their own, so any behaviour change
    /// belongs in the public methods above.
    /// </summary>
    double IMatrixOperations.Determinant(in AffineTransform2 transform)
    {
        return this.Determinant(in transform);
    }

    void IMatrixOperations.PrependTransform(in AffineTransform2 transform, ref AffineTransform2 target)
    {
        this.PrependTransform(in transform, ref target);
    }

    void IMatrixOperations.AppendTransform(ref AffineTransform2 target, in AffineTransform2 transform)
    {
        this.AppendTransform(ref target, in transform);
    }

    void IMatrixOperations.SetTranslation(ref AffineTransform2 transform, in Point4 offset)
    {
        this.SetTranslation(ref transform, in offset);
    }

    void IMatrixOperations.ScaleCoordinates(in AffineTransform2 transform, double x, double y, ref double scaledX, ref double scaledY)
    {
        this.ScaleCoordinates(in transform, x, y, ref scaledX, ref scaledY);
    }

    Point4 IMatrixOperations.ScaleCoordinates(in AffineTransform2 transform, in Point4 point)
    {
        return this.ScaleCoordinates(in transform, in point);
    }

    void IMatrixOperations.ScaleCoordinates(in AffineTransform2 transform, ref BoundsRect rect)
    {
        this.ScaleCoordinates(in transform, ref rect);
    }

    bool IMatrixOperations.TryDivideTranslationX(in AffineTransform2 divisor, in AffineTransform2 source, IEqualityComparer<double> comparer, out double result)
    {
        return this.TryDivideTranslationX(in divisor, in source, comparer, out result);
    }

    bool IMatrixOperations.TryDivideTranslationY(in AffineTransform2 divisor, in AffineTransform2 source, IEqualityComparer<double> comparer, out double result)
    {
        return this.TryDivideTranslationY(in divisor, in source, comparer, out result);
    }

    bool IMatrixOperations.TryDivideTranslation(in AffineTransform2 divisor, in AffineTransform2 source, IEqualityComparer<double> comparer, out Point4 result)
    {
        return this.TryDivideTranslation(in divisor, in source, comparer, out result);
    }

    double IMatrixOperations.GetScaleX(in AffineTransform2 transform)
    {
        return this.GetScaleX(in transform);
    }

    double IMatrixOperations.GetAbsoluteDeterminant(in AffineTransform2 transform)
    {
        return this.GetAbsoluteDeterminant(in transform);
    }

    System.Numerics.Matrix3x2 IMatrixOperations.ToMatrix3x2(in AffineTransform2 transform, Point4 origin)
    {
        return this.ToMatrix3x2(in transform, origin);
    }

    bool IMatrixOperations.TryToRectangle(in AffineTransform2 transform, out BoundsRect rect)
    {
        return this.TryToRectangle(in transform, out rect);
    }
}
