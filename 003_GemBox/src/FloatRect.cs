/*
 * Defines a float rectangle stored as an origin plus a size, with edge accessors, geometry helpers
 * and value equality. Right and bottom are derived as x plus width and y plus height. Static
 * helpers such as Intersect and Union work on left, top, right and bottom, then convert back
 * through FromLTRB. Instance methods like Inflate, Intersect and Offset change the struct in
 * place, while the static versions work on copies.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

// Structure that represents a rectangle in a two-dimensional space.
internal struct FloatRect : IEquatable<FloatRect>
{
    /// <summary>
    /// Default value with every field zero; Intersect returns it when two rectangles do not
    /// overlap.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FloatRect Empty;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float x;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float y;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float height;


    public FloatRect(float x, float y, float width, float height)
    {
        SetX(x);
        SetY(y);
        SetWidth(width);
        SetHeight(height);
    }

    public FloatRect(Point2F location, FloatPoint2 size)
    {
        SetX(location.GetX());
        SetY(location.GetY());
        SetWidth(size.GetX());
        SetHeight(size.GetY());
    }


    public readonly float GetX()
    {
        return x;
    }

    public void SetX(float value)
    {
        x = value;
    }

    public readonly float GetY()
    {
        return y;
    }

    public void SetY(float value)
    {
        y = value;
    }

    public readonly float GetWidth()
    {
        return width;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    public readonly float GetHeight()
    {
        return height;
    }

    public void SetHeight(float value)
    {
        height = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Point2F ToPoint()
    {
        return new Point2F(GetX(), GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetLocation(Point2F value)
    {
        SetX(value.GetX());
        SetY(value.GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public FloatPoint2 ToSize()
    {
        return new FloatPoint2(GetWidth(), GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetSize(FloatPoint2 value)
    {
        SetWidth(value.GetX());
        SetHeight(value.GetY());
    }

    /// <summary>
    /// A zero or negative width or height counts as empty, so (5, 5, 0, 10) is empty even though it
    /// has a location.
    /// </summary>
    public bool IsEmpty()
    {
        return GetWidth() <= 0 || GetHeight() <= 0;
    }

    public float GetTop()
    {
        return GetY();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetRight()
    {
        return GetX() + GetWidth();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetBottom()
    {
        return GetY() + GetHeight();
    }

    public float GetLeft()
    {
        return GetX();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static explicit operator RenderOptions(FloatRect value)
    {
        return RenderOptions.FromRect(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(FloatRect a, FloatRect b)
    {
        return a.Equals(b);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(FloatRect a, FloatRect b)
    {
        return !a.Equals(b);
    }

    /// <summary>
    /// Converts edges to origin and size: left 2, top 3, right 10, bottom 7 gives (2, 3, 8, 4), and
    /// a right edge less than the left one yields a negative width.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect FromLTRB(float left, float top, float right, float bottom)
    {
        return new FloatRect(left,
                      top,
                      right - left,
                      bottom - top);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Point2F GetCenter(FloatRect r)
    {
        return new Point2F(r.GetLeft() + r.GetWidth() / 2f, r.GetTop() + r.GetHeight() / 2f);
    }

    /// <summary>
    /// Gives the overlap of two rectangles: (0, 0, 10, 10) and (5, 5, 10, 10) give (5, 5, 5, 5).
    /// Rectangles that only touch pass the &gt;= test and give a zero-size rectangle rather than
    /// Empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect Intersect(FloatRect c, FloatRect d)
    {
        var left = MathF.Max(c.GetLeft(), d.GetLeft());
        var right = MathF.Min(c.GetRight(), d.GetRight());
        var top = MathF.Max(c.GetTop(), d.GetTop());
        var bottom = MathF.Min(c.GetBottom(), d.GetBottom());

        if (right >= left && bottom >= top)
            return FromLTRB(left, top, right, bottom);

        return Empty;
    }

    /// <summary>
    /// Copies r before inflating, so the caller's rectangle stays as it was.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect Inflate(FloatRect r, float x, float y)
    {
        var u = r;
        u.Inflate(x, y);
        return u;
    }

    /// <summary>
    /// The rectangle arrives by value, so MatrixOps.TransformRect changes only the local copy,
    /// which is then returned.
    /// </summary>
    public static FloatRect Transform(FloatRect rect, Matrix3x2 matrix)
    {
        MatrixOps.TransformRect(in matrix, ref rect);
        return rect;
    }

    /// <summary>
    /// Returns the smallest rectangle enclosing both: (0, 0, 2, 2) and (5, 5, 1, 1) give (0, 0, 6,
    /// 6).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect Union(FloatRect r, FloatRect d)
    {
        var left = MathF.Min(r.GetLeft(), d.GetLeft());
        var right = MathF.Max(r.GetRight(), d.GetRight());
        var top = MathF.Min(r.GetTop(), d.GetTop());
        var bottom = MathF.Max(r.GetBottom(), d.GetBottom());

        return FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// The first two outputs are the stored x and y, which equal the left and top edges.
    /// </summary>
    public void Deconstruct(out float left, out float top, out float width, out float height)
    {
        left = this.GetX();
        top = this.GetY();
        width = this.GetWidth();
        height = this.GetHeight();
    }

    /// <summary>
    /// Replaces this rectangle with its overlap with b, and becomes all zeros when they do not
    /// overlap.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Intersect(FloatRect b)
    {
        var c = FloatRect.Intersect(b, this);

        SetX(c.GetX());
        SetY(c.GetY());
        SetWidth(c.GetWidth());
        SetHeight(c.GetHeight());
    }

    /// <summary>
    /// Moves every edge outward, by x horizontally and y vertically: (10, 10, 20, 20) inflated by
    /// (5, 5) becomes (5, 5, 30, 30), and negative values shrink it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Inflate(float x, float y)
    {
        this.SetX(this.GetX() - x);
        this.SetY(this.GetY() - y);
        this.SetWidth(this.GetWidth() + 2 * x);
        this.SetHeight(this.GetHeight() + 2 * y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Inflate(FloatPoint2 size)
    {
        Inflate(size.GetX(), size.GetY());
    }

    /// <summary>
    /// The test is half-open: the left and top edges count as inside, the right and bottom edges do
    /// not, so (0, 0, 10, 10) contains (0, 0) but not (10, 5).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(float x, float y)
    {
        return this.GetX() <= x &&
               x < this.GetRight() &&
               this.GetY() <= y &&
               y < this.GetBottom();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(Point2F offset)
    {
        return Contains(offset.GetX(), offset.GetY());
    }

    /// <summary>
    /// Edge comparisons are inclusive here, so a rectangle contains itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(FloatRect r)
    {
        return this.GetX() <= r.GetX() &&
               r.GetRight() <= this.GetRight() &&
               this.GetY() <= r.GetY() &&
               r.GetBottom() <= this.GetBottom();
    }

    /// <summary>
    /// Strict comparisons mean rectangles that only share an edge do not intersect, though the
    /// static Intersect returns a zero-size rectangle for them.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IntersectsWith(FloatRect r)
    {
        return r.GetX() < this.GetRight() &&
               this.GetX() < r.GetRight() &&
               r.GetY() < this.GetBottom() &&
               this.GetY() < r.GetBottom();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Offset(Point2F value)
    {
        Offset(value.GetX(), value.GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Offset(float x, float y)
    {
        this.SetX(this.GetX() + x);
        this.SetY(this.GetY() + y);
    }

    public override int GetHashCode()
    {
        return HashBuilder.Combine(this.GetX(), this.GetY(), this.GetWidth(), this.GetHeight());
    }

    /// <summary>
    /// Converts the attributes of this <see cref="FloatRect"/> to a
    /// human-readable string.
    /// </summary>
    /// <returns>A string that represents this <see cref="FloatRect"/>.</returns>
    public override string ToString()
    {
        return $"{{X={GetX()},Y={GetY()},Width={GetWidth()},Height={GetHeight()}}}";
    }

    public override bool Equals(object obj)
    {
        if (obj is FloatRect rect)
            return Equals(rect);

        return false;
    }

    /// <summary>
    /// Uses float.Equals for each field, so NaN equals NaN, unlike the == operator on float;
    /// GetHashCode hashes the same four fields.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(FloatRect r)
    {
        return GetX().Equals(r.GetX()) && GetY().Equals(r.GetY()) && GetWidth().Equals(r.GetWidth()) && GetHeight().Equals(r.GetHeight());
    }
}
