/// <summary>
/// A 4x4 float matrix with a row of four offsets, applied to row vectors. A vector v maps to v
/// times the 4x4 part plus the offset row, as if the offsets were a fifth row with an implied fifth
/// column of (0,0,0,0,1). Addition, subtraction, negation and scalar scaling act field by field on
/// all twenty values, while the matrix product composes two such maps. Equality, hashing and
/// IsIdentity compare the raw floats exactly, and ToString formats all twenty through a resource
/// format string.
/// </summary>
struct Matrix4x5 : System.IEquatable <Matrix4x5>
{
    /// <summary>
    /// MRC sits in row R and column C; row R holds the weights that input component R adds to each
    /// of the four outputs.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M11;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M12;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M13;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M14;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M21;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M22;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M23;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M24;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M31;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M32;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M33;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M34;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M41;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M42;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M43;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float M44;
    /// <summary>
    /// The four offsets are added to the X, Y, Z and W outputs after the 4x4 part has been applied.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float OffsetX;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float OffsetY;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float OffsetZ;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public float OffsetW;

    /// <summary>
    /// Arguments come in row order from M11 to M44, then the four offsets; the operators set the
    /// same fields by name instead.
    /// </summary>
    public Matrix4x5 (float m11, float m12, float m13, float m14,
        float m21, float m22, float m23, float m24,
        float m31, float m32, float m33, float m34,
        float m41, float m42, float m43, float m44,
        float offsetX, float offsetY, float offsetZ, float offsetW)
    {
        M11 = m11;
        M12 = m12;
        M13 = m13;
        M14 = m14;
        M21 = m21;
        M22 = m22;
        M23 = m23;
        M24 = m24;
        M31 = m31;
        M32 = m32;
        M33 = m33;
        M34 = m34;
        M41 = m41;
        M42 = m42;
        M43 = m43;
        M44 = m44;
        OffsetX = offsetX;
        OffsetY = offsetY;
        OffsetZ = offsetZ;
        OffsetW = offsetW;
    }

    /// <summary>
    /// Ones on the diagonal and zeros everywhere else, offsets included. default(Matrix4x5) is all
    /// zeros, so it is not the identity and maps every vector to zero.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    static readonly Matrix4x5 _identity = new Matrix4x5 (
        1f, 0f, 0f, 0f,
        0f, 1f, 0f, 0f,
        0f, 0f, 1f, 0f,
        0f, 0f, 0f, 1f,
        0f, 0f, 0f, 0f);

    public static Matrix4x5 GetIdentity ()
    {
        return _identity;
    }

    /// <summary>
    /// Compares all twenty fields exactly, so a rounding residue such as 0.9999999 on the diagonal
    /// fails, while -0 counts as 0.
    /// </summary>
    public bool IsIdentity ()
    {
        return M11 == 1 && M22 == 1 && M33 == 1 && M44 == 1 &&
               M12 == 0 && M13 == 0 && M14 == 0 &&
               M21 == 0 && M23 == 0 && M24 == 0 &&
               M31 == 0 && M32 == 0 && M34 == 0 &&
               M41 == 0 && M42 == 0 && M43 == 0 &&
               OffsetX == 0 && OffsetY == 0 && OffsetZ == 0 && OffsetW == 0;
    }

    /// <summary>
    /// Adds each pair of fields, offsets included: identity plus identity gives 2 on the diagonal
    /// and zero offsets.
    /// </summary>
    public static Matrix4x5 operator + (Matrix4x5 left, Matrix4x5 right)
    {
        return new Matrix4x5
        {
            M11 = left.M11 + right.M11,
            M12 = left.M12 + right.M12,
            M13 = left.M13 + right.M13,
            M14 = left.M14 + right.M14,
            M21 = left.M21 + right.M21,
            M22 = left.M22 + right.M22,
            M23 = left.M23 + right.M23,
            M24 = left.M24 + right.M24,
            M31 = left.M31 + right.M31,
            M32 = left.M32 + right.M32,
            M33 = left.M33 + right.M33,
            M34 = left.M34 + right.M34,
            M41 = left.M41 + right.M41,
            M42 = left.M42 + right.M42,
            M43 = left.M43 + right.M43,
            M44 = left.M44 + right.M44,
            OffsetX = left.OffsetX + right.OffsetX,
            OffsetY = left.OffsetY + right.OffsetY,
            OffsetZ = left.OffsetZ + right.OffsetZ,
            OffsetW = left.OffsetW + right.OffsetW
        };
    }

    /// <summary>
    /// Subtracts field by field; a matrix minus itself is all zeros, which is not the identity.
    /// </summary>
    public static Matrix4x5 operator - (Matrix4x5 left, Matrix4x5 right)
    {
        return new Matrix4x5
        {
            M11 = left.M11 - right.M11,
            M12 = left.M12 - right.M12,
            M13 = left.M13 - right.M13,
            M14 = left.M14 - right.M14,
            M21 = left.M21 - right.M21,
            M22 = left.M22 - right.M22,
            M23 = left.M23 - right.M23,
            M24 = left.M24 - right.M24,
            M31 = left.M31 - right.M31,
            M32 = left.M32 - right.M32,
            M33 = left.M33 - right.M33,
            M34 = left.M34 - right.M34,
            M41 = left.M41 - right.M41,
            M42 = left.M42 - right.M42,
            M43 = left.M43 - right.M43,
            M44 = left.M44 - right.M44,
            OffsetX = left.OffsetX - right.OffsetX,
            OffsetY = left.OffsetY - right.OffsetY,
            OffsetZ = left.OffsetZ - right.OffsetZ,
            OffsetW = left.OffsetW - right.OffsetW
        };
    }

    /// <summary>
    /// Negates every field, offsets too, so -m gives the same fields as m * -1.
    /// </summary>
    public static Matrix4x5 operator - (Matrix4x5 matrix)
    {
        return new Matrix4x5
        {
            M11 = -matrix.M11,
            M12 = -matrix.M12,
            M13 = -matrix.M13,
            M14 = -matrix.M14,
            M21 = -matrix.M21,
            M22 = -matrix.M22,
            M23 = -matrix.M23,
            M24 = -matrix.M24,
            M31 = -matrix.M31,
            M32 = -matrix.M32,
            M33 = -matrix.M33,
            M34 = -matrix.M34,
            M41 = -matrix.M41,
            M42 = -matrix.M42,
            M43 = -matrix.M43,
            M44 = -matrix.M44,
            OffsetX = -matrix.OffsetX,
            OffsetY = -matrix.OffsetY,
            OffsetZ = -matrix.OffsetZ,
            OffsetW = -matrix.OffsetW
        };
    }

    /// <summary>
    /// Composes two maps with left applied first. Applying left and then right gives v·(left·right)
    /// + (left offsets·right + right offsets), which is what the offset terms compute. Example:
    /// left is the identity with OffsetX 5, and right is the identity with M11 set to 2. The result
    /// has M11 2 and OffsetX 5·2 + 0 = 10. Swapping the operands gives OffsetX 5, so order matters.
    /// </summary>
    public static Matrix4x5 operator * (Matrix4x5 left, Matrix4x5 right)
    {
        return new Matrix4x5
        {
            M11 = left.M11 * right.M11 + left.M12 * right.M21 + left.M13 * right.M31 + left.M14 * right.M41,
            M12 = left.M11 * right.M12 + left.M12 * right.M22 + left.M13 * right.M32 + left.M14 * right.M42,
            M13 = left.M11 * right.M13 + left.M12 * right.M23 + left.M13 * right.M33 + left.M14 * right.M43,
            M14 = left.M11 * right.M14 + left.M12 * right.M24 + left.M13 * right.M34 + left.M14 * right.M44,

            M21 = left.M21 * right.M11 + left.M22 * right.M21 + left.M23 * right.M31 + left.M24 * right.M41,
            M22 = left.M21 * right.M12 + left.M22 * right.M22 + left.M23 * right.M32 + left.M24 * right.M42,
            M23 = left.M21 * right.M13 + left.M22 * right.M23 + left.M23 * right.M33 + left.M24 * right.M43,
            M24 = left.M21 * right.M14 + left.M22 * right.M24 + left.M23 * right.M34 + left.M24 * right.M44,

            M31 = left.M31 * right.M11 + left.M32 * right.M21 + left.M33 * right.M31 + left.M34 * right.M41,
            M32 = left.M31 * right.M12 + left.M32 * right.M22 + left.M33 * right.M32 + left.M34 * right.M42,
            M33 = left.M31 * right.M13 + left.M32 * right.M23 + left.M33 * right.M33 + left.M34 * right.M43,
            M34 = left.M31 * right.M14 + left.M32 * right.M24 + left.M33 * right.M34 + left.M34 * right.M44,

            M41 = left.M41 * right.M11 + left.M42 * right.M21 + left.M43 * right.M31 + left.M44 * right.M41,
            M42 = left.M41 * right.M12 + left.M42 * right.M22 + left.M43 * right.M32 + left.M44 * right.M42,
            M43 = left.M41 * right.M13 + left.M42 * right.M23 + left.M43 * right.M33 + left.M44 * right.M43,
            M44 = left.M41 * right.M14 + left.M42 * right.M24 + left.M43 * right.M34 + left.M44 * right.M44,

            OffsetX = left.OffsetX * right.M11 + left.OffsetY * right.M21 + left.OffsetZ * right.M31 + left.OffsetW * right.M41 + right.OffsetX,
            OffsetY = left.OffsetX * right.M12 + left.OffsetY * right.M22 + left.OffsetZ * right.M32 + left.OffsetW * right.M42 + right.OffsetY,
            OffsetZ = left.OffsetX * right.M13 + left.OffsetY * right.M23 + left.OffsetZ * right.M33 + left.OffsetW * right.M43 + right.OffsetZ,
            OffsetW = left.OffsetX * right.M14 + left.OffsetY * right.M24 + left.OffsetZ * right.M34 + left.OffsetW * right.M44 + right.OffsetW
        };
    }

    /// <summary>
    /// Scales every field, offsets included: an OffsetX of 3 times 2 becomes 6, so the whole output
    /// of the map is scaled, not only its linear part.
    /// </summary>
    public static Matrix4x5 operator * (Matrix4x5 matrix, float scalar)
    {
        return new Matrix4x5
        {
            M11 = matrix.M11 * scalar,
            M12 = matrix.M12 * scalar,
            M13 = matrix.M13 * scalar,
            M14 = matrix.M14 * scalar,
            M21 = matrix.M21 * scalar,
            M22 = matrix.M22 * scalar,
            M23 = matrix.M23 * scalar,
            M24 = matrix.M24 * scalar,
            M31 = matrix.M31 * scalar,
            M32 = matrix.M32 * scalar,
            M33 = matrix.M33 * scalar,
            M34 = matrix.M34 * scalar,
            M41 = matrix.M41 * scalar,
            M42 = matrix.M42 * scalar,
            M43 = matrix.M43 * scalar,
            M44 = matrix.M44 * scalar,
            OffsetX = matrix.OffsetX * scalar,
            OffsetY = matrix.OffsetY * scalar,
            OffsetZ = matrix.OffsetZ * scalar,
            OffsetW = matrix.OffsetW * scalar
        };
    }

    /// <summary>
    /// Both operators defer to Equals and share its exact float comparison.
    /// </summary>
    public static bool operator == (Matrix4x5 left, Matrix4x5 right)
    {
        return left.Equals (right);
    }

    public static bool operator != (Matrix4x5 left, Matrix4x5 right)
    {
        return !left.Equals (right);
    }

    /// <summary>
    /// False for null and for any boxed value that is not a Matrix4x5.
    /// </summary>
    public override bool Equals (object obj)
    {
        if (obj is Matrix4x5 matrix)
            return Equals (matrix);

        return false;
    }

    /// <summary>
    /// Uses float ==, so a matrix holding NaN is not equal even to itself, and 0 equals -0.
    /// </summary>
    public bool Equals (Matrix4x5 other)
    {
        return M11 == other.M11 && M12 == other.M12 && M13 == other.M13 && M14 == other.M14
               && M21 == other.M21 && M22 == other.M22 && M23 == other.M23 && M24 == other.M24
               && M31 == other.M31 && M32 == other.M32 && M33 == other.M33 && M34 == other.M34
               && M41 == other.M41 && M42 == other.M42 && M43 == other.M43 && M44 == other.M44
               && OffsetX == other.OffsetX && OffsetY == other.OffsetY && OffsetZ == other.OffsetZ && OffsetW == other.OffsetW;
    }

    /// <summary>
    /// Feeds all twenty fields in the same order that Equals compares them.
    /// </summary>
    public override int GetHashCode ()
    {
        var hashCombiner = new HashCombiner ();

        hashCombiner.Add <float> (M11);
        hashCombiner.Add <float> (M12);
        hashCombiner.Add <float> (M13);
        hashCombiner.Add <float> (M14);
        hashCombiner.Add <float> (M21);
        hashCombiner.Add <float> (M22);
        hashCombiner.Add <float> (M23);
        hashCombiner.Add <float> (M24);
        hashCombiner.Add <float> (M31);
        hashCombiner.Add <float> (M32);
        hashCombiner.Add <float> (M33);
        hashCombiner.Add <float> (M34);
        hashCombiner.Add <float> (M41);
        hashCombiner.Add <float> (M42);
        hashCombiner.Add <float> (M43);
        hashCombiner.Add <float> (M44);
        hashCombiner.Add <float> (OffsetX);
        hashCombiner.Add <float> (OffsetY);
        hashCombiner.Add <float> (OffsetZ);
        hashCombiner.Add <float> (OffsetW);

        return hashCombiner.ToHashCode ();
    }

    /// <summary>
    /// Formats each field with the current culture before placing it in the format string, so
    /// decimal separators follow that culture.
    /// </summary>
    public override string ToString ()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;

        return string.Format(culture, ResourceStrings.GetString(-1865256583), M11.ToString(culture), M12.ToString(culture), M13.ToString(culture), M14.ToString(culture), M21.ToString(culture), M22.ToString(culture), M23.ToString(culture), M24.ToString(culture), M31.ToString(culture), M32.ToString(culture), M33.ToString(culture), M34.ToString(culture), M41.ToString(culture), M42.ToString(culture), M43.ToString(culture), M44.ToString(culture), OffsetX.ToString(culture), OffsetY.ToString(culture), OffsetZ.ToString(culture), OffsetW.ToString(culture));
    }
}
