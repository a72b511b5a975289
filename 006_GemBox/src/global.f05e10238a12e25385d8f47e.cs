/*
 * Implements ITransformOps for matrices whose meaningful part is a per-axis scale (M11, M22) plus
 * an offset. Nearly every method reads only those four fields and treats M12 and M21 as zero, so
 * points map as x' = x * M11 + OffsetX and y' = y * M22 + OffsetY. Several methods reclassify Kind
 * or snap fields to exact values when a comparison succeeds, so matrices passed by ref may come
 * back changed. The explicit interface members at the end only forward to the public methods.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class TransformOps2 : ITransformOps
{
    public TransformOps2()
    {
    }
    /// <summary>
    /// With no shear, the determinant is just the product of the two scales.
    /// </summary>
    public double Determinant(in Matrix matrix)
    {
        return matrix.M11 * matrix.M22;
    }
    /// <summary>
    /// Inverts in place: x' = a * x + t becomes x = x' / a - t / a. With M11 = 2 and OffsetX = 4,
    /// the result is M11 = 0.5 and OffsetX = -2. A zero scale returns false and leaves the matrix
    /// untouched.
    /// </summary>
    public bool TryInvert(ref Matrix matrix)
    {
        if (matrix.M11 == 0.0 || matrix.M22 == 0.0)
        {
            return false;
        }
        matrix.M11 = 1.0 / matrix.M11;
        matrix.M22 = 1.0 / matrix.M22;
        matrix.OffsetX = -matrix.OffsetX * matrix.M11;
        matrix.OffsetY = -matrix.OffsetY * matrix.M22;
        return true;
    }
    /// <summary>
    /// Makes target apply prefix first. A translation prefix is scaled by target's scale: target
    /// (scale 2, offset 10) with prefix offset 3 becomes 2x + 16. Kinds other than the four handled
    /// leave target unchanged.
    /// </summary>
    public void Prepend(in Matrix prefix, ref Matrix target)
    {
        switch (prefix.Kind)
        {
        case MatrixKind.Translation:
            target.OffsetX += prefix.OffsetX * target.M11;
            target.OffsetY += prefix.OffsetY * target.M22;
            return;
        case MatrixKind.Scaling:
            target.M11 *= prefix.M11;
            target.M22 *= prefix.M22;
            return;
        case MatrixKind.TranslationScaling:
            // The offsets must use target's scale before it is multiplied, so these lines come
            // first.
            target.OffsetX += prefix.OffsetX * target.M11;
            target.OffsetY += prefix.OffsetY * target.M22;
            target.M11 *= prefix.M11;
            target.M22 *= prefix.M22;
            return;
        case MatrixKind.Unknown:
            break;
        default:
            return;
        }
        // General prefix: each shear term is scaled by the target scale of the axis it feeds. The
        // result is marked Unknown because it may no longer be axis-aligned.
        target.OffsetX += prefix.OffsetX * target.M11;
        target.OffsetY += prefix.OffsetY * target.M22;
        target.M12 = prefix.M12 * target.M22;
        target.M21 = prefix.M21 * target.M11;
        target.M11 *= prefix.M11;
        target.M22 *= prefix.M22;
        target.Kind = MatrixKind.Unknown;
    }
    /// <summary>
    /// Makes target apply suffix afterwards, so target's offset passes through suffix. Target
    /// (scale 2, offset 10) followed by a scale of 3 becomes 6x + 30.
    /// </summary>
    public void Append(ref Matrix target, in Matrix suffix)
    {
        switch (suffix.Kind)
        {
        case MatrixKind.Translation:
            target.OffsetX += suffix.OffsetX;
            target.OffsetY += suffix.OffsetY;
            return;
        case MatrixKind.Scaling:
            target.M11 *= suffix.M11;
            target.M22 *= suffix.M22;
            target.OffsetX *= suffix.M11;
            target.OffsetY *= suffix.M22;
            return;
        case MatrixKind.TranslationScaling:
            target.M11 *= suffix.M11;
            target.M22 *= suffix.M22;
            target.OffsetX = target.OffsetX * suffix.M11 + suffix.OffsetX;
            target.OffsetY = target.OffsetY * suffix.M22 + suffix.OffsetY;
            return;
        case MatrixKind.Unknown:
            break;
        default:
            return;
        }
        target.M12 = target.M11 * suffix.M12;
        target.M11 *= suffix.M11;
        target.M21 = target.M22 * suffix.M21;
        target.M22 *= suffix.M22;
        // Saved because the next line overwrites OffsetX while the Y offset still needs the old
        // value.
        double offsetX = target.OffsetX;
        target.OffsetX = target.OffsetX * suffix.M11 + target.OffsetY * suffix.M21 + suffix.OffsetX;
        target.OffsetY = offsetX * suffix.M12 + target.OffsetY * suffix.M22 + suffix.OffsetY;
        target.Kind = MatrixKind.Unknown;
    }
    /// <summary>
    /// Prepends a translation given in input space, so the offset is multiplied by the current
    /// scales before being added.
    /// </summary>
    public void Translate(ref Matrix matrix, in Point2D offset)
    {
        matrix.OffsetX += offset.X() * matrix.M11;
        matrix.OffsetY += offset.Y() * matrix.M22;
    }
    /// <summary>
    /// Adds offsetX * M11 to OffsetX only, a translation along X in input space. Rotate below does
    /// the same along Y with M22.
    /// </summary>
    public void Scale(ref Matrix matrix, double offsetX)
    {
        matrix.OffsetX += offsetX * matrix.M11;
    }
    public void Rotate(ref Matrix matrix, double offsetY)
    {
        matrix.OffsetY += offsetY * matrix.M22;
    }
    public void TransformCoords(in Matrix matrix, double x, double y, ref double resultX, ref double resultY)
    {
        resultX = x * matrix.M11 + matrix.OffsetX;
        resultY = y * matrix.M22 + matrix.OffsetY;
    }
    public Point2D TransformPoint(in Matrix matrix, in Point2D point)
    {
        return new Point2D(point.X() * matrix.M11 + matrix.OffsetX, point.Y() * matrix.M22 + matrix.OffsetY);
    }
    /// <summary>
    /// Scales position and size, then normalizes a negative extent from a mirroring scale. For
    /// example, X = 1, Width = 2 under M11 = -1 gives X = -1, Width = -2, which becomes X = -3,
    /// Width = 2: the image of 1..3 under x' = -x. Offsets are added last.
    /// </summary>
    public void TransformRect(in Matrix matrix, ref DoubleRect rect)
    {
        rect.X *= matrix.M11;
        rect.Y *= matrix.M22;
        rect.Width *= matrix.M11;
        rect.Height *= matrix.M22;
        if (rect.Width < 0.0)
        {
            rect.X += rect.Width;
            rect.Width = 0.0 - rect.Width;
        }
        if (rect.Height < 0.0)
        {
            rect.Y += rect.Height;
            rect.Height = 0.0 - rect.Height;
        }
        rect.X += matrix.OffsetX;
        rect.Y += matrix.OffsetY;
    }
    /// <summary>
    /// Solves M11 * x + OffsetX = other.OffsetX for x: with M11 = 2, OffsetX = 1 and other.OffsetX
    /// = 7, the result is 3. A scale the comparer deems zero gives NaN and false. The Y and point
    /// variants below apply the same rule per axis.
    /// </summary>
    public bool TryGetXIntercept(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double result)
    {
        if (comparer.Equals(matrix.M11, 0.0))
        {
            result = double.NaN;
            return false;
        }
        result = (other.OffsetX - matrix.OffsetX) / matrix.M11;
        return true;
    }
    public bool TryGetYIntercept(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double result)
    {
        if (comparer.Equals(matrix.M22, 0.0))
        {
            result = double.NaN;
            return false;
        }
        result = (other.OffsetY - matrix.OffsetY) / matrix.M22;
        return true;
    }
    public bool TryGetIntercept(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out Point2D result)
    {
        if (comparer.Equals(matrix.M11, 0.0) || comparer.Equals(matrix.M22, 0.0))
        {
            result = default(Point2D);
            return false;
        }
        result = new Point2D((other.OffsetX - matrix.OffsetX) / matrix.M11, (other.OffsetY - matrix.OffsetY) / matrix.M22);
        return true;
    }
    /// <summary>
    /// Compares only the scale parts against other's kind, ignoring offsets. Matching an identity
    /// or translation requires unit scales and reclassifies matrix as Translation. Matching an
    /// Unknown other requires zero shear and reclassifies other as TranslationScaling.
    /// </summary>
    public bool HasSameScale(ref Matrix matrix, ref Matrix other, IEqualityComparer<double> comparer)
    {
        switch (other.Kind)
        {
        case MatrixKind.Identity:
        case MatrixKind.Translation:
            if (comparer.Equals(1.0, matrix.M11) && comparer.Equals(1.0, matrix.M22))
            {
                matrix.Kind = MatrixKind.Translation;
                return true;
            }
            return false;
        case MatrixKind.Scaling:
        case MatrixKind.TranslationScaling:
            return comparer.Equals(other.M11, matrix.M11) && comparer.Equals(other.M22, matrix.M22);
        case MatrixKind.Unknown:
            if (comparer.Equals(other.M11, matrix.M11) && comparer.Equals(other.M12, 0.0) && comparer.Equals(other.M21, 0.0) && comparer.Equals(other.M22, matrix.M22))
            {
                other.Kind = MatrixKind.TranslationScaling;
                return true;
            }
            return false;
        default:
            return false;
        }
    }
    /// <summary>
    /// Like HasSameScale, but offsets are compared too. On a match, the fields the comparer called
    /// equal are snapped to exact values, such as unit scales for Translation or zero offsets for
    /// Scaling, and Kind is set to match. For Unknown, it is other whose shear is zeroed.
    /// </summary>
    public bool AreApproximatelyEqual(ref Matrix matrix, ref Matrix other, IEqualityComparer<double> comparer)
    {
        switch (other.Kind)
        {
        case MatrixKind.Identity:
            if (comparer.Equals(1.0, matrix.M11) && comparer.Equals(1.0, matrix.M22) && comparer.Equals(0.0, matrix.OffsetX) && comparer.Equals(0.0, matrix.OffsetY))
            {
                matrix.M11 = (matrix.M22 = (matrix.OffsetX = (matrix.OffsetY = 0.0)));
                matrix.Kind = MatrixKind.Identity;
                return true;
            }
            return false;
        case MatrixKind.Translation:
            if (comparer.Equals(other.OffsetX, matrix.OffsetX) && comparer.Equals(other.OffsetY, matrix.OffsetY) && comparer.Equals(1.0, matrix.M11) && comparer.Equals(1.0, matrix.M22))
            {
                matrix.M11 = (matrix.M22 = 1.0);
                matrix.Kind = MatrixKind.Translation;
                return true;
            }
            return false;
        case MatrixKind.Scaling:
            if (comparer.Equals(other.M11, matrix.M11) && comparer.Equals(other.M22, matrix.M22) && comparer.Equals(0.0, matrix.OffsetX) && comparer.Equals(0.0, matrix.OffsetY))
            {
                matrix.OffsetX = (matrix.OffsetY = 0.0);
                matrix.Kind = MatrixKind.Scaling;
                return true;
            }
            return false;
        case MatrixKind.TranslationScaling:
            return comparer.Equals(other.M11, matrix.M11) && comparer.Equals(other.M22, matrix.M22) && comparer.Equals(other.OffsetX, matrix.OffsetX) && comparer.Equals(other.OffsetY, matrix.OffsetY);
        case MatrixKind.Unknown:
            if (comparer.Equals(other.M11, matrix.M11) && comparer.Equals(other.M12, 0.0) && comparer.Equals(other.M21, 0.0) && comparer.Equals(other.M22, matrix.M22) && comparer.Equals(other.OffsetX, matrix.OffsetX) && comparer.Equals(other.OffsetY, matrix.OffsetY))
            {
                other.M12 = (other.M21 = 0.0);
                other.Kind = MatrixKind.TranslationScaling;
                return true;
            }
            return false;
        default:
            return false;
        }
    }
    public double GetScaleX(in Matrix matrix)
    {
        return Math.Abs(matrix.M11);
    }
    public double GetAbsDeterminant(in Matrix matrix)
    {
        return Math.Abs(matrix.M11 * matrix.M22);
    }
    /// <summary>
    /// A uniform positive scale is taken as is, and the matrix is reset to default. Otherwise both
    /// scales are divided by the larger magnitude: M11 = 2, M22 = 4, offsets (6, 8) give scale 4,
    /// scales (0.5, 1) and offset (12, 8). The offsets are then cleared in a Scaling matrix. Any
    /// zero scale returns false and leaves the matrix unchanged.
    /// </summary>
    public bool TryDecompose(ref Matrix matrix, out double scale, out Point2D offset)
    {
        if (matrix.M11 > 0.0 && matrix.M11 == matrix.M22)
        {
            scale = matrix.M11;
            offset = matrix.GetOffset();
            matrix = default(Matrix);
            return true;
        }
        if (matrix.M11 != 0.0 && matrix.M22 != 0.0)
        {
            scale = Math.Max(Math.Abs(matrix.M11), Math.Abs(matrix.M22));
            double factor = 1.0 / scale;
            matrix.M11 *= factor;
            matrix.M22 *= factor;
            offset = new Point2D(matrix.OffsetX / matrix.M11, matrix.OffsetY / matrix.M22);
            matrix.OffsetX = 0.0;
            matrix.OffsetY = 0.0;
            matrix.Kind = MatrixKind.Scaling;
            return true;
        }
        scale = 0.0;
        offset = default(Point2D);
        return false;
    }
    /// <summary>
    /// Here the scale is the square root of |M11 * M22|: M11 = 2, M22 = 8 gives scale 4 and
    /// normalized scales (0.5, 2). Each offset is multiplied by the other axis's normalized scale
    /// and negated when the determinant is negative.
    /// </summary>
    public bool TryDecomposeUniform(ref Matrix matrix, out double scale, out Point2D offset)
    {
        if (matrix.M11 > 0.0 && matrix.M11 == matrix.M22)
        {
            scale = matrix.M11;
            offset = matrix.GetOffset();
            matrix = default(Matrix);
            return true;
        }
        double determinant = matrix.M11 * matrix.M22;
        scale = Math.Sqrt(Math.Abs(determinant));
        if (FloatMath.IsZero(scale))
        {
            offset = default(Point2D);
            return false;
        }
        double factor = 1.0 / scale;
        matrix.M11 *= factor;
        matrix.M22 *= factor;
        offset = new Point2D(matrix.M22 * matrix.OffsetX, matrix.M11 * matrix.OffsetY);
        if (determinant < 0.0)
        {
            offset = new Point2D(0.0 - offset.X(), 0.0 - offset.Y());
        }
        matrix.OffsetX = 0.0;
        matrix.OffsetY = 0.0;
        matrix.Kind = MatrixKind.Scaling;
        return true;
    }
    /// <summary>
    /// X translation is OffsetX + (M11 - 1) * point.X, and Y translation is (1 - M22) * point.Y -
    /// OffsetY. With M11 = 2, OffsetX = 0 and point.X = 10, the X translation is 10.
    /// </summary>
    public Matrix3x2 ToMatrixAboutPoint(in Matrix matrix, Point2D point)
    {
        return PolygonGeometry2.CreateScaleTranslationMatrix(matrix.M11, matrix.M22, matrix.OffsetX + (matrix.M11 - 1.0) * point.X(), (1.0 - matrix.M22) * point.Y() - matrix.OffsetY);
    }
    /// <summary>
    /// Gives the image of the unit square, with the offsets as position and the scales as size,
    /// only when both scales are positive.
    /// </summary>
    public bool TryGetRect(in Matrix matrix, out DoubleRect rect)
    {
        if (matrix.M11 > 0.0 && matrix.M22 > 0.0)
        {
            rect = new DoubleRect(matrix.OffsetX, matrix.OffsetY, matrix.M11, matrix.M22);
            return true;
        }
        rect = default(DoubleRect);
        return false;
    }
    /// <summary>
    /// The explicit members only forward under other names: TryGetDistance and TryGetAngle reach
    /// the X and Y intercept solvers, and GetAngle reaches the absolute determinant.
    /// </summary>
    double ITransformOps.GetDeterminant(in Matrix matrix)
    {
        return Determinant(in matrix);
    }
    void ITransformOps.PrependTo(in Matrix prefix, ref Matrix target)
    {
        Prepend(in prefix, ref target);
    }
    void ITransformOps.AppendTo(ref Matrix target, in Matrix suffix)
    {
        Append(ref target, in suffix);
    }
    void ITransformOps.ApplyTransform(ref Matrix matrix, in Point2D offset)
    {
        Translate(ref matrix, in offset);
    }
    void ITransformOps.TransformPoint(in Matrix matrix, double x, double y, ref double resultX, ref double resultY)
    {
        TransformCoords(in matrix, x, y, ref resultX, ref resultY);
    }
    Point2D ITransformOps.Combine(in Matrix matrix, in Point2D point)
    {
        return TransformPoint(in matrix, in point);
    }
    void ITransformOps.ApplyShape(in Matrix matrix, ref DoubleRect rect)
    {
        TransformRect(in matrix, ref rect);
    }
    bool ITransformOps.TryGetDistance(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double result)
    {
        return TryGetXIntercept(in matrix, in other, comparer, out result);
    }
    bool ITransformOps.TryGetAngle(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double result)
    {
        return TryGetYIntercept(in matrix, in other, comparer, out result);
    }
    bool ITransformOps.TryGetTransform(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out Point2D result)
    {
        return TryGetIntercept(in matrix, in other, comparer, out result);
    }
    double ITransformOps.GetScaleX(in Matrix matrix)
    {
        return GetScaleX(in matrix);
    }
    double ITransformOps.GetAngle(in Matrix matrix)
    {
        return GetAbsDeterminant(in matrix);
    }
    Matrix3x2 ITransformOps.ToMatrix3x2(in Matrix matrix, Point2D point)
    {
        return ToMatrixAboutPoint(in matrix, point);
    }
    bool ITransformOps.TryGetShape(in Matrix matrix, out DoubleRect rect)
    {
        return TryGetRect(in matrix, out rect);
    }
}
