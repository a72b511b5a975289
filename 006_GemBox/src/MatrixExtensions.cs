/// <summary>
/// Extension helpers for System.Numerics.Matrix3x2 and Vector2 that compose matrices in place,
/// split a matrix into translation, signed scale, rotation in degrees and a leftover matrix, format
/// it, map points and rectangles through it, and convert to and from SkiaSharp types. Composition
/// follows the row-vector convention of System.Numerics: Multiply makes the argument act after the
/// existing transform, and PrependMultiply makes it act before. The Scale, Rotate, Translate and
/// Skew wrappers build their operand through PolygonGeometry2 and then pick one of these two. The
/// Bounds and FloatRect transforms share one dispatch. An identity matrix is skipped, any nonzero
/// M12 or M21 sends the four corners through the matrix and keeps their axis-aligned hull, and
/// otherwise the cheaper scale and translation paths run in that order.
/// </summary>
internal static class MatrixExtensions {
    /// <summary>
    /// Widens the running box so it includes point, handling X and Y separately. The else-if on X
    /// is enough because, while min does not exceed max, one value can never need both min and max
    /// widened. The early return after minY does the same for Y.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void ExpandBounds(System.Numerics.Vector2 point, ref float minX, ref float minY, ref float maxX, ref float maxY) {
        if (point.X < minX) {
            minX = point.X;
        } else if (point.X > maxX) {
            maxX = point.X;
        }
        if (point.Y < minY) {
            minY = point.Y;
            return;
        }
        if (point.Y > maxY) {
            maxY = point.Y;
        }
    }
    /// <summary>
    /// Runs only when M12 and M21 are zero, so X and width scale by M11 and Y and height by M22. A
    /// negative factor mirrors the box: x 10, width 5 and M11 -1 give x -10 and width -5, then x
    /// moves to -15 and width becomes 5, which is the span -15 to -10 that the original 10 to 15
    /// maps to.
    /// </summary>
    private static void ApplyScale(this in System.Numerics.Matrix3x2 matrix, ref Bounds bounds) {
        bounds.bahv(bounds.bahu() * matrix.M11);
        bounds.bahx(bounds.bahw() * matrix.M22);
        double width = bounds.bahy();
        double height = bounds.baia();
        width *= matrix.M11;
        height *= matrix.M22;
        if (width < 0d) {
            bounds.bahv(bounds.bahu() + width);
            width = -width;
        }
        if (height < 0d) {
            bounds.bahx(bounds.bahw() + height);
            height = -height;
        }
        bounds.bahz(width);
        bounds.baib(height);
    }
    /// <summary>
    /// Adds M31 and M32 to the position only, because a translation does not change the size.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void ApplyTranslation(this in System.Numerics.Matrix3x2 matrix, ref Bounds bounds) {
        bounds.bahv(bounds.bahu() + matrix.M31);
        bounds.bahx(bounds.bahw() + matrix.M32);
    }
    /// <summary>
    /// Used when M12 or M21 is nonzero, where the image of a box is a rotated or sheared shape. All
    /// four corners are mapped and the result is the smallest axis-aligned box that holds them, so
    /// it can be larger than the true shape. The corners are read as doubles and converted to float
    /// before mapping.
    /// </summary>
    private static void ApplyGeneral(this in System.Numerics.Matrix3x2 matrix, ref Bounds bounds) {
        float left = (float)bounds.baii();
        float top = (float)bounds.baij();
        float right = (float)bounds.baik();
        float bottom = (float)bounds.bail();
        System.Numerics.Vector2 topLeft = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(left, top), matrix);
        System.Numerics.Vector2 topRight = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(right, top), matrix);
        System.Numerics.Vector2 bottomLeft = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(left, bottom), matrix);
        System.Numerics.Vector2 bottomRight = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(right, bottom), matrix);
        left = right = topLeft.X;
        top = bottom = topLeft.Y;
        ExpandBounds(topRight, ref left, ref top, ref right, ref bottom);
        ExpandBounds(bottomLeft, ref left, ref top, ref right, ref bottom);
        ExpandBounds(bottomRight, ref left, ref top, ref right, ref bottom);
        bounds.bahv(left);
        bounds.bahx(top);
        bounds.bahz(right - left);
        bounds.baib(bottom - top);
    }
    /// <summary>
    /// Follows the same mirroring logic as the Bounds overload, carried out in float on a
    /// FloatRect.
    /// </summary>
    private static void ApplyScale(this in System.Numerics.Matrix3x2 matrix, ref FloatRect rect) {
        rect.SetX(rect.GetX() * matrix.M11);
        rect.SetY(rect.GetY() * matrix.M22);
        float width = rect.GetWidth();
        float height = rect.GetHeight();
        width *= matrix.M11;
        height *= matrix.M22;
        if (width < 0f) {
            rect.SetX(rect.GetX() + width);
            width = -width;
        }
        if (height < 0f) {
            rect.SetY(rect.GetY() + height);
            height = -height;
        }
        rect.SetWidth(width);
        rect.SetHeight(height);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void ApplyTranslation(this in System.Numerics.Matrix3x2 matrix, ref FloatRect rect) {
        rect.SetX(rect.GetX() + matrix.M31);
        rect.SetY(rect.GetY() + matrix.M32);
    }
    /// <summary>
    /// FloatRect version of the corner-hull path; it starts the box at the first mapped corner and
    /// widens it with the other three.
    /// </summary>
    private static void ApplyGeneral(this in System.Numerics.Matrix3x2 matrix, ref FloatRect rect) {
        float left = rect.GetLeft();
        float top = rect.GetTop();
        float right = rect.GetRight();
        float bottom = rect.GetBottom();
        System.Numerics.Vector2 topLeft = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(left, top), matrix);
        System.Numerics.Vector2 topRight = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(right, top), matrix);
        System.Numerics.Vector2 bottomLeft = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(left, bottom), matrix);
        System.Numerics.Vector2 bottomRight = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(right, bottom), matrix);
        left = right = topLeft.X;
        top = bottom = topLeft.Y;
        ExpandBounds(topRight, ref left, ref top, ref right, ref bottom);
        ExpandBounds(bottomLeft, ref left, ref top, ref right, ref bottom);
        ExpandBounds(bottomRight, ref left, ref top, ref right, ref bottom);
        rect.SetX(left);
        rect.SetY(top);
        rect.SetWidth(right - left);
        rect.SetHeight(bottom - top);
    }
    /// <summary>
    /// In the row-vector order of System.Numerics, the result maps a point through matrix first and
    /// then through other.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Multiply(this ref System.Numerics.Matrix3x2 matrix, in System.Numerics.Matrix3x2 other) {
        matrix = matrix * other;
    }
    /// <summary>
    /// Splits the 2x2 part into a signed scale, a rotation in degrees and a remainder matrix, and
    /// copies the translation out unchanged. It returns true for every input, including a singular
    /// one.
    /// </summary>
    public static bool Decompose(this in System.Numerics.Matrix3x2 matrix, out System.Numerics.Vector2 translation, out System.Numerics.Vector2 scale, out float rotation, out System.Numerics.Matrix3x2 remainder) {
        float m11 = matrix.M11;
        float m12 = matrix.M12;
        float m21 = matrix.M21;
        float m22 = matrix.M22;
        translation = matrix.Translation;
        // Each scale factor is the length of one matrix row, so it is not negative before the sign
        // step; a row of zeros gives 0.
        scale = new System.Numerics.Vector2(System.MathF.Sqrt(m11 * m11 + m12 * m12), System.MathF.Sqrt(m21 * m21 + m22 * m22));
        // A negative determinant means the transform mirrors, and the sign goes to the smaller of
        // M11 and M22. For M11 -2 and M22 3, scale.X becomes -2, the row normalizes to 1, 0, and
        // the rotation comes out as 0 instead of 180 degrees.
        if (m11 * m22 - m12 * m21 < 0f) {
            if (m11 < m22) {
                scale = new System.Numerics.Vector2(-scale.X, scale.Y);
            } else {
                scale = new System.Numerics.Vector2(scale.X, -scale.Y);
            }
        }
        // A zero scale leaves its row unchanged so that nothing is divided by zero.
        if (scale.X != 0f) {
            m11 *= 1f / scale.X;
            m12 *= 1f / scale.X;
        }
        if (scale.Y != 0f) {
            m21 *= 1f / scale.Y;
            m22 *= 1f / scale.Y;
        }
        // Angle of the normalized first row, in radians.
        rotation = System.MathF.Atan2(m12, m11);
        // Multiplies the normalized matrix on the left by the rotation whose sine is -m12 and
        // whose cosine is m11. This removes the angle just measured, so the remainder keeps only
        // what rotation and scale do not explain, such as shear. The original entries are copied
        // first because each new entry reads the old values.
        if (rotation != 0f) {
            float sine = -m12;
            float cosine = m11;
            float r11 = m11;
            float r12 = m12;
            float r21 = m21;
            float r22 = m22;
            m11 = cosine * r11 + sine * r21;
            m12 = cosine * r12 + sine * r22;
            m21 = -sine * r11 + cosine * r21;
            m22 = -sine * r12 + cosine * r22;
        }
        remainder = new System.Numerics.Matrix3x2(m11, m12, m21, m22, 0f, 0f);
        // 57.295776 is 180 divided by pi, so this converts radians to degrees.
        rotation = rotation * 57.295776f;
        return true;
    }
    /// <summary>
    /// Matrix3x2.Invert writes its result back into the same matrix and its success flag is
    /// dropped; for a singular matrix Invert fills the result with NaN.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void InvertInPlace(this ref System.Numerics.Matrix3x2 matrix) {
        System.Numerics.Matrix3x2.Invert(matrix, out matrix);
    }
    /// <summary>
    /// Returns true only when both off-diagonal entries are zero, at least one of M11 and M22
    /// differs from 1, and the translation is nonzero. A pure translation, with M11 and M22 both 1,
    /// returns false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool HasTranslationOnly(this in System.Numerics.Matrix3x2 matrix) {
        if (matrix.M11 != 1f || matrix.M22 != 1f) {
            if (matrix.M12 == 0f && matrix.M21 == 0f) {
                return matrix.M31 != 0f || matrix.M32 != 0f;
            }
        }
        return false;
    }
    /// <summary>
    /// Places other before matrix, so points go through other first and then through the existing
    /// transform.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependMultiply(this ref System.Numerics.Matrix3x2 matrix, in System.Numerics.Matrix3x2 other) {
        matrix = other * matrix;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void ScaleUniform(this ref System.Numerics.Matrix3x2 matrix, double value) {
        ScaleUniform(ref matrix, (float)value);
    }
    /// <summary>
    /// Appends, through Multiply, the matrix that PolygonGeometry2.CreateRotationMatrix builds from
    /// value with center 0, 0; PrependScale builds the same operand but puts it first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void ScaleUniform(this ref System.Numerics.Matrix3x2 matrix, float value) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateRotationMatrix(value, 0f, 0f);
        Multiply(ref matrix, in other);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Rotate(this ref System.Numerics.Matrix3x2 matrix, double angle, double centerX, double centerY) {
        Rotate(ref matrix, (float)angle, (float)centerX, (float)centerY);
    }
    /// <summary>
    /// The operand comes first, so the existing transform is applied after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Rotate(this ref System.Numerics.Matrix3x2 matrix, float angle, float centerX, float centerY) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateRotationMatrix(angle, centerX, centerY);
        PrependMultiply(ref matrix, in other);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependScale(this ref System.Numerics.Matrix3x2 matrix, double value) {
        PrependScale(ref matrix, (float)value);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependScale(this ref System.Numerics.Matrix3x2 matrix, float value) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateRotationMatrix(value, 0f, 0f);
        PrependMultiply(ref matrix, in other);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Translate(this ref System.Numerics.Matrix3x2 matrix, double x, double y) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateScaleMatrix(x, y);
        Multiply(ref matrix, in other);
    }
    /// <summary>
    /// Appends the PolygonGeometry2.CreateScaleMatrix result for x and y; PrependTranslate uses the
    /// same operand on the other side.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Translate(this ref System.Numerics.Matrix3x2 matrix, float x, float y) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateScaleMatrix(x, y);
        Multiply(ref matrix, in other);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependTranslate(this ref System.Numerics.Matrix3x2 matrix, double x, double y) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateScaleMatrix(x, y);
        PrependMultiply(ref matrix, in other);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void PrependTranslate(this ref System.Numerics.Matrix3x2 matrix, float x, float y) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateScaleMatrix(x, y);
        PrependMultiply(ref matrix, in other);
    }
    /// <summary>
    /// An identity matrix gives a fixed resource string. Otherwise the six components, in the order
    /// M11, M12, M21, M22, M31, M32, are each formatted with format and provider and joined between
    /// an opening and a closing resource string.
    /// </summary>
    public static string ToFormattedString(this in System.Numerics.Matrix3x2 matrix, string format, System.IFormatProvider provider) {
        if (matrix.IsIdentity) {
            return ResourceStrings.GetString(-1865141140);
        }
        // The separator is built from StringJoiner2.bowa(provider) followed by a resource string.
        string separator = string.Concat(StringJoiner2.bowa(provider).ToString(), ResourceStrings.GetString(-1865220374));
        return string.Concat(new string[]{
            ResourceStrings.GetString(-1865222408),
            matrix.M11.ToString(format, provider), separator,
            matrix.M12.ToString(format, provider), separator,
            matrix.M21.ToString(format, provider), separator,
            matrix.M22.ToString(format, provider), separator,
            matrix.M31.ToString(format, provider), separator,
            matrix.M32.ToString(format, provider),
            ResourceStrings.GetString(-1865222878)
        });
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 Transform(this in System.Numerics.Matrix3x2 matrix, in System.Numerics.Vector2 point) {
        return System.Numerics.Vector2.Transform(point, matrix);
    }
    /// <summary>
    /// Maps each point in place through the ref element; a null array is ignored, and an empty one
    /// leaves nothing to do.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Transform(this in System.Numerics.Matrix3x2 matrix, System.Numerics.Vector2[] points) {
        if (points != null) {
            for (int index = 0; index < points.Length; index++) {
                ref System.Numerics.Vector2 point = ref points[index];
                point = Transform(in matrix, in point);
            }
        }
    }
    /// <summary>
    /// Checks run from the cheapest to the most general. Any nonzero M12 or M21 takes the corner
    /// path and returns, because the split paths below ignore those entries.
    /// </summary>
    public static void Transform(this in System.Numerics.Matrix3x2 matrix, ref Bounds bounds) {
        if (matrix.IsIdentity) {
            return;
        }
        if (matrix.M12 != 0f || matrix.M21 != 0f) {
            ApplyGeneral(in matrix, ref bounds);
            return;
        }
        // Scale runs before translation, matching how Matrix3x2 adds M31 and M32 after the linear
        // part; in the other order the offset would be scaled too.
        if (matrix.M11 != 1f || matrix.M22 != 1f) {
            ApplyScale(in matrix, ref bounds);
        }
        if (matrix.M31 != 0f || matrix.M32 != 0f) {
            ApplyTranslation(in matrix, ref bounds);
        }
    }
    public static void Transform(this in System.Numerics.Matrix3x2 matrix, ref FloatRect rect) {
        if (matrix.IsIdentity) {
            return;
        }
        if (matrix.M12 != 0f || matrix.M21 != 0f) {
            ApplyGeneral(in matrix, ref rect);
            return;
        }
        if (matrix.M11 != 1f || matrix.M22 != 1f) {
            ApplyScale(in matrix, ref rect);
        }
        if (matrix.M31 != 0f || matrix.M32 != 0f) {
            ApplyTranslation(in matrix, ref rect);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void AddTranslation(this ref System.Numerics.Matrix3x2 matrix, double x, double y) {
        AddTranslation(ref matrix, (float)x, (float)y);
    }
    /// <summary>
    /// Writes into M31 and M32 directly, so the shift takes effect after everything the matrix
    /// already does, with no multiplication.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void AddTranslation(this ref System.Numerics.Matrix3x2 matrix, float x, float y) {
        matrix.M31 += x;
        matrix.M32 += y;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Skew(this ref System.Numerics.Matrix3x2 matrix, double x, double y) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateTranslationMatrix(x, y);
        PrependMultiply(ref matrix, in other);
    }
    /// <summary>
    /// Puts the PolygonGeometry2.CreateTranslationMatrix result for x and y before the existing
    /// transform.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Skew(this ref System.Numerics.Matrix3x2 matrix, float x, float y) {
        System.Numerics.Matrix3x2 other = PolygonGeometry2.CreateTranslationMatrix(x, y);
        PrependMultiply(ref matrix, in other);
    }
    /// <summary>
    /// ScaleX and ScaleY fill the diagonal, SkewY goes to M12, SkewX to M21, and TransX and TransY
    /// to the translation row. ToSkiaMatrix reverses the same mapping and sets the perspective row
    /// to 0, 0, 1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 FromSkiaMatrix(this in SkiaSharp.SKMatrix matrix) {
        return new System.Numerics.Matrix3x2(matrix.ScaleX, matrix.SkewY, matrix.SkewX, matrix.ScaleY, matrix.TransX, matrix.TransY);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static SkiaSharp.SKMatrix ToSkiaMatrix(this in System.Numerics.Matrix3x2 matrix) {
        return new SkiaSharp.SKMatrix(matrix.M11, matrix.M21, matrix.M31, matrix.M12, matrix.M22, matrix.M32, 0f, 0f, 1f);
    }
    /// <summary>
    /// Compares the squared gap with distance squared. For (0,0) and (3,4) the squared gap is 25:
    /// distance 5 gives false because the test is strict, and distance 6 gives true through the
    /// second test, since 25 is not below 6.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsWithinDistance(this in System.Numerics.Vector2 point, in System.Numerics.Vector2 other, float distance) {
        float squaredLength = (point - other).LengthSquared();
        if (distance >= 1f && squaredLength < distance) {
            return true;
        }
        return squaredLength < distance * distance;
    }
    /// <summary>
    /// A zero-length vector returns fallback instead of dividing by zero; otherwise each component
    /// is divided by the length.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 SafeNormalize(this in System.Numerics.Vector2 vector, in System.Numerics.Vector2 fallback) {
        float length = vector.Length();
        if (length == 0f) {
            return fallback;
        }
        return new System.Numerics.Vector2(vector.X / length, vector.Y / length);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Offset(this ref System.Numerics.Vector2 vector, double x, double y) {
        Offset(ref vector, (float)x, (float)y);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void Offset(this ref System.Numerics.Vector2 vector, float x, float y) {
        vector.X += x;
        vector.Y += y;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static SkiaSharp.SKPoint ToSkiaPoint(this in System.Numerics.Vector2 vector) {
        return new SkiaSharp.SKPoint(vector.X, vector.Y);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 FromSkiaPoint(this in SkiaSharp.SKPoint point) {
        return new System.Numerics.Vector2(point.X, point.Y);
    }
}
