/// <summary>
/// Extension methods compose, decompose, format and convert System.Numerics 2D affine matrices and
/// vectors to and from GDI+, SkiaSharp and WPF types, and map rectangle bounds through a matrix.
/// Bounds mapping takes a cheap scale-then-translate path when M12 and M21 are zero and a
/// four-corner path otherwise. Append-style methods multiply the existing matrix on the right and
/// Prepend-style methods on the left, so with System.Numerics row vectors an appended transform
/// runs after the existing one and a prepended one runs before it. The same file also holds a
/// resampling settings holder whose setters clamp, a WMF delete-object record, an integer lifting
/// filter with fixed kernels and padding constants, an intersector that never reports a hit, and a
/// glyph-record entry that tests its handlers and builds them by numeric kind.
/// </summary>
internal static class MatrixExtensions
{
    /// <summary>
    /// Widens a running box by one point. The else-if is enough because min never exceeds max, so a
    /// coordinate below min cannot also be above max.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void IncludePoint(System.Numerics.Vector2 vector, ref float minX, ref float minY, ref float maxX, ref float maxY)
    {
        if (vector.X < minX)
            minX = vector.X;
        else if (vector.X > maxX)
            maxX = vector.X;
        if (vector.Y < minY)
            minY = vector.Y;
        else if (vector.Y > maxY)
            maxY = vector.Y;
    }
    /// <summary>
    /// Scales position and size by M11 and M22. A negative factor mirrors the box, so the negative
    /// extent is folded back: x=10, width=20 with M11=-2 gives x=-20, width=-40, then x=-60,
    /// width=40, covering the image of 10..30.
    /// </summary>
    private static void ScaleBounds(this in System.Numerics.Matrix3x2 matrix, ref PreciseRect rect)
    {
        rect.SetX(rect.GetX() * matrix.M11);
        rect.SetY(rect.GetY() * matrix.M22);
        double width = rect.GetWidth(), height = rect.GetHeight();
        width *= matrix.M11;
        height *= matrix.M22;
        // Without this step the rect would keep a negative width, and its right edge would lie
        // left of X.
        if (width < 0)
        {
            rect.SetX(rect.GetX() + width);
            width = -width;
        }
        if (height < 0)
        {
            rect.SetY(rect.GetY() + height);
            height = -height;
        }
        rect.SetWidth(width);
        rect.SetHeight(height);
    }
    /// <summary>
    /// Adds only M31 and M32, so it gives the right box only when any scaling has already been
    /// applied, which is the order ApplyToDoubleBounds and ApplyToFloatBounds use.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void TranslateBounds(this in System.Numerics.Matrix3x2 matrix, ref PreciseRect rect)
    {
        rect.SetX(rect.GetX() + matrix.M31);
        rect.SetY(rect.GetY() + matrix.M32);
    }
    /// <summary>
    /// Handles matrices with rotation or skew by mapping all four corners and keeping their
    /// axis-aligned bounding box. The double rect is narrowed to float before transforming, so
    /// large or finely placed coordinates lose precision.
    /// </summary>
    private static void TransformBounds(this in System.Numerics.Matrix3x2 matrix, ref PreciseRect rect)
    {
        var minX = (float)rect.GetLeft(); var minY = (float)rect.GetTop();
        float maxX = (float)rect.GetRight(), maxY = (float)rect.GetBottom();
        var leftTop = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(minX, minY), matrix);
        var rightTop = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(maxX, minY), matrix);
        var leftBottom = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(minX, maxY), matrix);
        var rightBottom = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(maxX, maxY), matrix);
        // The min and max are seeded from the mapped top-left corner, not from the original rect,
        // because the old bounds have no meaning after rotation.
        minX = maxX = leftTop.X;
        minY = maxY = leftTop.Y;
        IncludePoint(rightTop, ref minX, ref minY, ref maxX, ref maxY);
        IncludePoint(leftBottom, ref minX, ref minY, ref maxX, ref maxY);
        IncludePoint(rightBottom, ref minX, ref minY, ref maxX, ref maxY);
        rect.SetX(minX);
        rect.SetY(minY);
        rect.SetWidth(maxX - minX);
        rect.SetHeight(maxY - minY);
    }
    /// <summary>
    /// Float twin of the PreciseRect scaling, with the same mirroring fold for negative M11 or M22.
    /// </summary>
    private static void ScaleBounds(this in System.Numerics.Matrix3x2 matrix, ref BoundsF rect)
    {
        rect.SetX(rect.GetX() * matrix.M11);
        rect.SetY(rect.GetY() * matrix.M22);
        float width = rect.GetWidth(), height = rect.GetHeight();
        width *= matrix.M11;
        height *= matrix.M22;
        if (width < 0)
        {
            rect.SetX(rect.GetX() + width);
            width = -width;
        }
        if (height < 0)
        {
            rect.SetY(rect.GetY() + height);
            height = -height;
        }
        rect.SetWidth(width);
        rect.SetHeight(height);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void TranslateBounds(this in System.Numerics.Matrix3x2 matrix, ref BoundsF rect)
    {
        rect.SetX(rect.GetX() + matrix.M31);
        rect.SetY(rect.GetY() + matrix.M32);
    }
    /// <summary>
    /// Float twin of the four-corner bounds mapping; no narrowing is needed here.
    /// </summary>
    private static void TransformBounds(this in System.Numerics.Matrix3x2 matrix, ref BoundsF rect)
    {
        float minX = rect.GetLeft(), minY = rect.GetTop();
        float maxX = rect.GetRight(), maxY = rect.GetBottom();
        var leftTop = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(minX, minY), matrix);
        var rightTop = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(maxX, minY), matrix);
        var leftBottom = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(minX, maxY), matrix);
        var rightBottom = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(maxX, maxY), matrix);
        minX = maxX = leftTop.X;
        minY = maxY = leftTop.Y;
        IncludePoint(rightTop, ref minX, ref minY, ref maxX, ref maxY);
        IncludePoint(leftBottom, ref minX, ref minY, ref maxX, ref maxY);
        IncludePoint(rightBottom, ref minX, ref minY, ref maxX, ref maxY);
        rect.SetX(minX);
        rect.SetY(minY);
        rect.SetWidth(maxX - minX);
        rect.SetHeight(maxY - minY);
    }
    /// <summary>
    /// Computes matrix1 * matrix2. With System.Numerics row vectors, points go through matrix1
    /// first and then matrix2.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void MultiplyBy(this ref System.Numerics.Matrix3x2 matrix1, in System.Numerics.Matrix3x2 matrix2) => matrix1 = matrix1 * matrix2;
    /// <summary>
    /// Splits the matrix into translation, signed per-axis scale, rotation in degrees, and a
    /// residual 2x2 part with zero translation. For a 90° rotation (M11=0, M12=1, M21=-1, M22=0) it
    /// gives scale (1,1), rotation 90 and an identity rigid. It always returns true.
    /// </summary>
    public static bool Decompose(this in System.Numerics.Matrix3x2 matrix, out System.Numerics.Vector2 offset, out System.Numerics.Vector2 scale, out float rotation, out System.Numerics.Matrix3x2 rigid)
    {
        float m11 = matrix.M11, m12 = matrix.M12;
        float m21 = matrix.M21, m22 = matrix.M22;
        // Translation is taken as-is; the later steps touch only the 2x2 linear part.
        offset = matrix.Translation;
        // Each scale component is the length of one matrix row, so it is never negative until the
        // sign step below.
        scale = new System.Numerics.Vector2(System.MathF.Sqrt((m11 * m11) + (m12 * m12)), System.MathF.Sqrt((m21 * m21) + (m22 * m22)));
        // A negative determinant means the transform mirrors. The sign goes on X when M11 < M22,
        // otherwise on Y; for M11=-1, M22=1 the X scale becomes -1.
        if ((m11 * m22) - (m12 * m21) < 0)
        {
            if (m11 < m22) scale = new System.Numerics.Vector2(-scale.X, scale.Y); else scale = new System.Numerics.Vector2(scale.X, -scale.Y);
        }
        // A zero-length row is left unnormalized, so a zero scale produces no division by zero.
        if (scale.X != 0)
        {
            m11 *= 1 / scale.X;
            m12 *= 1 / scale.X;
        }
        if (scale.Y != 0)
        {
            m21 *= 1 / scale.Y;
            m22 *= 1 / scale.Y;
        }
        // Rotation comes from the normalized first row in radians, in the range -π to π.
        rotation = System.MathF.Atan2(m12, m11);
        // Multiplies the normalized 2x2 by the matrix built from c and s; the rm copies keep the
        // old values, because m11 to m22 are overwritten in turn.
        if (rotation != 0)
        {
            float c = m11, s = m12, rm11 = m11, rm12 = m12, rm21 = m21, rm22 = m22;
            m11 = c * rm11 - s * rm21;
            m12 = c * rm12 - s * rm22;
            m21 = s * rm11 + c * rm21;
            m22 = s * rm12 + c * rm22;
        }
        rigid = new System.Numerics.Matrix3x2(m11, m12, m21, m22, 0, 0);
        // Rotation is converted from radians to degrees only after it has been used as cos/sin
        // above.
        rotation *= 180 / System.MathF.PI;
        return true;
    }
    /// <summary>
    /// Overwrites the matrix through Matrix3x2.Invert's out parameter. The bool that Invert returns
    /// is dropped, so callers here cannot tell whether the matrix was invertible.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Invert(this ref System.Numerics.Matrix3x2 matrix) => System.Numerics.Matrix3x2.Invert(matrix, out matrix);
    /// <summary>
    /// Returns true only when at least one diagonal entry differs from 1, there is no skew, and the
    /// translation is non-zero. The identity, a pure scale with zero offset and a pure translation
    /// all return false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsScaleTranslateOnly(this in System.Numerics.Matrix3x2 matrix) => (matrix.M11 != 1 || matrix.M22 != 1) && matrix.M12 == 0 && matrix.M21 == 0 && (matrix.M31 != 0 || matrix.M32 != 0);
    /// <summary>
    /// Computes matrix2 * matrix1, so matrix2 is applied to points before the existing transform.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependTransform(this ref System.Numerics.Matrix3x2 matrix1, in System.Numerics.Matrix3x2 matrix2) => matrix1 = matrix2 * matrix1;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Rotate(this ref System.Numerics.Matrix3x2 matrix, double scale) => Rotate(ref matrix, (float)scale);
    /// <summary>
    /// Appends the matrix GeometryHelpers.CreateRotation builds from the value and a 0,0 center, so
    /// the rotation runs after the existing transform.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Rotate(this ref System.Numerics.Matrix3x2 matrix, float scale) => MultiplyBy(ref matrix, GeometryHelpers.CreateRotation(scale, 0, 0));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void RotateAround(this ref System.Numerics.Matrix3x2 matrix, double angle, double centerX, double centerY) => RotateAround(ref matrix, (float)angle, (float)centerX, (float)centerY);
    /// <summary>
    /// Prepends a rotation about the given center, so it acts on points before the existing
    /// transform. The double overload narrows all three values to float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void RotateAround(this ref System.Numerics.Matrix3x2 matrix, float angle, float centerX, float centerY) => PrependTransform(ref matrix, GeometryHelpers.CreateRotation(angle, centerX, centerY));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependRotate(this ref System.Numerics.Matrix3x2 matrix, double angle) => PrependRotate(ref matrix, (float)angle);
    /// <summary>
    /// Prepend form of Rotate, with its center at 0,0.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependRotate(this ref System.Numerics.Matrix3x2 matrix, float angle) => PrependTransform(ref matrix, GeometryHelpers.CreateRotation(angle, 0, 0));
    /// <summary>
    /// Appends the matrix GeometryHelpers.CreateScale builds from the two values; the double and
    /// float overloads differ only in parameter type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Scale(this ref System.Numerics.Matrix3x2 matrix, double angle, double centerY) => MultiplyBy(ref matrix, GeometryHelpers.CreateScale(angle, centerY));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Scale(this ref System.Numerics.Matrix3x2 matrix, float angle, float centerY) => MultiplyBy(ref matrix, GeometryHelpers.CreateScale(angle, centerY));
    /// <summary>
    /// Prepends the matrix GeometryHelpers.CreateScale builds, so it runs before the existing
    /// transform.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependScale(this ref System.Numerics.Matrix3x2 matrix, double shearX, double shearY) => PrependTransform(ref matrix, GeometryHelpers.CreateScale(shearX, shearY));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependScale(this ref System.Numerics.Matrix3x2 matrix, float shearX, float shearY) => PrependTransform(ref matrix, GeometryHelpers.CreateScale(shearX, shearY));
    /// <summary>
    /// The identity matrix returns a single fixed resource string. Any other matrix lists its six
    /// components, each formatted with format and provider.
    /// </summary>
    public static string FormatMatrix(this in System.Numerics.Matrix3x2 matrix, string format, System.IFormatProvider provider)
    {
        if (matrix.IsIdentity) return ResourceStrings.ResolveString(1898210565);
        // The separator is the provider's list separator plus a fixed resource string, so cultures
        // whose decimal mark is a comma still get unambiguous output.
        string separator = TextUtilities.GetListSeparator(provider).ToString() + ResourceStrings.ResolveString(1898437289);
        // Components appear in row order M11, M12, M21, M22, M31, M32, between two fixed resource
        // strings.
        return ResourceStrings.ResolveString(1898434001) + matrix.M11.ToString(format, provider) + separator +
            matrix.M12.ToString(format, provider) + separator +
            matrix.M21.ToString(format, provider) + separator +
            matrix.M22.ToString(format, provider) + separator +
            matrix.M31.ToString(format, provider) + separator +
            matrix.M32.ToString(format, provider) + ResourceStrings.ResolveString(1898434009);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 TransformPoint(this in System.Numerics.Matrix3x2 matrix, in System.Numerics.Vector2 point) => System.Numerics.Vector2.Transform(point, matrix);
    /// <summary>
    /// Transforms the array in place. A null array is ignored, and an empty array leaves nothing to
    /// do.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void TransformPoints(this in System.Numerics.Matrix3x2 matrix, System.Numerics.Vector2[] points)
    {
        if (points != null) for (int i = 0; i < points.Length; i++) points[i] = TransformPoint(matrix, points[i]);
    }
    /// <summary>
    /// An identity matrix returns without touching the rect. Any M12 or M21 term forces the
    /// four-corner path; otherwise scale and translation are applied separately, each only when it
    /// is not neutral.
    /// </summary>
    public static void ApplyToDoubleBounds(this in System.Numerics.Matrix3x2 matrix, ref PreciseRect rect)
    {
        if (matrix.IsIdentity) return;
        if (matrix.M12 != 0 || matrix.M21 != 0) matrix.TransformBounds(ref rect);
        else
        {
            // Scale must come before translation, matching Vector2.Transform's x*M11+M31.
            // Reversing the order would scale the offset too.
            if (matrix.M11 != 1 || matrix.M22 != 1) matrix.ScaleBounds(ref rect);
            if (matrix.M31 != 0 || matrix.M32 != 0) matrix.TranslateBounds(ref rect);
        }
    }
    /// <summary>
    /// Same decision tree as ApplyToDoubleBounds, for float bounds.
    /// </summary>
    public static void ApplyToFloatBounds(this in System.Numerics.Matrix3x2 matrix, ref BoundsF rect)
    {
        if (matrix.IsIdentity) return;
        if (matrix.M12 != 0 || matrix.M21 != 0) matrix.TransformBounds(ref rect);
        else
        {
            if (matrix.M11 != 1 || matrix.M22 != 1) matrix.ScaleBounds(ref rect);
            if (matrix.M31 != 0 || matrix.M32 != 0) matrix.TranslateBounds(ref rect);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Translate(this ref System.Numerics.Matrix3x2 matrix, double offsetX, double offsetY) => Translate(ref matrix, (float)offsetX, (float)offsetY);
    /// <summary>
    /// Adding to M31 and M32 directly has the same effect as appending a translation, since a
    /// trailing translation leaves the linear part unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Translate(this ref System.Numerics.Matrix3x2 matrix, float offsetX, float offsetY)
    {
        matrix.M31 += offsetX;
        matrix.M32 += offsetY;
    }
    /// <summary>
    /// Unlike Translate, a prepended offset passes through the existing linear part, so with a 2x
    /// scale an offset of 1 moves points by 2.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependTranslate(this ref System.Numerics.Matrix3x2 matrix, double offsetX, double offsetY) => PrependTransform(ref matrix, GeometryHelpers.CreateTranslation(offsetX, offsetY));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependTranslate(this ref System.Numerics.Matrix3x2 matrix, float offsetX, float offsetY) => PrependTransform(ref matrix, GeometryHelpers.CreateTranslation(offsetX, offsetY));
    /// <summary>
    /// GDI+ Matrix takes its six elements in the same row order as Matrix3x2, so no reordering is
    /// needed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Drawing.Drawing2D.Matrix ToGdiMatrix(this in System.Numerics.Matrix3x2 matrix) => new System.Drawing.Drawing2D.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 FromGdiMatrix(this System.Drawing.Drawing2D.Matrix matrix) => new System.Numerics.Matrix3x2(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
    /// <summary>
    /// SkiaSharp keeps a column-vector layout, so SkewY maps to M12 and SkewX maps to M21.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 FromSkMatrix(this in SkiaSharp.SKMatrix matrix) => new System.Numerics.Matrix3x2(matrix.ScaleX, matrix.SkewY, matrix.SkewX, matrix.ScaleY, matrix.TransX, matrix.TransY);
    /// <summary>
    /// Writes the transposed layout SKMatrix expects, with the perspective row fixed at 0, 0, 1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static SkiaSharp.SKMatrix ToSkMatrix(this in System.Numerics.Matrix3x2 matrix) => new SkiaSharp.SKMatrix(matrix.M11, matrix.M21, matrix.M31, matrix.M12, matrix.M22, matrix.M32, 0, 0, 1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 FromWpfMatrix(this in System.Windows.Media.Matrix matrix) => GeometryHelpers.CreateMatrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
    /// <summary>
    /// A null transform maps to the identity, so callers can pass an unset WPF transform.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 FromWpfTransform(this System.Windows.Media.Transform transform) => transform == null ? System.Numerics.Matrix3x2.Identity : transform.Value.FromWpfMatrix();
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Windows.Media.Matrix ToWpfMatrix(this in System.Numerics.Matrix3x2 matrix) => new System.Windows.Media.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
    /// <summary>
    /// Compares squared distances to avoid a square root. The test is strict, so an epsilon of 0
    /// always gives false, and the sign of epsilon has no effect.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsWithinDistance(this in System.Numerics.Vector2 p1, in System.Numerics.Vector2 p2, float epsilon)
    {
        float distanceSquared = (p1 - p2).LengthSquared();
        return distanceSquared < epsilon * epsilon;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 NormalizeOr(this in System.Numerics.Vector2 vector, in System.Numerics.Vector2 unitVector)
    {
        float length = vector.Length();
        if (length == 0) return unitVector;
        return new System.Numerics.Vector2(vector.X / length, vector.Y / length);
    }
    /// <summary>
    /// The double offsets are narrowed to float before they are added.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Offset(this ref System.Numerics.Vector2 vector, double offsetX, double offsetY) => Offset(ref vector, (float)offsetX, (float)offsetY);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Offset(this ref System.Numerics.Vector2 vector, float offsetX, float offsetY)
    {
        vector.X += offsetX;
        vector.Y += offsetY;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Drawing.PointF ToPointF(this in System.Numerics.Vector2 vector) => new System.Drawing.PointF(vector.X, vector.Y);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 FromPointF(this in System.Drawing.PointF point) => new System.Numerics.Vector2(point.X, point.Y);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static SkiaSharp.SKPoint ToSkPoint(this in System.Numerics.Vector2 point) => new SkiaSharp.SKPoint(point.X, point.Y);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 FromSkPoint(this in SkiaSharp.SKPoint point) => new System.Numerics.Vector2(point.X, point.Y);
    /// <summary>
    /// WPF points hold doubles, so coordinates are narrowed to float; going back to a WPF point
    /// widens them without restoring the lost digits.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 FromWpfPoint(this in System.Windows.Point point) => new System.Numerics.Vector2((float)point.X, (float)point.Y);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Windows.Point ToWpfPoint(this in System.Numerics.Vector2 point) => new System.Windows.Point(point.X, point.Y);
}

/// <summary>
/// Holds the resampling parameters. The defaults, scale 1 and 256 samples, sit at the upper ends of
/// the bounds the setters pass to Clamp.
/// </summary>
internal sealed class ResampleSettings
{
    private float scale = 1;
    private int sampleCount = 256;
    private PdfStore kernel = SharedStoreHolder.GetSharedStore();

    public ResampleSettings()
    {
    }
    public PdfStore GetKernel() => kernel;
    public void SetKernel(PdfStore value) => kernel = value;
    public float GetScale() => scale;
    /// <summary>
    /// Values are passed through AbsDifferenceSums.Clamp with bounds 0 and 1 for scale and 1 and
    /// 256 for the sample count; the getters return the stored result.
    /// </summary>
    public void SetScale(float value) => scale = AbsDifferenceSums.Clamp(value, 0, 1);
    public int GetSampleCount() => sampleCount;
    public void SetSampleCount(int value) => sampleCount = AbsDifferenceSums.Clamp(value, 1, 256);
}

/// <summary>
/// WMF record that carries one object-table index. Playing it removes that object from the drawing
/// context.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_DELETEOBJECT, Size = 4)]
internal sealed class DeleteObjectRecord : WmfRecord2
{
    private ushort objectIndex;
    public DeleteObjectRecord()
    {
    }
    public ushort GetObjectIndex() => objectIndex;
    public void SetObjectIndex(ushort value) => objectIndex = value;
    /// <summary>
    /// Reads only the 16-bit index; the base reader is not called.
    /// </summary>
    public override void Read(System.IO.BinaryReader r)
    {
        SetObjectIndex(r.ReadUInt16());
    }
    /// <summary>
    /// The base part is written before the index, so the record's fields come out in the order Read
    /// consumes the index.
    /// </summary>
    public override void Write(System.IO.BinaryWriter w)
    {
        base.Write(w);
        w.Write(GetObjectIndex());
    }
    protected override void AppendDescription(System.Text.StringBuilder b)
    {
        base.AppendDescription(b);
        b.AppendLine(ResourceStrings.ResolveString(1898316116) + GetObjectIndex().ToString());
    }
    /// <summary>
    /// Drops the resource stored at this index from the context's object table.
    /// </summary>
    public override void Play(DrawingContext2 c)
    {
        c.RemoveResource(GetObjectIndex());
    }
}

/// <summary>
/// Integer lifting filter whose arithmetic matches the reversible 5/3 lifting steps: odd samples
/// are predicted from their even neighbours, then even samples are updated from the resulting
/// details. The getters return fixed padding, support and count constants.
/// </summary>
internal sealed class LiftingWaveletFilter : IntegerTransformBase
{
    public LiftingWaveletFilter()
    {
    }
    /// <summary>
    /// Fixed float kernels, three and five taps long, returned by HorizontalKernel and
    /// VerticalKernel.
    /// </summary>
    private static readonly float[] horizontalKernel = { 0.5f, 1, 0.5f };
    private static readonly float[] verticalKernel = { -0.125f, -0.25f, 0.75f, -0.25f, -0.125f };
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetLowPassSupport() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTopPadding() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetChannelCount() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetLeftPadding() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetStrideOffset() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSampleCount() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSynthesisLowSupport() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSynthesisHighSupport() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetBottomPadding() => Defaults.FilterType;
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSeparable() => true;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetKernelLength() => 1;

    /// <summary>
    /// Reads n samples from X starting at offset, with stride p_s0. Detail values go to x1 from
    /// x1Offset with stride b, and smooth values go to Y from yOffset with stride q. The shifts
    /// floor negative values, because C# &gt;&gt; on int is arithmetic.
    /// </summary>
    public override void ForwardLift(int[] X, int offset, int n, int p_s0,
        int[] Y, int yOffset, int q,
        int[] x1, int x1Offset, int b)
    {
        int idx, i, j, k, end;
        int split = 2 * p_s0;

        idx = offset + p_s0;
        i = x1Offset;
        // Predict step for each odd sample that has a right neighbour: it subtracts the floored
        // mean of its two neighbours. For n=4 this loop covers only sample 1.
        for (end = n - 1, j = 1; j < end; j += 2)
        {
            x1[i] = X[idx] - ((X[idx - p_s0] + X[idx + p_s0]) >> 1);
            idx += split;
            i += b;
        }
        // With an even n, the last sample is odd and has no right neighbour, so the left neighbour
        // is mirrored and its mean is the left sample itself.
        if (n % 2 == 0)
        {
            x1[i] = X[idx] - ((2 * X[idx - p_s0]) >> 1);
        }

        idx = offset;
        i = yOffset;
        k = x1Offset;
        // The first even sample has no left detail, so the first detail is mirrored: (d+d+2)>>2
        // reduces to (d+1)>>1. A single sample is copied unchanged.
        if (n > 1)
            Y[i] = X[idx] + ((x1[k] + 1) >> 1);
        else
            Y[i] = X[idx];

        idx += split;
        i += q;
        k += b;
        // Update step for each inner even sample, adding the rounded quarter-sum of the details on
        // both sides.
        for (end = n - 1, j = 2; j < end; j += 2)
        {
            Y[i] = X[idx] + ((x1[k - b] + x1[k] + 2) >> 2);
            idx += split;
            i += q;
            k += b;
        }

        // With an odd n above 2, the last even sample lacks a right detail, so the left one is
        // doubled. For n=5 the loop handles sample 2 and this line handles sample 4.
        if (n % 2 == 1 && n > 2)
        {
            Y[i] = X[idx] + ((2 * x1[k - b] + 2) >> 2);
        }
    }

    /// <summary>
    /// Same stride layout as ForwardLift, but the grid is shifted by one: x1 gets the difference
    /// values at even positions and Y gets the sums at odd positions, with the boundaries mirrored
    /// in the same way.
    /// </summary>
    public override void InverseLift(int[] X, int offset, int n, int p_s0,
        int[] Y, int yOffset, int q,
        int[] x1, int x1Offset, int b)
    {
        int idx, i, j, k, end;
        int split = 2 * p_s0;

        idx = offset;
        i = x1Offset;
        // Mirroring the missing left neighbour turns the mean into X[1], giving X[0]-X[1]. With a
        // single sample the value is doubled instead.
        if (n > 1)
            x1[i] = X[idx] - X[idx + p_s0];
        else
            x1[i] = X[idx] << 1;

        idx += split;
        i += b;
        if (n > 3)
        {
            for (j = 2, end = n - 1; j < end; j += 2)
            {
                x1[i] = X[idx] - ((X[idx - p_s0] + X[idx + p_s0]) >> 1);
                idx += split;
                i += b;
            }
        }
        // With an odd n, the last even sample has no right neighbour, so it is differenced against
        // its left neighbour only.
        if (n % 2 == 1 && n > 1)
        {
            x1[i] = X[idx] - X[idx - p_s0];
        }

        idx = offset + p_s0;
        i = yOffset;
        k = x1Offset;
        // Each odd sample adds the rounded quarter-sum of the differences on its two sides.
        for (end = n - 1, j = 1; j < end; j += 2)
        {
            Y[i] = X[idx] + ((x1[k] + x1[k + b] + 2) >> 2);
            idx += split;
            i += q;
            k += b;
        }

        // With an even n, the last odd sample has no right difference, so the left one is counted
        // twice.
        if (n > 1 && n % 2 == 0)
        {
            Y[i] = X[idx] + ((2 * x1[k] + 2) >> 2);
        }
    }
    public override float[] HorizontalKernel() => horizontalKernel;
    public override float[] VerticalKernel() => verticalKernel;
    /// <summary>
    /// Even types need at least 2 columns and 1 row; odd types need at least 2 in both directions.
    /// </summary>
    public override bool IsRegionValid(int width, int height, int type) =>
        (type % 2 == 0) ? (width >= 2 && height >= 1) : (width >= 2 && height >= 2);
    /// <summary>
    /// The filter has no instance state, so any two instances compare equal by type alone.
    /// </summary>
    public override bool Equals(object o) => o == this || o is LiftingWaveletFilter;
    public override string ToString() => ResourceStrings.ResolveString(1898336529);
    public override int GetHashCode() => base.GetHashCode();
}

/// <summary>
/// Intersector that reports no intersection for any query point.
/// </summary>
internal sealed class NullRangeProvider : CurveIntersector
{
    public NullRangeProvider() : base()
    {
    }
    /// <summary>
    /// Always returns false and leaves the span unwritten.
    /// </summary>
    public override bool TryIntersect(double x, double y, System.Span<double> intersections) => false;
}

/// <summary>
/// Immutable bundle of a 16-bit code, a parse context, a version and the handler array built for
/// them; instances come only from the private constructor.
/// </summary>
internal sealed class RecordHandlerEntry
{
    readonly ushort code;
    readonly ParseContext2 context;
    readonly ushort version;
    readonly ProcessorBase[] handlers;

    private RecordHandlerEntry(ushort code, ParseContext2 context, ushort version, ProcessorBase[] handlers)
    {
        this.code = code;
        this.context = context;
        this.version = version;
        this.handlers = handlers;
    }
    public ushort GetCode() => code;
    public ParseContext2 GetContext() => context;
    public ushort GetVersion() => version;
    public ProcessorBase[] GetHandlers() => handlers;
    /// <summary>
    /// Tries the handlers in array order and stops at the first match. An empty array returns
    /// false.
    /// </summary>
    public bool MatchesAny(ShapingContext shapingContext, ByteSource source, GlyphRun3 glyphRun, FourCharCode tag, int start, int count)
    {
        foreach (var handler in GetHandlers())
        {
            if (handler.Matches(shapingContext, source, glyphRun, tag, start, count)) return true;
        }
        return false;
    }
    /// <summary>
    /// Builds a handler from the record kind read at offset. Kinds 1 to 8 go to their own
    /// factories, and any other kind gets a RejectingFilter instead of throwing.
    /// </summary>
    private static ProcessorBase CreateHandler(ushort kind, ParseContext2 parseContext, ByteReader reader, long offset)
    {
        switch (kind)
        {
            case 1: return RecordReader.ReadRecord(reader, offset, parseContext);
            case 2: return MatchHandlerFactory.Create(reader, offset, parseContext);
            case 3: return TableLoader.LoadAt(reader, offset, parseContext);
            case 4: return CropHandlerFactory.Create(reader, offset, parseContext);
            case 5: return FillHandlerFactory.Create(reader, offset, parseContext);
            case 6: return StrokeHandlerFactory.Create(reader, offset, parseContext);
            // Kind 7 passes this method itself as a delegate, so nested records of any kind can be
            // built recursively. The delegate is created on the first such call and cached.
            case 7: return DelegatingHandlerFactory.ReadPageObject(reader, offset, parseContext, HandlerFactoryCache.Factory ??= new System.Func<ushort, ParseContext2, ByteReader, long, ProcessorBase>(CreateHandler));
            case 8: return GradientHandlerFactory.Create(reader, offset, parseContext);
            default: return new RejectingFilter();
        }
    }
    /// <summary>
    /// Holds the lazily created CreateHandler delegate, so kind-7 records do not allocate a new
    /// delegate on every call.
    /// </summary>
    private static class HandlerFactoryCache
    {
        public static System.Func<ushort, ParseContext2, ByteReader, long, ProcessorBase> Factory;
    }
}
