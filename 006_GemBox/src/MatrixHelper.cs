/// <summary>
/// Matrix utilities for 2-D image transforms. They cover validity checks, bounding boxes and sizes
/// under 3×2 and 4×4 matrices, centered transforms and per-edge perspective matrices. The four
/// Create…Matrix helpers get a matrix from ixu and pass it to InvertCenteredTransform, which finds
/// the output extent through GetTransformedBounds and TransformRect. Both TransformRect overloads
/// reduce four transformed corners to a box with GetBoundingRect, the 4×4 one dividing by W through
/// TransformPoint.
/// </summary>
internal static class MatrixHelper
{
    /// <summary>Indicates whether the specified <see cref="System.Numerics.Matrix3x2"/> must be considered invalid (either not invertible or containing NaN components).</summary>
    /// <param name="value">The matrix to check.</param>
    public static bool IsDegenerate(System.Numerics.Matrix3x2 value)
    {
        // NaN is checked first because a NaN determinant fails both comparisons in IsNearZero and
        // would otherwise be reported as valid.
        if (HasNaN(value))
            return true;

        return IsNearZero(value.GetDeterminant());
    }

    /// <summary>Indicates whether the specified <see cref="System.Numerics.Matrix4x4"/> must be considered invalid (either not invertible or containing NaN components).</summary>
    /// <param name="value">The matrix to check.</param>
    public static bool IsDegenerate(System.Numerics.Matrix4x4 value)
    {
        if (HasNaN(value))
            return true;

        return IsNearZero(value.GetDeterminant());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static bool IsNearZero(float value)
    {
        // Both bounds are exclusive, so a determinant of exactly ±azlo counts as invertible.
        return value > -Tolerances.azlo && value < Tolerances.azlo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool HasNaN(System.Numerics.Matrix3x2 value)
    {
        return float.IsNaN(value.M11) || float.IsNaN(value.M12) ||
               float.IsNaN(value.M21) || float.IsNaN(value.M22) ||
               float.IsNaN(value.M31) || float.IsNaN(value.M32);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool HasNaN(System.Numerics.Matrix4x4 value)
    {
        return float.IsNaN(value.M11) || float.IsNaN(value.M12) || float.IsNaN(value.M13) || float.IsNaN(value.M14) ||
               float.IsNaN(value.M21) || float.IsNaN(value.M22) || float.IsNaN(value.M23) || float.IsNaN(value.M24) ||
               float.IsNaN(value.M31) || float.IsNaN(value.M32) || float.IsNaN(value.M33) || float.IsNaN(value.M34) ||
               float.IsNaN(value.M41) || float.IsNaN(value.M42) || float.IsNaN(value.M43) || float.IsNaN(value.M44);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 TransformPoint(float x, float y, System.Numerics.Matrix4x4 matrix)
    {
        System.Numerics.Vector4 result = System.Numerics.Vector4.Transform(new System.Numerics.Vector4(x, y, 0f, 1f), matrix);
        // The divisor is at least 1e-7, so a zero or negative W can neither divide by zero nor
        // flip the sign. For example, a result of (4, 6, z, 2) gives (2, 3).
        return new System.Numerics.Vector2(result.X, result.Y) / System.MathF.Max(result.W, 1e-7f);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateStretchMatrix(float angle, Size2 size)
    {
        // The stretch, slide, offset and crop helpers share this shape. Each builds a bounds
        // rectangle from LineStyle.bejd and size, makes an ixu matrix with Coordinate.bkcn, and
        // hands both to InvertCenteredTransform.
        Context bounds = new Context(LineStyle.bejd, size);
        return InvertCenteredTransform(bounds, ixu.bzte(angle, Coordinate.bkcn));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateSlideMatrix(float angle, Size2 size)
    {
        Context bounds = new Context(LineStyle.bejd, size);
        return InvertCenteredTransform(bounds, ixu.bztf(angle, Coordinate.bkcn));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateOffsetMatrix(float skewX, float skewY, Size2 size)
    {
        Context bounds = new Context(LineStyle.bejd, size);
        return InvertCenteredTransform(bounds, ixu.bztc(skewX, skewY, Coordinate.bkcn));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateCropMatrix(float skewX, float skewY, Size2 size)
    {
        Context bounds = new Context(LineStyle.bejd, size);
        return InvertCenteredTransform(bounds, ixu.bztd(skewX, skewY, Coordinate.bkcn));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 InvertCenteredTransform(Context bounds, System.Numerics.Matrix3x2 matrix)
    {
        Context transformedBounds = GetTransformedBounds(bounds, matrix);

        System.Numerics.Matrix3x2.Invert(matrix, out System.Numerics.Matrix3x2 inverseMatrix);
        System.Numerics.Matrix3x2 translationFrom = System.Numerics.Matrix3x2.CreateTranslation(new System.Numerics.Vector2(-transformedBounds.bwbj(), -transformedBounds.bwbl()) * 0.5f);
        System.Numerics.Matrix3x2 translationTo = System.Numerics.Matrix3x2.CreateTranslation(new System.Numerics.Vector2(bounds.bwbj(), bounds.bwbl()) * 0.5f);

        // System.Numerics products apply left to right on row vectors, so inverting
        // from·inverse·to first shifts by minus half of the original bwbj/bwbl. It then applies
        // matrix and finally shifts by plus half of the transformed bwbj/bwbl, so the transform
        // acts about the original center.
        System.Numerics.Matrix3x2.Invert(translationFrom * inverseMatrix * translationTo, out System.Numerics.Matrix3x2 result);
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix4x4 CreateEdgeMatrix(Size2 size, Shader direction, Brush2 snapStyle, float correctionFactor)
    {
        // Starts from identity, so a direction not listed here, or a snapStyle other than
        // LeftOrTop or Both, leaves the related entries at their identity values.
        System.Numerics.Matrix4x4 result = System.Numerics.Matrix4x4.Identity;

        switch (direction)
        {
            case Shader.Left:
                result.M11 = correctionFactor;
                result.M22 = correctionFactor;
                // Row vectors give W = 1 + x·M14. With f = 0.5 and bvsf = 100, M14 = -0.005, so W
                // runs from 1 at x = 0 to 0.5 at x = 100. x' = f·x / W then keeps x = 100 fixed,
                // while the edge at x = 0 is scaled by f.
                result.M14 = (correctionFactor - 1f) / size.bvsf();

                switch (snapStyle)
                {
                    // M12 and M42 pick the fixed point of the scaled edge. With bvsh = 200 and f =
                    // 0.5, the x = 0 edge maps y 0..200 to 100..200 under LeftOrTop, to 50..150
                    // under Both, and to 0..100 otherwise. At x = 100, y stays unchanged in all
                    // cases.
                    case Brush2.LeftOrTop:
                        result.M12 = size.bvsh() * result.M14;
                        result.M42 = size.bvsh() * (1f - correctionFactor);
                        break;
                    case Brush2.Both:
                        result.M12 = size.bvsh() * 0.5f * result.M14;
                        result.M42 = size.bvsh() * (1f - correctionFactor) / 2;
                        break;
                }

                break;

            case Shader.Top:
                result.M11 = correctionFactor;
                result.M22 = correctionFactor;
                // Same as Left with the axes swapped: W = 1 + y·M24, and M21 and M41 place the
                // scaled edge at y = 0.
                result.M24 = (correctionFactor - 1f) / size.bvsh();

                switch (snapStyle)
                {
                    case Brush2.LeftOrTop:
                        result.M21 = size.bvsf() * result.M24;
                        result.M41 = size.bvsf() * (1f - correctionFactor);
                        break;
                    case Brush2.Both:
                        result.M21 = size.bvsf() * 0.5f * result.M24;
                        result.M41 = size.bvsf() * (1f - correctionFactor) * 0.5f;
                        break;
                }

                break;

            case Shader.Right:
                result.M11 = 1f / correctionFactor;
                // Here the far x edge is scaled instead. With f = 0.5 and bvsf = 100, M11 = 2 and
                // M14 = 0.01, so W is 2 at x = 100, which keeps x in place and halves y there.
                // LeftOrTop anchors that edge through M12 alone. A correctionFactor of 0 gives
                // infinite entries.
                result.M14 = (1f - correctionFactor) / (size.bvsf() * correctionFactor);

                switch (snapStyle)
                {
                    case Brush2.LeftOrTop:
                        result.M12 = size.bvsh() * result.M14;
                        break;
                    case Brush2.Both:
                        result.M12 = size.bvsh() * 0.5f * result.M14;
                        break;
                }

                break;

            case Shader.Bottom:
                result.M22 = 1f / correctionFactor;
                // Mirror of Right for the y axis, scaling the far y edge.
                result.M24 = (1f - correctionFactor) / (size.bvsh() * correctionFactor);

                switch (snapStyle)
                {
                    case Brush2.LeftOrTop:
                        result.M21 = size.bvsf() * result.M24;
                        break;
                    case Brush2.Both:
                        result.M21 = size.bvsf() * 0.5f * result.M24;
                        break;
                }

                break;
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static Context GetTransformedBounds(Context bounds, System.Numerics.Matrix3x2 matrix)
    {
        Context transformedBounds = TransformRect(bounds, matrix);
        // Keeps only the transformed extent and resets the origin to (0, 0).
        return new Context(0, 0, transformedBounds.bwbj(), transformedBounds.bwbl());
    }

    public static Context TransformRect(Context bounds, System.Numerics.Matrix3x2 matrix)
    {
        // An all-default Context or the identity matrix returns the input unchanged. Otherwise the
        // four corners formed from bwbv/bwbt and bwbs/bwbu are transformed and boxed. For example,
        // (0,0), (10,0), (0,5) and (10,5) under a scale of 2 give a box from (0,0) to (20,10).
        if (bounds.Equals(default(Context)) || System.Numerics.Matrix3x2.Identity.Equals(matrix))
            return bounds;

        System.Numerics.Vector2 delta11 = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(bounds.bwbv(), bounds.bwbs()), matrix);
        System.Numerics.Vector2 delta21 = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(bounds.bwbt(), bounds.bwbs()), matrix);
        System.Numerics.Vector2 delta12 = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(bounds.bwbv(), bounds.bwbu()), matrix);
        System.Numerics.Vector2 delta22 = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(bounds.bwbt(), bounds.bwbu()), matrix);

        return GetBoundingRect(delta11, delta21, delta12, delta22);
    }

    public static Size2 TransformSize(Size2 element, System.Numerics.Matrix3x2 matrix)
    {
        Guard.IsTrue(element.bvsf() > 0 && element.bvsh() > 0, "element size has to be positive value.", "size");
        // An all-zero matrix is treated like identity and returns the size unchanged. The Guard
        // before it requires both bvsf and bvsh to be positive.
        if (matrix.Equals(default(System.Numerics.Matrix3x2)) || matrix.Equals(System.Numerics.Matrix3x2.Identity))
            return element;

        return GetSizeFromBounds(TransformRect(new Context(LineStyle.bejd, element), matrix));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static Context TransformRect(Context bounds, System.Numerics.Matrix4x4 matrix)
    {
        if (bounds.Equals(default(Context)) || System.Numerics.Matrix4x4.Identity.Equals(matrix))
            return bounds;

        // Same as the 3×2 overload except that each corner goes through TransformPoint, so
        // perspective matrices such as CreateEdgeMatrix's are divided by W.
        System.Numerics.Vector2 delta11 = TransformPoint(bounds.bwbv(), bounds.bwbs(), matrix);
        System.Numerics.Vector2 delta21 = TransformPoint(bounds.bwbt(), bounds.bwbs(), matrix);
        System.Numerics.Vector2 delta12 = TransformPoint(bounds.bwbv(), bounds.bwbu(), matrix);
        System.Numerics.Vector2 delta22 = TransformPoint(bounds.bwbt(), bounds.bwbu(), matrix);

        return GetBoundingRect(delta11, delta21, delta12, delta22);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static Size2 TransformSize(Size2 element, System.Numerics.Matrix4x4 matrix)
    {
        Guard.IsTrue(element.bvsf() > 0 && element.bvsh() > 0, "element size has to be positive value.", "size");
        if (matrix.Equals(default(System.Numerics.Matrix4x4)) || matrix.Equals(System.Numerics.Matrix4x4.Identity))
            return element;

        return GetSizeFromBounds(TransformRect(new Context(LineStyle.bejd, element), matrix));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static Size2 GetSizeFromBounds(Context bounds)
    {
        // When bwbs is negative, bwbu alone gives the height; otherwise the larger of bwbl and
        // bwbu does. For example, bwbs = 2, bwbl = 5, bwbu = 7 gives 7. The width repeats this
        // with bwbv, bwbt and bwbj, and a result of zero or less falls back to bwbl or bwbj.
        int height = bounds.bwbs() < 0 ? bounds.bwbu() : System.Math.Max(bounds.bwbl(), bounds.bwbu());
        int width = bounds.bwbv() < 0 ? bounds.bwbt() : System.Math.Max(bounds.bwbj(), bounds.bwbt());

        if (height <= 0) height = bounds.bwbl();
        if (width <= 0) width = bounds.bwbj();
        return new Size2(width, height);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static Context GetBoundingRect(System.Numerics.Vector2 delta11, System.Numerics.Vector2 delta21, System.Numerics.Vector2 delta12, System.Numerics.Vector2 delta22)
    {
        // The nested Min and Max calls over the four corners give the axis-aligned box, which
        // Context.bwcd builds from left, top, right and bottom.
        float minX = System.MathF.Min(delta11.X, System.MathF.Min(delta21.X, System.MathF.Min(delta12.X, delta22.X)));
        float minY = System.MathF.Min(delta11.Y, System.MathF.Min(delta21.Y, System.MathF.Min(delta12.Y, delta22.Y)));
        float maxX = System.MathF.Max(delta11.X, System.MathF.Max(delta21.X, System.MathF.Max(delta12.X, delta22.X)));
        float maxY = System.MathF.Max(delta11.Y, System.MathF.Max(delta21.Y, System.MathF.Max(delta12.Y, delta22.Y)));

        return Context.bwcd(FloatRect.FromLTRB(minX, minY, maxX, maxY));
    }
}
