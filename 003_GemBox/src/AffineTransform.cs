/*
 * Holds a 2-D affine matrix as six coefficients plus a kind tag. The constructor sets the tag from
 * exact comparisons. Almost every operation indexes the static handlers array by that tag and lets
 * the matching handler do the arithmetic, so separate handler classes cover the identity, diagonal
 * and general cases. An Identity value stores a zero diagonal, which gives it the same six
 * coefficients as default(AffineTransform). For that reason the getters, ToMatrix3x2, ToMatrix,
 * ToString and GetHashCode all substitute 1 on the diagonal. The instance mutators build a
 * temporary transform with a static Create method and prepend it in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// This is a mutable value type. Translate, RotateAt, ScaleAt and SkewAt change the instance in
/// place, so calling them on a copy, such as a value read from a property, leaves the source
/// unchanged.
/// </summary>
internal struct AffineTransform : IEquatable<AffineTransform>
{
    /// <summary>
    /// The diagonal entries m11 and m22 hold 0, not 1, whenever kind is Identity. Read them through
    /// GetScaleX and GetScaleY, which return 1 in that case.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double m11;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double m12;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double m21;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double m22;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double offsetX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double offsetY;

    /// <summary>
    /// Every dispatching method uses this tag as an index into handlers, so its value must stay
    /// within that array's length.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal TransformKind kind;

    public AffineTransform(
        double m11,
        double m12,
        double m21,
        double m22,
        double offsetX,
        double offsetY)
    {
        this.m11 = m11;
        this.m12 = m12;
        this.m21 = m21;
        this.m22 = m22;
        this.offsetX = offsetX;
        this.offsetY = offsetY;
        // Classification uses exact comparisons, so any rounding residue changes the result. When
        // m12 and m21 are both zero, a non-unit diagonal gives Scaling, and a nonzero offset ORs
        // in Translation. Any nonzero off-diagonal value gives Unknown. Examples: (2, 0, 0, 2, 5,
        // 0) gives Scaling with Translation; (1, 0, 0, 1, 0, 0) stays Identity; (0, 1, −1, 0, 0,
        // 0) is Unknown.
        if (this.m12 == 0.0 && this.m21 == 0.0)
        {
            this.kind = TransformKind.Identity;
            if (this.m11 != 1.0 || this.m22 != 1.0)
            {
                this.kind = TransformKind.Scaling;
            }
            if (this.offsetX != 0.0 || this.offsetY != 0.0)
            {
                this.kind |= TransformKind.Translation;
            }
            if (this.kind == TransformKind.Identity)
            {
                // Zeroing the diagonal makes a constructed identity carry the same six
                // coefficients as the default value that GetIdentity returns.
                this.m11 = this.m22 = 0.0;
                return;
            }
        }
        else
        {
            this.kind = TransformKind.Unknown;
        }
    }

    /// <summary>
    /// Every Identity-kind value reports this single precomputed hash, because its stored diagonal
    /// does not hold the ones it stands for.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly int identityHash = HashBuilder.Combine(1, 0, 0, 1, 0, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly Comparers comparer = Comparers.Default;

    /// <summary>
    /// This dispatch table is indexed by (int)kind. Each kind value the constructor can assign
    /// needs an entry at the position equal to that value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TransformHandler[] handlers =
    [
        new IdentityHandler(), new ScalingHandler(), new TranslationHandler(), new RotationHandler(), new SkewHandler()
    ];

    /// <summary>
    /// The field is not readonly because IsIdentityTransform passes it by ref. C# forbids passing a
    /// static readonly field by ref outside the static constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static AffineTransform identity = default(AffineTransform);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Matrix3x2 ToMatrix3x2()
    {
        // Identity needs its own branch because its stored diagonal is zero.
        if (this.kind != TransformKind.Identity)
        {
            return PointFactory.CreateMatrix(this.m11, this.m12, this.m21, this.m22, this.offsetX, this.offsetY);
        }
        return Matrix3x2.Identity;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Matrix3x2 ToMatrix3x2Centered(ColorValue center)
    {
        return AffineTransform.handlers[(int)this.kind].ToMatrix3x2(in this, center);
    }

    public static AffineTransform GetIdentity()
    {
        return AffineTransform.identity;
    }

    /// <summary>
    /// Returns 1 for Identity, since m11 is stored as 0 in that case. GetScaleY treats m22 the same
    /// way.
    /// </summary>
    public double GetScaleX()
    {
        if (this.kind != TransformKind.Identity)
        {
            return this.m11;
        }
        return 1.0;
    }

    public double GetM12()
    {
        return this.m12;
    }

    public double GetM21()
    {
        return this.m21;
    }

    public double GetScaleY()
    {
        if (this.kind != TransformKind.Identity)
        {
            return this.m22;
        }
        return 1.0;
    }

    public double GetOffsetX()
    {
        return this.offsetX;
    }

    public double GetOffsetY()
    {
        return this.offsetY;
    }

    /// <summary>
    /// Also returns true for a transform of another kind if its handler judges it equal to
    /// default(AffineTransform) under the shared comparer.
    /// </summary>
    public bool IsIdentityTransform()
    {
        return this.kind == TransformKind.Identity || this.IsEqualTo(ref AffineTransform.identity);
    }

    /// <summary>
    /// Checks only the tag. It is therefore cheaper than IsIdentityTransform, but it misses
    /// identity-valued matrices that carry a different tag.
    /// </summary>
    internal bool IsPureIdentity()
    {
        return this.kind == TransformKind.Identity;
    }

    internal double GetDeterminant()
    {
        return AffineTransform.handlers[(int)this.kind].GetDeterminant(in this);
    }

    internal bool IsSkewX()
    {
        return this.m12 == 0.0 && this.m21 != 0.0;
    }

    internal ColorValue GetOffset()
    {
        return new ColorValue(this.offsetX, this.offsetY);
    }

    /// <summary>
    /// Builds a translation and prepends it to this instance in place. RotateAt, ScaleAt and SkewAt
    /// follow the same pattern, each with its own Create method.
    /// </summary>
    public void Translate(double dx, double dy)
    {
        ref AffineTransform self = ref this;
        AffineTransform other = AffineTransform.CreateTranslation(dx, dy);
        self.Prepend(in other);
    }

    public void RotateAt(double angle, double centerX, double centerY)
    {
        ref AffineTransform self = ref this;
        AffineTransform other = AffineTransform.CreateRotation(angle, centerX, centerY);
        self.Prepend(in other);
    }

    public void ScaleAt(double scaleX, double scaleY, double centerX, double centerY)
    {
        ref AffineTransform self = ref this;
        AffineTransform other = AffineTransform.CreateScale(scaleX, scaleY, centerX, centerY);
        self.Prepend(in other);
    }

    internal void SkewAt(double skewX, double skewY, double centerX, double centerY)
    {
        ref AffineTransform self = ref this;
        AffineTransform other = AffineTransform.CreateSkew(skewX, skewY, centerX, centerY);
        self.Prepend(in other);
    }

    public static AffineTransform CreateTranslation(double dx, double dy)
    {
        return new AffineTransform(1.0, 0.0, 0.0, 1.0, dx, dy);
    }

    internal static AffineTransform CreateRotation(double angle, double centerX, double centerY)
    {
        // The angle is normalised in degrees first, then converted to radians; the multiplier is
        // π/180.
        angle = PointFactory.NormalizeDegrees(angle) * 0.017453292519943295;
        double num = Math.Sin(angle);
        double num2 = Math.Cos(angle);
        // These offsets keep the centre fixed under x' = x·m11 + y·m21 + offsetX and y' = x·m12 +
        // y·m22 + offsetY. Example: 90° about (10, 0) gives sin 1 and cos ≈ 0, so the offsets are
        // (10, −10). The point (10, 0) then maps to (0 + 10, 10 − 10) = (10, 0).
        double dx = centerX * (1.0 - num2) + centerY * num;
        double dy = centerY * (1.0 - num2) - centerX * num;
        return new AffineTransform(num2, num, -num, num2, dx, dy);
    }

    internal static AffineTransform CreateScale(
        double scaleX,
        double scaleY,
        double centerX,
        double centerY)
    {
        // An offset of centre − scale·centre keeps the centre fixed. Example: scale 2 about (10,
        // 10) gives offset (−10, −10), and 10·2 − 10 = 10.
        return new AffineTransform(scaleX, 0.0, 0.0, scaleY,
            centerX - scaleX * centerX, centerY - scaleY * centerY);
    }

    internal static AffineTransform CreateSkew(double skewX, double skewY, double centerX, double centerY)
    {
        skewX = PointFactory.NormalizeDegrees(skewX) * 0.017453292519943295;
        skewY = PointFactory.NormalizeDegrees(skewY) * 0.017453292519943295;
        // The skew is assembled through Prepend in three steps: a translation to the centre, the
        // tangent skew prepended, then Translate(−centre) prepended last. Reordering these steps
        // changes where the skew is anchored.
        AffineTransform result = AffineTransform.CreateTranslation(centerX, centerY);
        AffineTransform skew = new AffineTransform(1.0, Math.Tan(skewY), Math.Tan(skewX), 1.0, 0.0, 0.0);
        result.Prepend(in skew);
        result.Translate(-centerX, -centerY);
        return result;
    }

    internal static AffineTransform CreateBetween(BoundingRect source, BoundingRect target)
    {
        // Maps source onto target using per-axis size ratios plus offsets that carry the source
        // corner to the target corner. Example: source (0, 0, 100, 50) with target (10, 20, 200,
        // 100) gives ratios 2 and 2 and offsets (10, 20). The point (100, 50) then lands on (210,
        // 120).
        double num = target.Width / source.Width;
        double num2 = target.Height / source.Height;
        return new AffineTransform(num, 0.0, 0.0, num2, -source.X * num + target.X,
            -source.Y * num2 + target.Y);
    }

    internal static bool TryCreateFromPoints(double originX,
        double originY,
        double xAxisX,
        double xAxisY,
        double yAxisX,
        double yAxisY,
        out AffineTransform result)
    {
        // The linear part is each axis point minus the origin. As a result, (0, 0) maps to the
        // origin, (1, 0) to the x-axis point and (0, 1) to the y-axis point. result is assigned
        // even when the method returns false.
        result = new AffineTransform(xAxisX - originX, xAxisY - originY, yAxisX - originX,
            yAxisY - originY, originX, originY);
        return result.IsInvertible();
    }

    /// <summary>
    /// The handler decides which side other is applied on. Translate, RotateAt, ScaleAt, SkewAt,
    /// Multiply and operator * all go through Prepend.
    /// </summary>
    internal void Prepend(in AffineTransform other)
    {
        AffineTransform.handlers[(int)this.kind].Prepend(in other, ref this);
    }

    internal void Append(in AffineTransform other)
    {
        AffineTransform.handlers[(int)this.kind].Append(ref this, in other);
    }

    internal void TranslateBy(in ColorValue offset)
    {
        // A zero offset returns early without consulting the handler.
        if (offset.GetX() == 0.0 && offset.GetY() == 0.0)
        {
            return;
        }
        AffineTransform.handlers[(int)this.kind].Translate(ref this, in offset);
    }

    internal void ScaleBy(double factor)
    {
        // A zero factor returns without any change, so ScaleBy(0) does not collapse the transform.
        if (factor == 0.0)
        {
            return;
        }
        AffineTransform.handlers[(int)this.kind].Scale(ref this, factor);
    }

    internal void RotateBy(double angle)
    {
        // A zero angle returns early without consulting the handler.
        if (angle == 0.0)
        {
            return;
        }
        AffineTransform.handlers[(int)this.kind].Rotate(ref this, angle);
    }

    internal void TransformPoint(double x, double y, ref double resultX, ref double resultY)
    {
        AffineTransform.handlers[(int)this.kind].Transform(in this, x, y, ref resultX, ref resultY);
    }

    public ColorValue TransformPoint(ColorValue point)
    {
        return AffineTransform.handlers[(int)this.kind].Transform(in this, in point);
    }

    internal void TransformRect(ref BoundingRect rect)
    {
        AffineTransform.handlers[(int)this.kind].Transform(in this, ref rect);
    }

    public void TransformQuad(ref QuadPoints quad)
    {
        // Looks up the handler once and applies it to all four corners in place.
        TransformHandler handler = AffineTransform.handlers[(int)this.kind];
        quad.Point1 = handler.Transform(in this, in quad.Point1);
        quad.Point2 = handler.Transform(in this, in quad.Point2);
        quad.Point3 = handler.Transform(in this, in quad.Point3);
        quad.Point4 = handler.Transform(in this, in quad.Point4);
    }

    public bool IsInvertible()
    {
        return AffineTransform.handlers[(int)this.kind].IsInvertible(ref this);
    }

    internal bool TryGetScalar(ref AffineTransform other, bool inverse, out double scalar)
    {
        TransformHandler handler = AffineTransform.handlers[(int)this.kind];
        // A scalar is sought only when the handler's IsSameAs holds for the pair. Otherwise scalar
        // is NaN and the result is false. The inverse flag selects which handler query runs.
        if (handler.IsSameAs(ref this, ref other, AffineTransform.comparer))
        {
            if (!inverse)
            {
                return handler.TryGetScalar(in this, in other, AffineTransform.comparer, out scalar);
            }
            return handler.TryGetInverseScalar(in this, in other, AffineTransform.comparer, out scalar);
        }
        else
        {
            scalar = double.NaN;
            return false;
        }
    }

    internal bool TryGetOffset(ref AffineTransform other, out ColorValue offset)
    {
        TransformHandler handler = AffineTransform.handlers[(int)this.kind];
        // As in TryGetScalar, an offset is sought only when IsSameAs holds; otherwise offset is
        // default.
        if (handler.IsSameAs(ref this, ref other, AffineTransform.comparer))
        {
            return handler.TryGetOffset(in this, in other, AffineTransform.comparer, out offset);
        }
        offset = default(ColorValue);
        return false;
    }

    internal void GetScaleFactors(out double scaleX, out double scaleY)
    {
        TransformHandler handler = AffineTransform.handlers[(int)this.kind];
        scaleX = handler.GetScaleX(in this);
        scaleY = handler.GetScaleY(in this);
    }

    internal bool TryDecompose(out double scale, out ColorValue offset)
    {
        return AffineTransform.handlers[(int)this.kind].TryDecompose(ref this, out scale, out offset);
    }

    internal bool TryGetRotationAndOffset(out double angle, out ColorValue offset)
    {
        return AffineTransform.handlers[(int)this.kind].TryGetRotationAndOffset(ref this, out angle, out offset);
    }

    internal bool DecomposeRotationScale(out double angle, out double scaleX, out double scaleY)
    {
        // m11 and m22 are read through the getters, so an Identity value decomposes to scale 1.
        // num5 is the determinant.
        double num = this.GetScaleX();
        double num2 = this.GetM12();
        double num3 = this.GetM21();
        double num4 = this.GetScaleY();
        double num5 = num * num4 - num2 * num3;
        // When the first row is nonzero, scaleX is its length and scaleY is the determinant
        // divided by scaleX. The angle is arccos(m11 / length) in degrees, negated unless m12 is
        // negative. Example: (2, 0, 0, 3) gives angle 0 and scales 2 and 6 / 2 = 3. (0, 1, −1, 0)
        // gives angle −90 and scales 1 and 1.
        if (num != 0.0 || num2 != 0.0)
        {
            double num6 = Math.Sqrt(num * num + num2 * num2);
            angle = 57.29577951308232 * Math.Acos(num / num6) * (double)((num2 < 0.0) ? 1 : -1);
            scaleX = num6;
            scaleY = num5 / num6;
        }
        else if (num3 != 0.0 || num4 != 0.0)
        {
            // With a zero first row the determinant is 0. The second row's length therefore
            // becomes scaleY, and scaleX comes out as 0.
            double num7 = Math.Sqrt(num3 * num3 + num4 * num4);
            angle = 90.0 - Math.Acos(-num3 / num7) * (double)((num4 < 0.0) ? 1 : -1);
            scaleX = num5 / num7;
            scaleY = num7;
        }
        else
        {
            // An all-zero linear part sets every output to 0 and returns false.
            angle = 0.0;
            scaleX = 0.0;
            scaleY = 0.0;
            return false;
        }
        return true;
    }

    internal bool TryGetRotateFlip(
        out RotateFlipType rotateFlip,
        out double width,
        out double height)
    {
        // The centre of the unit square is mapped once, and every branch below checks its offsets
        // against it.
        ColorValue center = this.TransformPoint(new ColorValue(0.5, 0.5));
        // Identity is tested first because its stored zero diagonal would fail every sign test
        // below.
        if (this.kind == TransformKind.Identity)
        {
            rotateFlip = RotateFlipType.RotateNoneFlipNone;
            width = 1.0;
            height = 1.0;
            return Math.Abs(center.GetX() - width / 2.0) < 0.0001
                && Math.Abs(center.GetY() - height / 2.0) < 0.0001;
        }
        // The branches match the linear part against eight axis-aligned rotate/flip patterns using
        // a 0.0001 tolerance. Zero entries must fall within it; nonzero entries must lie beyond it
        // with the required sign. width and height are the magnitudes of the two nonzero entries.
        // The method returns true only when the offsets sit within 0.0001 of the position implied
        // by the mapped centre and that size. Example: m11 = −2 and m22 = 3 select RotateNoneFlipX
        // with width 2 and height 3.
        if (this.m11 > 0.0001 && Math.Abs(this.m12) < 0.0001 && Math.Abs(this.m21) < 0.0001 && this.m22 > 0.0001)
        {
            rotateFlip = RotateFlipType.RotateNoneFlipNone;
            width = this.m11;
            height = this.m22;
            return Math.Abs(this.offsetX - (center.GetX() - width / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() - height / 2.0)) < 0.0001;
        }
        if (this.m11 < -0.0001 && Math.Abs(this.m12) < 0.0001 && Math.Abs(this.m21) < 0.0001 && this.m22 > 0.0001)
        {
            rotateFlip = RotateFlipType.RotateNoneFlipX;
            width = -this.m11;
            height = this.m22;
            return Math.Abs(this.offsetX - (center.GetX() + width / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() - height / 2.0)) < 0.0001;
        }
        if (this.m11 < -0.0001 && Math.Abs(this.m12) < 0.0001 && Math.Abs(this.m21) < 0.0001 && this.m22 < -0.0001)
        {
            rotateFlip = RotateFlipType.RotateNoneFlipXY;
            width = -this.m11;
            height = -this.m22;
            return Math.Abs(this.offsetX - (center.GetX() + width / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() + height / 2.0)) < 0.0001;
        }
        if (this.m11 > 0.0001 && Math.Abs(this.m12) < 0.0001 && Math.Abs(this.m21) < 0.0001 && this.m22 < -0.0001)
        {
            rotateFlip = RotateFlipType.RotateNoneFlipY;
            width = this.m11;
            height = -this.m22;
            return Math.Abs(this.offsetX - (center.GetX() - width / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() + height / 2.0)) < 0.0001;
        }
        // From here on the diagonal is zero. Example: m12 = −1 and m21 = 1 select Rotate90FlipNone
        // with width 1 and height 1.
        if (Math.Abs(this.m11) < 0.0001 && this.m12 < -0.0001 && this.m21 < -0.0001 && Math.Abs(this.m22) < 0.0001)
        {
            rotateFlip = RotateFlipType.Rotate90FlipX;
            width = -this.m12;
            height = -this.m21;
            return Math.Abs(this.offsetX - (center.GetX() + height / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() + width / 2.0)) < 0.0001;
        }
        if (Math.Abs(this.m11) < 0.0001 && this.m12 < -0.0001 && this.m21 > 0.0001 && Math.Abs(this.m22) < 0.0001)
        {
            rotateFlip = RotateFlipType.Rotate90FlipNone;
            width = -this.m12;
            height = this.m21;
            return Math.Abs(this.offsetX - (center.GetX() - height / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() + width / 2.0)) < 0.0001;
        }
        if (Math.Abs(this.m11) < 0.0001 && this.m12 > 0.0001 && this.m21 > 0.0001 && Math.Abs(this.m22) < 0.0001)
        {
            rotateFlip = RotateFlipType.Rotate90FlipY;
            width = this.m12;
            height = this.m21;
            return Math.Abs(this.offsetX - (center.GetX() - height / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() - width / 2.0)) < 0.0001;
        }
        if (Math.Abs(this.m11) < 0.0001 && this.m12 > 0.0001 && this.m21 < -0.0001 && Math.Abs(this.m22) < 0.0001)
        {
            rotateFlip = RotateFlipType.Rotate90FlipXY;
            width = this.m12;
            height = -this.m21;
            return Math.Abs(this.offsetX - (center.GetX() + height / 2.0)) < 0.0001
                && Math.Abs(this.offsetY - (center.GetY() - width / 2.0)) < 0.0001;
        }
        // No pattern matched, so both sizes are NaN and the method returns false.
        rotateFlip = RotateFlipType.RotateNoneFlipNone;
        width = double.NaN;
        height = double.NaN;
        return false;
    }

    internal PdfArray2 ToMatrix()
    {
        // The six values follow the order m11, m12, m21, m22, offsetX, offsetY, with the getters
        // supplying 1 on the diagonal for Identity.
        return PdfObjectExtensions.GetArray(new ListKinds(6) { this.GetScaleX(), this.m12, this.m21, this.GetScaleY(), this.offsetX, this.offsetY });
    }

    internal static int NormalizeAngle(int angle)
    {
        // C# % keeps the sign of the dividend, so a negative remainder is shifted up. Examples:
        // −90 becomes 270 and 450 becomes 90.
        angle %= 360;
        if (angle < 0)
        {
            angle += 360;
        }
        return angle;
    }

    internal static AffineTransform CreateRotationBounds(int angle, BoundingRect2 size)
    {
        // Only exactly 90, 180 and 270 are handled; any other value, such as −90 or 450 before
        // NormalizeAngle, yields identity. Under the mapping used in CreateRotation, the 90 case
        // sends (x, y) to (y, W − x), taking a W × H box onto H × W. For example, the corner (W,
        // 0) lands at (0, 0).
        switch (angle)
        {
            case 90:
                return new AffineTransform(0.0, -1.0, 1.0, 0.0, 0.0, size.Width());

            case 180:
                return new AffineTransform(-1.0, 0.0, 0.0, -1.0, size.Width(), size.Height());

            case 270:
                return new AffineTransform(0.0, 1.0, -1.0, 0.0, size.Height(), 0.0);

            default:
                return AffineTransform.GetIdentity();
        }
    }

    internal static AffineTransform CreateRotationBoundsInverse(int angle, BoundingRect2 size)
    {
        // Each case undoes the matching CreateRotationBounds case. For 90, (y, W − x) maps back to
        // (x, y). The 180 case is its own inverse: (W − x, H − y) returns to (x, y).
        switch (angle)
        {
            case 90:
                return new AffineTransform(0.0, 1.0, -1.0, 0.0, size.Width(), 0.0);
            case 180:
                return new AffineTransform(-1.0, 0.0, 0.0, -1.0, size.Width(),
                    size.Height());
            case 270:
                return new AffineTransform(0.0, -1.0, 1.0, 0.0, 0.0, size.Height());
            default:
                return AffineTransform.GetIdentity();
        }
    }

    internal bool TryGetRect(out BoundingRect rect)
    {
        return AffineTransform.handlers[(int)this.kind].TryGetRect(in this, out rect);
    }

    public override string ToString()
    {
        // Identity prints 1 on the diagonal instead of the stored 0. The surrounding text comes
        // from StringTable labels.
        return StringTable.GetLabel(-535625516) +
            FormatHelper.JoinItems(new double[]
            {
                (this.kind == TransformKind.Identity) ? 1.0 : this.m11,
                this.m12,
                this.m21,
                (this.kind == TransformKind.Identity) ? 1.0 : this.m22,
                this.offsetX,
                this.offsetY
            }, StringTable.GetLabel(-535622646), default(bool?)) + StringTable.GetLabel(-535623915);
    }

    internal bool IsSameAs(ref AffineTransform other)
    {
        return AffineTransform.handlers[(int)this.kind].IsSameAs(ref this, ref other, AffineTransform.comparer);
    }

    internal bool IsEqualTo(ref AffineTransform other)
    {
        return this.IsEqualTo(ref other, AffineTransform.comparer);
    }

    internal bool IsEqualTo(ref AffineTransform other, IEqualityComparer<double> equalityComparer)
    {
        return AffineTransform.handlers[(int)this.kind].IsEqualTo(ref this, ref other, equalityComparer);
    }

    /// <summary>
    /// Equals, Equals(object), == and != all route to IsEqualTo with the shared comparer.
    /// Equals(object) returns false for null and for any other type.
    /// </summary>
    public bool Equals(AffineTransform other)
    {
        return this.IsEqualTo(ref other);
    }

    public override bool Equals(object obj)
    {
        if (obj is AffineTransform)
        {
            AffineTransform other = (AffineTransform)obj;
            return this.IsEqualTo(ref other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // All Identity values share the precomputed hash of (1, 0, 0, 1, 0, 0). Every other
        // transform hashes each coefficient through the comparer.
        if (this.kind == TransformKind.Identity)
        {
            return AffineTransform.identityHash;
        }
        return HashBuilder.Combine(AffineTransform.comparer.GetHashCode(this.m11), AffineTransform.comparer.GetHashCode(this.m12), AffineTransform.comparer.GetHashCode(this.m21), AffineTransform.comparer.GetHashCode(this.m22), AffineTransform.comparer.GetHashCode(this.offsetX), AffineTransform.comparer.GetHashCode(this.offsetY));
    }

    public static AffineTransform Multiply(AffineTransform first, AffineTransform second)
    {
        // second is a by-value copy, so prepending first to it leaves the caller's operands
        // unchanged. operator * does exactly the same, so a * b equals Multiply(a, b).
        second.Prepend(in first);
        return second;
    }

    public static AffineTransform operator *(AffineTransform first, AffineTransform second)
    {
        second.Prepend(in first);
        return second;
    }

    public static bool operator ==(AffineTransform left, AffineTransform right)
    {
        return left.IsEqualTo(ref right);
    }

    public static bool operator !=(AffineTransform left, AffineTransform right)
    {
        return !left.IsEqualTo(ref right);
    }
}
