/// <summary>
/// Value type holding a float x/y pair, with arithmetic, conversions to Vector2, Size2 and
/// Coordinate, and value equality. Arithmetic always returns a new point, so the operators never
/// change their operands; only SetX and SetY mutate one.
/// </summary>
internal struct FloatPoint : System.IEquatable<FloatPoint>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly FloatPoint Empty = new FloatPoint(0, 0);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float x;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float y;

    public FloatPoint(float x, float y)
    {
        // A struct constructor must assign every field before calling instance methods such as
        // SetX, so the value is zeroed first.
        this = default(FloatPoint);
        this.SetX(x);
        this.SetY(y);
    }

    public FloatPoint(FloatPoint point)
    {
        this = default(FloatPoint);
        this.SetX(point.GetX());
        this.SetY(point.GetY());
    }

    public FloatPoint(Coordinate coordinate)
    {
        this = default(FloatPoint);
        this.SetX(coordinate.bkcq());
        this.SetY(coordinate.bkcs());
    }

    public readonly float GetX()
    {
        return this.x;
    }

    public void SetX(float value)
    {
        this.x = value;
    }

    public readonly float GetY()
    {
        return this.y;
    }

    public void SetY(float value)
    {
        this.y = value;
    }

    /// <summary>
    /// Goes through Equals, so (-0, 0) also counts as empty, because float.Equals treats 0 and -0
    /// as equal.
    /// </summary>
    public bool IsEmpty()
    {
        return this.Equals(Empty);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator System.Numerics.Vector2(FloatPoint point)
    {
        return new System.Numerics.Vector2(point.GetX(), point.GetY());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static explicit operator Size2(FloatPoint point)
    {
        // The int casts truncate toward zero: (2.9, -1.7) becomes (2, -1).
        return new Size2((int)point.GetX(), (int)point.GetY());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static explicit operator Coordinate(FloatPoint point)
    {
        return new Coordinate(point.GetX(), point.GetY());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FloatPoint operator +(FloatPoint left, FloatPoint right)
    {
        return Add(left, right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FloatPoint operator -(FloatPoint left, FloatPoint right)
    {
        return Subtract(left, right);
    }

    public static FloatPoint operator *(float factor, FloatPoint point)
    {
        return Multiply(point, factor);
    }

    public static FloatPoint operator *(FloatPoint point, float factor)
    {
        return Multiply(point, factor);
    }

    /// <summary>
    /// Division by 0 follows float rules and gives infinities or NaN rather than throwing.
    /// </summary>
    public static FloatPoint operator /(FloatPoint point, float divisor)
    {
        return new FloatPoint(point.GetX() / divisor, point.GetY() / divisor);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(FloatPoint left, FloatPoint right)
    {
        return left.Equals(right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(FloatPoint left, FloatPoint right)
    {
        return !left.Equals(right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FloatPoint Add(FloatPoint left, FloatPoint right)
    {
        return new FloatPoint(left.GetX() + right.GetX(), left.GetY() + right.GetY());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FloatPoint Subtract(FloatPoint left, FloatPoint right)
    {
        return new FloatPoint(left.GetX() - right.GetX(), left.GetY() - right.GetY());
    }

    /// <summary>
    /// Vector2.Transform also applies the matrix's translation, so (1,2) under a pure translation
    /// of (10,0) becomes (11,2).
    /// </summary>
    public static FloatPoint Transform(FloatPoint point, System.Numerics.Matrix3x2 matrix)
    {
        System.Numerics.Vector2 transformed = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(point.GetX(), point.GetY()), matrix);
        return new FloatPoint(transformed.X, transformed.Y);
    }

    /// <summary>
    /// Lets callers write var (x, y) = point.
    /// </summary>
    public void Deconstruct(out float x, out float y)
    {
        x = this.GetX();
        y = this.GetY();
    }

    public override int GetHashCode()
    {
        return HashCombiner.Of(this.GetX(), this.GetY());
    }

    public override string ToString()
    {
        System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(25, 2);
        handler.AppendLiteral(ResourceStrings.GetString(-1865162701));
        handler.AppendFormatted<float>(this.GetX());
        handler.AppendLiteral(ResourceStrings.GetString(-1865260538));
        handler.AppendFormatted<float>(this.GetY());
        handler.AppendLiteral(ResourceStrings.GetString(-1865260426));
        return handler.ToStringAndClear();
    }

    public override bool Equals(object obj)
    {
        return obj is FloatPoint && this.Equals((FloatPoint)obj);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool Equals(FloatPoint other)
    {
        // float.Equals treats NaN as equal to NaN, so a point with NaN coordinates equals itself
        // here and under ==, unlike a raw float comparison.
        if (this.GetX().Equals(other.GetX()))
        {
            return this.GetY().Equals(other.GetY());
        }

        return false;
    }

    /// <summary>
    /// Scales both coordinates; both * operators route here, so the order of factor and point does
    /// not matter.
    /// </summary>
    private static FloatPoint Multiply(FloatPoint point, float factor)
    {
        return new FloatPoint(point.GetX() * factor, point.GetY() * factor);
    }
}
