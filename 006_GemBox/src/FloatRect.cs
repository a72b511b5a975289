/*
 * A mutable rectangle of four floats (x, y, width, height) with derived edges, set operations, hit
 * tests and value equality. Right and bottom are not stored; they are computed as x + width and y
 * + height on each call. Static helpers such as Intersect, Union and Inflate work on copies and
 * return a new value, while IntersectWith, Inflate and Offset change the instance, so they only
 * affect a variable, not a copy returned from a method.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct FloatRect : IEquatable<FloatRect> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly FloatRect Empty;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float x;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float y;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float width;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float height;

    public FloatRect(float x, float y, float width, float height) {
        SetX(x);
        SetY(y);
        SetWidth(width);
        SetHeight(height);
    }

    public FloatRect(Coordinate location, FloatPoint size) {
        SetX(location.GetX());
        SetY(location.GetY());
        SetWidth(size.GetX());
        SetHeight(size.GetY());
    }

    static FloatRect() {
    }

    public readonly float GetX() {
        return x;
    }

    public void SetX(float value) {
        x = value;
    }

    public readonly float GetY() {
        return y;
    }

    public void SetY(float value) {
        y = value;
    }

    public readonly float GetWidth() {
        return width;
    }

    public void SetWidth(float value) {
        width = value;
    }

    public readonly float GetHeight() {
        return height;
    }

    public void SetHeight(float value) {
        height = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Coordinate GetLocation() {
        return new Coordinate(GetX(), GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetLocation(Coordinate location) {
        SetX(location.GetX());
        SetY(location.GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public FloatPoint GetSize() {
        return new FloatPoint(GetWidth(), GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetSize(FloatPoint size) {
        SetWidth(size.GetX());
        SetHeight(size.GetY());
    }

    /// <summary>
    /// A rectangle with zero or negative width or height counts as empty, wherever it is placed.
    /// </summary>
    public bool IsEmpty() {
        if (!(GetWidth() <= 0f)) {
            return GetHeight() <= 0f;
        }
        return true;
    }

    public float GetTop() {
        return GetY();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetRight() {
        return GetX() + GetWidth();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetBottom() {
        return GetY() + GetHeight();
    }

    public float GetLeft() {
        return GetX();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static explicit operator Context(FloatRect rect) {
        return Context.FromRect(rect);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(FloatRect left, FloatRect right) {
        return left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(FloatRect left, FloatRect right) {
        return !left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect FromLTRB(float left, float top, float right, float bottom) {
        // Converts edges to a size: FromLTRB(2, 3, 7, 9) gives x 2, y 3, width 5, height 6. A
        // right edge left of the left edge gives a negative width.
        return new FloatRect(left, top, right - left, bottom - top);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Coordinate GetCenter(FloatRect rect) {
        // Midpoint on each axis: a rectangle at (10, 20) with size 4 by 6 has its center at (12,
        // 23).
        return new Coordinate(rect.GetLeft() + rect.GetWidth() / 2f, rect.GetTop() + rect.GetHeight() / 2f);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect Intersect(FloatRect a, FloatRect b) {
        float left = MathF.Max(a.GetX(), b.GetX());
        float right = MathF.Min(a.GetRight(), b.GetRight());
        float top = MathF.Max(a.GetY(), b.GetY());
        float bottom = MathF.Min(a.GetBottom(), b.GetBottom());
        // Overlap is kept when right >= left, so rectangles that only touch give a zero-width or
        // zero-height result rather than Empty. (0,0,10,10) and (5,5,10,10) give (5,5,5,5);
        // (0,0,2,2) and (5,5,1,1) give Empty.
        if (right >= left && bottom >= top) {
            return new FloatRect(left, top, right - left, bottom - top);
        }
        return Empty;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect Inflate(FloatRect rect, float x, float y) {
        // Copying first leaves the argument untouched; the instance Inflate then changes only the
        // copy.
        FloatRect result = rect;
        result.Inflate(x, y);
        return result;
    }

    public static FloatRect Transform(FloatRect rect, Matrix3x2 matrix) {
        // TransformRect updates the by-value parameter in place, so only this method's copy
        // changes before it is returned.
        MatrixExtensions.TransformRect(in matrix, ref rect);
        return rect;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatRect Union(FloatRect a, FloatRect b) {
        // There is no empty check, so a zero-size rectangle still stretches the union: (0,0,2,2)
        // with (10,10,0,0) gives (0,0,10,10).
        float x = MathF.Min(a.GetX(), b.GetX());
        float right = MathF.Max(a.GetRight(), b.GetRight());
        float y = MathF.Min(a.GetY(), b.GetY());
        float bottom = MathF.Max(a.GetBottom(), b.GetBottom());
        return new FloatRect(x, y, right - x, bottom - y);
    }

    public void Deconstruct(out float x, out float y, out float width, out float height) {
        x = GetX();
        y = GetY();
        width = GetWidth();
        height = GetHeight();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void IntersectWith(FloatRect rect) {
        // The result is written back field by field; with no overlap the instance becomes Empty at
        // the origin.
        FloatRect intersection = Intersect(rect, this);
        SetX(intersection.GetX());
        SetY(intersection.GetY());
        SetWidth(intersection.GetWidth());
        SetHeight(intersection.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Inflate(float x, float y) {
        SetX(GetX() - x);
        SetY(GetY() - y);
        SetWidth(GetWidth() + 2f * x);
        SetHeight(GetHeight() + 2f * y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Inflate(FloatPoint size) {
        Inflate(size.GetX(), size.GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(float x, float y) {
        // Half-open test: the left and top edges are inside and the right and bottom edges are
        // outside, so (0,0,10,10) contains (0,0) but not (10,5).
        if (GetX() <= x && x < GetRight() && GetY() <= y) {
            return y < GetBottom();
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(Coordinate point) {
        return Contains(point.GetX(), point.GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(FloatRect rect) {
        // Inclusive on all four edges, so a rectangle contains itself.
        if (GetX() <= rect.GetX() && rect.GetRight() <= GetRight() && GetY() <= rect.GetY()) {
            return rect.GetBottom() <= GetBottom();
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IntersectsWith(FloatRect rect) {
        // Strict comparisons: rectangles that only share an edge do not intersect, although
        // Intersect returns a zero-width rectangle for them.
        if (rect.GetX() < GetRight() && GetX() < rect.GetRight() && rect.GetY() < GetBottom()) {
            return GetY() < rect.GetBottom();
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Offset(Coordinate offset) {
        Offset(offset.GetX(), offset.GetY());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Offset(float x, float y) {
        SetX(GetX() + x);
        SetY(GetY() + y);
    }

    public override int GetHashCode() {
        return HashCombiner.Combine(GetX(), GetY(), GetWidth(), GetHeight());
    }

    public override string ToString() {
        return ResourceStrings.GetString(-1865162349) + GetX() + ResourceStrings.GetString(-1865260512) + GetY() + ResourceStrings.GetString(-1865260523) + GetWidth() + ResourceStrings.GetString(-1865260538) + GetHeight() + ResourceStrings.GetString(-1865260426);
    }

    public override bool Equals(object obj) {
        if (obj is FloatRect) {
            FloatRect other = (FloatRect)obj;
            return Equals(other);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(FloatRect other) {
        // float.Equals treats NaN as equal to NaN, so == and != on rectangles follow that rule,
        // unlike a raw float comparison.
        if (GetX().Equals(other.GetX()) && GetY().Equals(other.GetY()) && GetWidth().Equals(other.GetWidth())) {
            return GetHeight().Equals(other.GetHeight());
        }
        return false;
    }
}
