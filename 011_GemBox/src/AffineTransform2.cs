using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a matrix that is used for transformations on the X/Y plane.
/// </summary>
internal struct AffineTransform2 : IEquatable<AffineTransform2>
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double M11;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double M12;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double M21;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double M22;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double OffsetX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double OffsetY;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal MatrixKind Kind;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of this structure.
    /// </summary>
    /// <param name="m11">
    /// The value that is placed at "M11".
    /// </param>
    /// <param name="m12">
    /// The value that is placed at "M12".
    /// </param>
    /// <param name="m21">
    /// The value that is placed at "M21".
    /// </param>
    /// <param name="m22">
    /// The value that is placed at "M22".
    /// </param>
    /// <param name="offsetX">
    /// The horizontal offset.
    /// </param>
    /// <param name="offsetY">
    /// The vertical offset.
    /// </param>
    public AffineTransform2(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        this.M11 = m11;
        this.M12 = m12;
        this.M21 = m21;
        this.M22 = m22;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;

        // When both off-diagonal terms are zero the kind is classified as identity, scaling and/or
        // translation; any skew or rotation term makes it Unknown.
        if ((this.M12 == 0 && this.M21 == 0))
        {
            this.Kind = MatrixKind.Identity;

            if (this.M11 != 1 || this.M22 != 1)
                this.Kind = MatrixKind.Scaling;

            if (this.OffsetX != 0 || this.OffsetY != 0)
                this.Kind |= MatrixKind.Translation;

            // A matrix flagged Identity stores zero in M11 and M22, so readers must go through
            // GetScaleX, GetScaleY or ToMatrix3x2, which substitute 1. The default struct value
            // (all zeros, kind Identity if that enum value is zero) then behaves as identity too.
            if (this.Kind == MatrixKind.Identity)
                this.M11 = this.M22 = 0;
        }
        else
        {
            // Unknown selects the general-purpose entry of Operations; every dispatch indexes that
            // table by (int)Kind, so the enum values must stay in step with the table order.
            this.Kind = MatrixKind.Unknown;
        }
    }

    #endregion

    #region Helper Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int IdentityHashCode = HashCode.Combine(1, 0, 0, 1, 0, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly DoubleComparer DoubleCoordinateComparer = DoubleComparer.Instance;

    /// <summary>
    /// Indexed by (int)Kind: the kind chooses which specialised implementation handles each
    /// operation, so reordering entries changes behaviour for every matrix.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IMatrixOperations[] Operations = new IMatrixOperations[]
    {
        new TransformAdapter(),
        new ScalingMethods(),
        new ScaleTransformOperations(),
        new AffineTransformOperations(),
        new AffineMatrixOperations(),
    };

    /// <summary>
    /// Not readonly because IsEmpty passes it by ref to ValueEquals.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static AffineTransform2 Empty = default;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Converts this instance to a System Matrix.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Matrix3x2 ToMatrix3x2()
    {
        // Identity-flagged matrices hold zeros on the diagonal, so the stored values cannot be
        // copied directly.
        if (this.Kind != MatrixKind.Identity)
            return Matrix3x2Factory.Create(this.M11, this.M12, this.M21, this.M22, this.OffsetX, this.OffsetY);

        return Matrix3x2.Identity;
    }

    /// <summary>
    /// Converts this instance to a System Matrix with respect to the specified point.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Matrix3x2 TransformPoint(Point4 point)
    {
        return Operations[(int)this.Kind].ToMatrix3x2(in this, point);
    }

    /// <summary>
    /// Gets the identity instance.
    /// </summary>
    public static AffineTransform2 GetEmpty()
    {
        return AffineTransform2.Empty;
    }

    /// <summary>
    /// Gets the 'M11' value.
    /// </summary>
    public double GetScaleX()
    {
        if (this.Kind != MatrixKind.Identity)
            return this.M11;

        return 1;
    }

    /// <summary>
    /// Gets the 'M12' value.
    /// </summary>
    public double GetM12()
    {
        return this.M12;
    }

    /// <summary>
    /// Gets the 'M21' value.
    /// </summary>
    public double GetM21()
    {
        return this.M21;
    }

    /// <summary>
    /// Gets the 'M22' value.
    /// </summary>
    public double GetScaleY()
    {
        if (this.Kind != MatrixKind.Identity)
            return this.M22;

        return 1;
    }

    /// <summary>
    /// Gets the horizontal offset.
    /// </summary>
    public double GetOffsetX()
    {
        return this.OffsetX;
    }

    /// <summary>
    /// Gets the vertical offset.
    /// </summary>
    public double GetOffsetY()
    {
        return this.OffsetY;
    }

    /// <summary>
    /// Gets whether this matrix is the identity matrix.
    /// </summary>
    public bool IsEmpty()
    {
        // Also true for matrices whose kind is not Identity but whose values compare equal to the
        // default instance under the coordinate comparer.
        return this.Kind == MatrixKind.Identity || this.ValueEquals(ref AffineTransform2.Empty);
    }

    /// <summary>
    /// Gets whether this matrix is flagged as the identity matrix.
    /// </summary>
    internal bool IsIdentity()
    {
        return this.Kind == MatrixKind.Identity;
    }

    /// <summary>
    /// Gets the determinant of this matrix.
    /// </summary>
    internal double GetDeterminant()
    {
        return Operations[(int)this.Kind].GetDeterminant(in this);
    }

    internal bool HasYSkew()
    {
        // True only when the skew sits purely in M21, with M12 exactly zero.
        return this.M12 == 0 && this.M21 != 0;
    }

    /// <summary>
    /// Gets the translation this matrix represents.
    /// </summary>
    internal Point4 GetTranslation()
    {
        return new Point4(this.OffsetX, this.OffsetY);
    }

    /// <summary>
    /// Combines the specified translation (in x and y dimensions) with this matrix.
    /// </summary>
    public void PrependTranslation(double offsetX, double offsetY)
    {
        // Despite the name, this appends, the same as the other Prepend helpers below.
        this.AppendMatrix(AffineTransform2.CreateTranslation(offsetX, offsetY));
    }

    /// <summary>
    /// Combines a rotation (about the specified point) with this matrix.
    /// </summary>
    public void PrependRotation(double angle, double centerX, double centerY)
    {
        this.AppendMatrix(AffineTransform2.CreateRotation(angle, centerX, centerY));
    }

    /// <summary>
    /// Combines a scale (by specified values in x and y dimensions about a specified point) with this matrix.
    /// </summary>
    public void PrependScale(double scaleX, double scaleY, double centerX, double centerY)
    {
        this.AppendMatrix(AffineTransform2.CreateScale(scaleX, scaleY, centerX, centerY));
    }

    /// <summary>
    /// Combines a skew of the specified degrees in the x and y dimensions with this matrix.
    /// </summary>
    internal void PrependSkew(double skewAngleX, double skewAngleY, double centerX, double centerY)
    {
        this.AppendMatrix(AffineTransform2.CreateSkew(skewAngleX, skewAngleY, centerX, centerY));
    }

    /// <summary>
    /// Constructs a translation matrix.
    /// </summary>
    public static AffineTransform2 CreateTranslation(double offsetX, double offsetY)
    {
        return new(1, 0, 0, 1, offsetX, offsetY);
    }

    /// <summary>
    /// Constructs a rotation matrix.
    /// </summary>
    internal static AffineTransform2 CreateRotation(double angle, double centerX, double centerY)
    {
        // Degrees are normalised first, then converted to radians.
        angle = Matrix3x2Factory.NormalizeDegrees(angle) * (Math.PI / 180d);

        double sin = Math.Sin(angle);
        double cos = Math.Cos(angle);

        // The offsets keep the centre fixed. For example, a 90 degree turn about (10, 0) gives cos
        // 0 and sin 1, so the offset is (10, -10) and (10, 0) maps back to itself.
        double offsetX = (centerX * (1 - cos) + (centerY * sin));
        double offsetY = (centerY * (1 - cos) - (centerX * sin));

        return new(cos, sin, -sin, cos, offsetX, offsetY);
    }

    /// <summary>
    /// Constructs a scale matrix.
    /// </summary>
    internal static AffineTransform2 CreateScale(double scaleX, double scaleY, double centerX, double centerY)
    {
        // Keeps the centre fixed: scaling by 2 about (5, 5) gives offset (-5, -5), so 5 * 2 - 5 =
        // 5.
        return new(scaleX, 0, 0, scaleY, (centerX - scaleX * centerX), (centerY - scaleY * centerY));
    }

    /// <summary>
    /// Constructs a skew matrix.
    /// </summary>
    internal static AffineTransform2 CreateSkew(double skewAngleX, double skewAngleY, double centerX, double centerY)
    {
        skewAngleX = Matrix3x2Factory.NormalizeDegrees(skewAngleX) * (Math.PI / 180d);
        skewAngleY = Matrix3x2Factory.NormalizeDegrees(skewAngleY) * (Math.PI / 180d);

        // Translate to the centre, apply the skew, then translate back, so the centre point stays
        // where it is. Tan grows without bound as an angle nears 90 degrees.
        var result = AffineTransform2.CreateTranslation(centerX, centerY);
        var skew = new AffineTransform2(1, Math.Tan(skewAngleY), Math.Tan(skewAngleX), 1, 0, 0);

        result.AppendMatrix(in skew);
        result.PrependTranslation(-centerX, -centerY);

        return result;
    }

    /// <summary>
    /// Constructs the transform that maps <paramref name="sourceRect"/> to <paramref name="destinationRect"/>.
    /// </summary>
    internal static AffineTransform2 CreateRectMapping(BoundsRect sourceRect, BoundsRect destinationRect)
    {
        // A zero-width or zero-height source divides by zero and yields infinite or NaN factors.
        // Example: mapping (0, 0, 10, 10) to (5, 5, 20, 20) gives scale 2 and offset (5, 5).
        double scaleX = (destinationRect.Width / sourceRect.Width);
        double scaleY = (destinationRect.Height / sourceRect.Height);

        return new(
            scaleX,
            0,
            0,
            scaleY,
            (-sourceRect.Left * scaleX) + destinationRect.Left,
            (-sourceRect.Top * scaleY) + destinationRect.Top);
    }

    /// <summary>
    /// Constructs the matrix whose axes are given by the parallelogram with the specified corners
    /// and inverts it.
    /// </summary>
    /// <returns>
    /// 'true' if the matrix was inverted successfully; otherwise 'false'.
    /// </returns>
    internal static bool TryCreateFromParallelogram(
        double sourceX,
        double sourceY,
        double bX,
        double bY,
        double dX,
        double dY,
        out AffineTransform2 result)
    {
        // The edge vectors B minus source and D minus source become the axes and the source corner
        // becomes the offset. The result is then inverted in place, so on success it maps
        // parallelogram space back to the unit square.
        result = new AffineTransform2(bX - sourceX, bY - sourceY, dX - sourceX, dY - sourceY, sourceX, sourceY);
        return result.IsInvertible();
    }

    /// <summary>
    /// Combines the specified matrix with this instance.
    /// </summary>
    internal void AppendMatrix(in AffineTransform2 other)
    {
        // Dispatch uses this instance's kind; the operation updates both the values and the Kind.
        Operations[(int)this.Kind].Append(in other, ref this);
    }

    /// <summary>
    /// Combines this instance with the specified matrix.
    /// </summary>
    internal void PrependMatrix(in AffineTransform2 other)
    {
        Operations[(int)this.Kind].Prepend(ref this, in other);
    }

    /// <summary>
    /// Translates this instance by the specified offset.
    /// </summary>
    internal void PrependTranslation(in Point4 offset)
    {
        // A zero offset leaves the matrix and its kind unchanged.
        if (offset.GetX() == 0 && offset.GetY() == 0)
            return;

        Operations[(int)this.Kind].Translate(ref this, in offset);
    }

    internal void ScaleBy(double value)
    {
        // A zero argument is ignored rather than applied.
        if (value == 0)
            return;

        Operations[(int)this.Kind].AdjustX(ref this, value);
    }

    internal void SkewBy(double value)
    {
        if (value == 0)
            return;

        Operations[(int)this.Kind].AdjustY(ref this, value);
    }

    /// <summary>
    /// Transforms the specified coordinates with this matrix.
    /// </summary>
    internal void TransformPointTo(double x, double y, ref double resultX, ref double resultY)
    {
        Operations[(int)this.Kind].Transform(in this, x, y, ref resultX, ref resultY);
    }

    /// <summary>
    /// Transforms the specified point with this matrix.
    /// </summary>
    public Point4 TransformPoint2(Point4 point)
    {
        return Operations[(int)this.Kind].Transform(in this, in point);
    }

    /// <summary>
    /// Transforms the specified rectangle by this instance.
    /// </summary>
    internal void TransformRect(ref BoundsRect rect)
    {
        Operations[(int)this.Kind].Transform(in this, ref rect);
    }

    /// <summary>
    /// Transforms each corner of the specified quadrilateral by this instance.
    /// </summary>
    public void TransformQuad(ref Bounds4 quad)
    {
        var operations = Operations[(int)this.Kind];

        quad.Corner1 = operations.Transform(in this, in quad.Corner1);
        quad.Corner2 = operations.Transform(in this, in quad.Corner2);
        quad.Corner3 = operations.Transform(in this, in quad.Corner3);
        quad.Corner4 = operations.Transform(in this, in quad.Corner4);
    }

    /// <summary>
    /// Tries to invert this instance and
    /// returns a value that indicates whether the operation succeeded.
    /// </summary>
    public bool IsInvertible()
    {
        return Operations[(int)this.Kind].TryInvert(ref this);
    }

    /// <summary>
    /// Tries to find the scale that relates this matrix to the specified one.
    /// </summary>
    /// <returns>
    /// true if a scale was found;
    /// false if no valid answer could be found
    /// and 'scale' was set to NaN.
    /// </returns>
    internal bool TryFindMatchingScale(ref AffineTransform2 other, bool exact, out double scale)
    {
        var operations = Operations[(int)this.Kind];

        // Scale and offset are searched for only when the comparer judges the two matrices
        // comparable.
        if (operations.IsComparable(ref this, ref other, AffineTransform2.DoubleCoordinateComparer))
        {
            if (exact)
                return operations.TryFindScaleExact(in this, in other, AffineTransform2.DoubleCoordinateComparer, out scale);
            else
                return operations.TryFindScale(in this, in other, AffineTransform2.DoubleCoordinateComparer, out scale);
        }

        scale = double.NaN;
        return false;
    }

    /// <summary>
    /// Tries to find the offset that relates this matrix to the specified one.
    /// </summary>
    /// <returns>
    /// 'true' if an offset was found;
    /// 'false' when no valid answer could be found.
    /// </returns>
    internal bool TryFindMatchingOffset(ref AffineTransform2 other, out Point4 offset)
    {
        var operations = Operations[(int)this.Kind];

        if (operations.IsComparable(ref this, ref other, AffineTransform2.DoubleCoordinateComparer))
        {
            return operations.TryFindOffset(in this, in other, AffineTransform2.DoubleCoordinateComparer, out offset);
        }

        offset = default;
        return false;
    }

    /// <summary>
    /// Gets the scale factors of the current matrix.
    /// </summary>
    internal void GetScaleFactors(out double scaleX, out double scaleY)
    {
        var operations = Operations[(int)this.Kind];

        scaleX = operations.GetScaleFactorX(in this);
        scaleY = operations.GetScaleFactorY(in this);
    }

    internal bool TryGetRectTransform(out double scale, out Point4 offset)
    {
        return Operations[(int)this.Kind].TryExtractScale(ref this, out scale, out offset);
    }

    internal bool TryGetRotationOffset(out double scale, out Point4 offset)
    {
        return Operations[(int)this.Kind].TryExtractSignedScale(ref this, out scale, out offset);
    }

    /// <summary>
    /// Decomposes this matrix into a rotation angle in degrees and scale factors.
    /// </summary>
    /// <returns>
    /// 'false' if the matrix has no non-zero component; otherwise 'true'.
    /// </returns>
    internal bool TryDecompose(out double angle, out double scaleX, out double scaleY)
    {
        double m11 = this.GetScaleX();
        double m12 = this.GetM12();
        double m21 = this.GetM21();
        double m22 = this.GetScaleY();
        // The angle is taken from the first row when it is non-zero, otherwise from the second.
        // The determinant divided by the row length gives the other scale, so a reflection shows
        // up as a negative scale.
        double determinant = m11 * m22 - m12 * m21;

        if (m11 != 0 || m12 != 0)
        {
            double length = Math.Sqrt(m11 * m11 + m12 * m12);
            // The constant converts radians to degrees. Example: the row (0, -1) gives length 1
            // and acos(0) = 90 degrees, positive because m12 is negative.
            angle = 57.29577951308232 * Math.Acos(m11 / length) * (m12 < 0 ? 1 : -1);
            scaleX = length;
            scaleY = determinant / length;
        }
        else if (m21 != 0 || m22 != 0)
        {
            double length = Math.Sqrt(m21 * m21 + m22 * m22);
            angle = 90d - 57.29577951308232 * Math.Acos(-m21 / length) * (m22 < 0 ? 1 : -1);
            scaleX = determinant / length;
            scaleY = length;
        }
        else
        {
            angle = 0;
            scaleX = 0;
            scaleY = 0;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets a value that indicates what flip and rotate need to be performed
    /// in order to retrieve this matrix with only those two transformations.
    /// </summary>
    internal bool TryGetOrientation(out RotateFlipType flipRotate, out double zoomX, out double zoomY)
    {
        // The unit square's centre is mapped so each branch can check the offset against a pure
        // flip or rotation about that centre; the method returns true only when it matches within
        // 0.0001.
        var center = this.TransformPoint2(new Point4(0.5d, 0.5d));
        bool isEqualCenter = false;

        // Flip(None, None), Rotate(0)
        if (this.Kind == MatrixKind.Identity)
        {
            flipRotate = RotateFlipType.RotateNoneFlipNone;
            zoomX = zoomY = 1d;

            // Identity counts as a match only when the centre stays at (0.5, 0.5).
            isEqualCenter = Math.Abs(center.GetX() - zoomX / 2d) < 0.0001 && Math.Abs(center.GetY() - zoomY / 2d) < 0.0001;
        }
        // Flip(None, None), Rotate(0)
        else if ((this.M11 > 0.0001) && Math.Abs(this.M12) < 0.0001 && Math.Abs(this.M21) < 0.0001 && this.M22 > 0.0001)
        {
            flipRotate = RotateFlipType.RotateNoneFlipNone;
            zoomX = this.M11;
            zoomY = this.M22;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() - zoomX / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() - zoomY / 2d)) < 0.0001;
        }
        // Flip(X, None), Rotate(0)
        else if ((this.M11 < -0.0001) && Math.Abs(this.M12) < 0.0001 && Math.Abs(this.M21) < 0.0001 && this.M22 > 0.0001)
        {
            flipRotate = RotateFlipType.RotateNoneFlipX;
            zoomX = -this.M11;
            zoomY = this.M22;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() + zoomX / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() - zoomY / 2d)) < 0.0001;
        }
        // Flip(X, Y), Rotate(0)
        else if ((this.M11 < -0.0001) && Math.Abs(this.M12) < 0.0001 && Math.Abs(this.M21) < 0.0001 && this.M22 < -0.0001)
        {
            flipRotate = RotateFlipType.RotateNoneFlipXY;
            zoomX = -this.M11;
            zoomY = -this.M22;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() + zoomX / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() + zoomY / 2d)) < 0.0001;
        }
        // Flip(None, Y), Rotate(0)
        else if ((this.M11 > 0.0001) && Math.Abs(this.M12) < 0.0001 && Math.Abs(this.M21) < 0.0001 && this.M22 < -0.0001)
        {
            flipRotate = RotateFlipType.RotateNoneFlipY;
            zoomX = this.M11;
            zoomY = -this.M22;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() - zoomX / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() + zoomY / 2d)) < 0.0001;
        }
        // Flip(X, None), Rotate(90)
        else if (Math.Abs(this.M11) < 0.0001 && this.M12 < -0.0001 && this.M21 < -0.0001 && Math.Abs(this.M22) < 0.0001)
        {
            flipRotate = RotateFlipType.Rotate90FlipX;
            zoomX = -this.M12;
            zoomY = -this.M21;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() + zoomY / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() + zoomX / 2d)) < 0.0001;
        }
        // Flip(None, None), Rotate(90)
        else if (Math.Abs(this.M11) < 0.0001 && this.M12 < -0.0001 && this.M21 > 0.0001 && Math.Abs(this.M22) < 0.0001)
        {
            flipRotate = RotateFlipType.Rotate90FlipNone;
            zoomX = -this.M12;
            zoomY = this.M21;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() - zoomY / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() + zoomX / 2d)) < 0.0001;
        }
        // Flip(None, Y), Rotate(90)
        else if (Math.Abs(this.M11) < 0.0001 && this.M12 > 0.0001 && this.M21 > 0.0001 && Math.Abs(this.M22) < 0.0001)
        {
            flipRotate = RotateFlipType.Rotate90FlipY;
            zoomX = this.M12;
            zoomY = this.M21;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() - zoomY / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() - zoomX / 2d)) < 0.0001;
        }
        // Flip(X, Y), Rotate(90)
        else if (Math.Abs(this.M11) < 0.0001 && this.M12 > 0.0001 && this.M21 < -0.0001 && Math.Abs(this.M22) < 0.0001)
        {
            flipRotate = RotateFlipType.Rotate90FlipXY;
            zoomX = this.M12;
            zoomY = -this.M21;

            isEqualCenter = Math.Abs(this.OffsetX - (center.GetX() + zoomY / 2d)) < 0.0001 && Math.Abs(this.OffsetY - (center.GetY() - zoomX / 2d)) < 0.0001;
        }
        // not supported orientation
        else
        {
            flipRotate = RotateFlipType.RotateNoneFlipNone;
            // A NaN zoom marks an orientation that is neither axis-aligned nor a quarter turn.
            zoomX = zoomY = double.NaN;

            isEqualCenter = false;
        }

        return isEqualCenter;
    }

    /// <summary>
    /// Gets the six matrix values as an array.
    /// </summary>
    internal PdfArray ToMatrixValues()
    {
        return PdfObjectHelper.CreateArray(new NumberSeries(6)
        {
            this.M11, this.M12,
            this.M21, this.M22,
            this.OffsetX, this.OffsetY
        });
    }

    /// <summary>
    /// Normalizes the specified angle to the range [0, 360).
    /// </summary>
    internal static int NormalizeAngle(int angle)
    {
        // The C# remainder keeps the sign of the dividend, so negative angles need the correction.
        // Example: -90 gives -90, then 270.
        angle %= 360;

        if (angle < 0)
            angle += 360;

        return angle;
    }

    /// <summary>
    /// Creates the matrix that rotates an image of the specified size by the specified angle.
    /// </summary>
    internal static AffineTransform2 CreateRotationForward(int angle, BoundingBox3 imageSize)
    {
        switch (angle)
        {
            case 90:
                // Only exact multiples of 90 are handled; any other angle returns identity.
                // Callers should normalise first.
                return new AffineTransform2(0, -1, 1, 0, 0, imageSize.Width());
            case 180:
                return new AffineTransform2(-1, 0, 0, -1, imageSize.Width(), imageSize.Height());
            case 270:
                return new AffineTransform2(0, 1, -1, 0, imageSize.Height(), 0);
            default:
                return AffineTransform2.GetEmpty();
        }
    }

    /// <summary>
    /// Creates the matrix that reverts the rotation of an image of the specified size by the specified angle.
    /// </summary>
    internal static AffineTransform2 CreateRotationInverse(int angle, BoundingBox3 imageSize)
    {
        switch (angle)
        {
            case 90:
                // Each inverse mirrors the forward case of the same angle, so the two compose to
                // identity for the same image size.
                return new AffineTransform2(0, 1, -1, 0, imageSize.Width(), 0);
            case 180:
                return new AffineTransform2(-1, 0, 0, -1, imageSize.Width(), imageSize.Height());
            case 270:
                return new AffineTransform2(0, -1, 1, 0, 0, imageSize.Height());
            default:
                return AffineTransform2.GetEmpty();
        }
    }

    internal bool TryGetRect(out BoundsRect rect)
    {
        return Operations[(int)this.Kind].TryGetRect(in this, out rect);
    }

    #endregion

    #region Overridden Methods

    /// <summary>
    /// Returns the description for this instance.
    /// </summary>
    public override string ToString()
    {
        // Identity-flagged matrices print 1 on the diagonal instead of the stored zeros.
        return StringTable.GetString(-1060705824)
            + RangeFormatter.Format(
                new double[]
                {
                    this.Kind == MatrixKind.Identity ? 1 : this.M11,
                    this.M12,
                    this.M21,
                    this.Kind == MatrixKind.Identity ? 1 : this.M22,
                    this.OffsetX,
                    this.OffsetY
                },
                StringTable.GetString(-1060707010),
                null)
            + StringTable.GetString(-1060704735);
    }

    internal bool MatchesWithComparer(ref AffineTransform2 other)
    {
        return Operations[(int)this.Kind].IsComparable(ref this, ref other, AffineTransform2.DoubleCoordinateComparer);
    }

    internal bool ValueEquals(ref AffineTransform2 other)
    {
        return this.ValueEquals(ref other, AffineTransform2.DoubleCoordinateComparer);
    }

    internal bool ValueEquals(ref AffineTransform2 other, IEqualityComparer<double> comparer)
    {
        return Operations[(int)this.Kind].ValueEquals(ref this, ref other, comparer);
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    public bool Equals(AffineTransform2 other)
    {
        return this.ValueEquals(ref other);
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified System object.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj is AffineTransform2 other)
            return this.ValueEquals(ref other);

        return false;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Identity matrices share one hash code built from the 1,0,0,1,0,0 values, which keeps
        // hashing consistent with equality.
        if (this.Kind == MatrixKind.Identity)
            return AffineTransform2.IdentityHashCode;

        return HashCode.Combine(
            AffineTransform2.DoubleCoordinateComparer.GetHashCode(this.M11),
            AffineTransform2.DoubleCoordinateComparer.GetHashCode(this.M12),
            AffineTransform2.DoubleCoordinateComparer.GetHashCode(this.M21),
            AffineTransform2.DoubleCoordinateComparer.GetHashCode(this.M22),
            AffineTransform2.DoubleCoordinateComparer.GetHashCode(this.OffsetX),
            AffineTransform2.DoubleCoordinateComparer.GetHashCode(this.OffsetY));
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Multiplies two matrices together and returns the resulting matrix.
    /// </summary>
    /// <param name="x">
    /// The first source matrix.
    /// </param>
    /// <param name="y">
    /// The second source matrix.
    /// </param>
    /// <returns>
    /// The product of the two matrices.
    /// </returns>
    public static AffineTransform2 Multiply(AffineTransform2 x, AffineTransform2 y)
    {
        // Appends x to a copy of y; both parameters are copies, so the callers' values are
        // untouched.
        y.AppendMatrix(in x);
        return y;
    }

    /// <summary>
    /// Multiplies two matrices together and returns the resulting matrix.
    /// </summary>
    /// <param name="x">
    /// The first source matrix.
    /// </param>
    /// <param name="y">
    /// The second source matrix.
    /// </param>
    /// <returns>
    /// The product of the two matrices.
    /// </returns>
    public static AffineTransform2 operator *(AffineTransform2 x, AffineTransform2 y)
    {
        y.AppendMatrix(in x);
        return y;
    }

    /// <summary>
    /// Determines whether the two specified matrices are equal.
    /// </summary>
    /// <param name="x">
    /// The first matrix to consider.
    /// </param>
    /// <param name="y">
    /// The second matrix to consider.
    /// </param>
    /// <returns>
    /// true if the specified matrices are equal; otherwise, false.
    /// </returns>
    public static bool operator ==(AffineTransform2 x, AffineTransform2 y)
    {
        return x.ValueEquals(ref y);
    }

    /// <summary>
    /// Determines whether the two specified matrices are not equal.
    /// </summary>
    /// <param name="x">
    /// The first matrix to consider.
    /// </param>
    /// <param name="y">
    /// The second matrix to consider.
    /// </param>
    /// <returns>
    /// true if the specified matrices are not equal; otherwise, false.
    /// </returns>
    public static bool operator !=(AffineTransform2 x, AffineTransform2 y)
    {
        return !x.ValueEquals(ref y);
    }

    #endregion
}
