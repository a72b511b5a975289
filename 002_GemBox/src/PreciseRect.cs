/*
 * A double-precision rectangle stored as an origin plus width and height, with implicit
 * conversions to and from RectangleF, BoundsF, SKRect and WPF Rect. Any negative width marks the
 * rectangle as empty. The Empty value uses positive infinity for x and y and negative infinity for
 * both sizes, so min/max unions pass over it. The conversions, Equals, hashing and formatting map
 * every negative-width value to the empty form. The geometry methods change this mutable struct in
 * place, and static wrappers return modified copies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;
using System.Windows;
using System.Windows.Media;
using SkiaSharp;

internal struct PreciseRect :
    IEquatable<PreciseRect>,
    IFormattable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
                                   private double _x;
                                                                   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private double _y;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
                                   private double _width;
                                                                   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
private double _height;
public PreciseRect(double x, double y, double width, double height)
            {
                _x = x;
                _y = y;
                _width = width;
                _height = height;
            }
/// <summary>
/// When size.IsEmpty() is true, the whole value becomes Empty and location is ignored.
/// </summary>
public PreciseRect(Vector2 location, DoubleSize size)
            {
                if (size.IsEmpty())
                    this = Empty;
                else
                {
                _x = location.X;
                _y = location.Y;
                _width = size.GetWidth();
                _height = size.GetHeight();
                }
            }
/// <summary>
/// Accepts the corners in any order: (5,2) and (1,8) give x 1, y 2, width 4, height 6.
/// </summary>
public PreciseRect(Vector2 point1, Vector2 point2)
            {
                _x = Math.Min(point1.X, point2.X);
                _y = Math.Min(point1.Y, point2.Y);
                _width = Math.Max(Math.Max(point1.X, point2.X) - _x, 0d);
                _height = Math.Max(Math.Max(point1.Y, point2.Y) - _y, 0d);
            }
public PreciseRect(DoubleSize size)
            {
                if (size.IsEmpty())
                    this = Empty;
                else
                {
                _x = 0d;
                _y = 0d;
                _width = size.GetWidth();
                _height = size.GetHeight();
                }
            }
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
                                   public static readonly PreciseRect Unit = new PreciseRect(0, 0, 1, 1);
/// <summary>
/// The infinite origin and negative-infinite sizes make IsNegative true, and they let Union and
/// UnionOf pass over this value, because every Min and Max then picks the other operand.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
                                   public static readonly PreciseRect Empty = new PreciseRect { _x = double.PositiveInfinity, _y = double.PositiveInfinity, _width = double.NegativeInfinity, _height = double.NegativeInfinity };
public static implicit operator RectangleF(PreciseRect rect) =>
        rect.IsNegative() ? RectangleF.Empty : new RectangleF((float)rect._x, (float)rect._y, (float)rect._width, (float)rect._height);

public static implicit operator PreciseRect(RectangleF rect) => rect.IsEmpty ? Empty : new PreciseRect(rect.X, rect.Y, rect.Width, rect.Height);
public static implicit operator BoundsF(PreciseRect rect) => rect.IsNegative() ? BoundsF.akwg : new BoundsF((float)rect._x, (float)rect._y, (float)rect._width, (float)rect._height);

public static implicit operator PreciseRect(BoundsF rect) => rect.akwx() ? Empty : new PreciseRect(rect.akwl(), rect.akwn(), rect.akwp(), rect.akwr());
public double GetX() => _x;
public void SetX(double x) { _x = x; }
public double GetY() => _y;
public void SetY(double y) { _y = y; }
public double GetWidth() => _width;
public void SetWidth(double width) { _width = width; }
public double GetHeight() => _height;
public void SetHeight(double height) { _height = height; }
/// <summary>
/// Checks only the width, so a value with a negative height but a non-negative width is not treated
/// as empty here.
/// </summary>
public bool IsNegative() => _width < 0;
/// <summary>
/// Unlike IsNegative, this is also true for a zero width and for a zero or negative height.
/// </summary>
public bool IsDegenerate() => _width <= 0 || _height <= 0;
public Vector2 GetLocation() => GeometryHelpers.CreateVector(_x, _y);
public void SetLocation(Vector2 location)
            {
                _x = location.X;
                _y = location.Y;
            }
public DoubleSize GetSize() => IsNegative() ? DoubleSize.Empty : new DoubleSize(_width, _height);
public void SetSize(DoubleSize size)
            {
                if (size.IsEmpty())
                    this = Empty;
                else
                {
                _width = size.GetWidth();
                _height = size.GetHeight();
                }
            }
public double GetLeft() =>
        _x;
public double GetTop() =>
        _y;
/// <summary>
/// Gives negative infinity for empty values, so a Max over right edges never picks them.
/// </summary>
public double GetRight() =>
        IsNegative() ? double.NegativeInfinity : _x + _width;
public double GetBottom() =>
        IsNegative() ? double.NegativeInfinity : _y + _height;
public double GetCenterX() =>
        _x + _width / 2;
public double GetCenterY() =>
        _y + _height / 2;
public Vector2 GetCenter() => GeometryHelpers.CreateVector(GetCenterX(), GetCenterY());
public Vector2 GetTopLeft() => GeometryHelpers.CreateVector(GetLeft(), GetTop());
public Vector2 GetTopRight() => GeometryHelpers.CreateVector(GetRight(), GetTop());
public Vector2 GetBottomLeft() => GeometryHelpers.CreateVector(GetLeft(), GetBottom());
public Vector2 GetBottomRight() => GeometryHelpers.CreateVector(GetRight(), GetBottom());
public bool NearlyEquals(PreciseRect rect) =>
        !IsNegative() && !rect.IsNegative() && (_x - rect._x) < 0.001 && (_y - rect._y) < 0.001 && (rect._x + rect._width - _x - _width) < 0.001 && (rect._y + rect._height - _y - _height) < 0.001;
/// <summary>
/// Edges are inclusive, so a point on the right or bottom border counts as inside.
/// </summary>
public bool Contains(Vector2 point) => !IsNegative() && _x <= point.X && _y <= point.Y && (_x + _width) >= point.X && (_y + _height) >= point.Y;
/// <summary>
/// Rectangles that only touch along an edge count as intersecting, because every comparison is
/// inclusive.
/// </summary>
public bool Intersects(PreciseRect rect) =>
        !IsNegative() && !rect.IsNegative() && rect._x <= (_x + _width) && (rect._x + rect._width) >= _x && rect._y <= (_y + _height) && (rect._y + rect._height) >= _y;
/// <summary>
/// No overlap gives Empty; touching edges give a zero-width or zero-height result. Example:
/// (0,0,10,10) with (5,5,10,10) becomes (5,5,5,5).
/// </summary>
public void IntersectWith(PreciseRect rect)
            {
                if (!Intersects(rect))
                {
                    this = Empty;
                    return;
                }

                double x = Math.Max(_x, rect._x);
                double y = Math.Max(_y, rect._y);

                // Width and height use the old x and y, so they must be set before SetX and SetY
                // move the origin.
                SetWidth(Math.Max(Math.Min(_x + _width, rect._x + rect._width) - x, 0));
                SetHeight(Math.Max(Math.Min(_y + _height, rect._y + rect._height) - y, 0));

                SetX(x);
                SetY(y);
            }
public static PreciseRect Intersect(PreciseRect a, PreciseRect b) { a.IntersectWith(b); return a; }

public Matrix3x2 ToMatrix() => GeometryHelpers.CreateMatrix(_width, 0, 0, _height, _x, _y);
/// <summary>
/// factor is a fraction of the size: (0.5, 0.5) on (10, 20, 4, 6) gives (12, 23), the center.
/// </summary>
public Vector2 TransformPoint(Vector2 factor) => new Vector2((float)(_x + factor.X * _width), (float)(_y + factor.Y * _height));
public static PreciseRect Transform(PreciseRect rect, Matrix3x2 matrix)
            {
                MatrixExtensions.ApplyToDoubleBounds(matrix, ref rect);
                return rect;
            }
public void Offset(double offsetX, double offsetY)
            {
                SetX(GetX() + offsetX);
                SetY(GetY() + offsetY);
            }
public static PreciseRect Offset(PreciseRect rect, double offsetX, double offsetY)
            {
                rect.Offset(offsetX, offsetY);
                return rect;
            }
/// <summary>
/// Each side moves out by the amount, so the width grows by twice inflateX: (10,10,4,4) inflated by
/// 1 becomes (9,9,6,6). A size that would go negative is clamped to 0, while x and y keep their
/// shifted values.
/// </summary>
public void Inflate(double inflateX, double inflateY)
            {
                _x -= inflateX;
                _y -= inflateY;
                _width += inflateX;
                _width += inflateX;
                _height += inflateY;
                _height += inflateY;
                if (_width < 0) _width = 0;
                if (_height < 0) _height = 0;
            }
public static PreciseRect Inflate(PreciseRect rect, double inflateX, double inflateY)
            {
                rect.Inflate(inflateX, inflateY);
                return rect;
            }
public static PreciseRect Inflate(PreciseRect rect, double inflate)
            {
                return Inflate(rect, inflate, inflate);
            }
/// <summary>
/// Works like the scalar Inflate, but each edge moves by its own thickness: the width grows by left
/// + right and the height by top + bottom, then both clamp at 0.
/// </summary>
public void Inflate(EdgeThickness t)
            {
                _x -= t.GetLeft();
                _y -= t.GetTop();
                _width += t.GetLeft();
                _width += t.GetRight();
                _height += t.GetTop();
                _height += t.GetBottom();
                if (_width < 0) _width = 0;
                if (_height < 0) _height = 0;
            }
public static PreciseRect Inflate(PreciseRect rect, EdgeThickness t)
            {
                rect.Inflate(t);
                return rect;
            }
/// <summary>
/// Treats the thickness as fractions of the enlarged size and solves for that size. With left and
/// right 0.1, a width of 8 scales by 1/0.8 to 10, and x moves left by 0.1 * 10 = 1. For a positive
/// size, fractions summing to 1 or more make it infinite or negative and return false. At that
/// point width and height are already rescaled, while x and y are unchanged.
/// </summary>
public bool TryShrink(EdgeThickness t)
{
_width *= 1 / (1 - (t.GetLeft() + t.GetRight()));
_height *= 1 / (1 - (t.GetTop() + t.GetBottom()));
if (_width < 0 || double.IsPositiveInfinity(_width) || _height < 0 || double.IsPositiveInfinity(_height))
return false;
_x -= t.GetLeft() * _width;
_y -= t.GetTop() * _height;
return true;
}

/// <summary>
/// Tracks the outermost edges over all values. Empty entries never move them, because their left
/// and top are +infinity and their right and bottom are -infinity. With no values, or only empty
/// ones, left stays at double.MaxValue and the result is default, an all-zero rectangle rather than
/// Empty.
/// </summary>
internal static PreciseRect UnionOf(IEnumerable<PreciseRect> values) {
            double left = double.MaxValue;
            double top;
double right = double.MinValue;
            top = double.MaxValue;
            double bottom = double.MinValue;

        foreach (PreciseRect r in values)
        {
                    double thisLeft = r.GetLeft();
                    double thisRight = r.GetRight();
double thisTop = r.GetTop();
double thisBottom = r.GetBottom();

                    if (left > thisLeft) left = thisLeft;
                    if (right < thisRight) right = thisRight;
                    if (top > thisTop) top = thisTop;
                    if (bottom < thisBottom) bottom = thisBottom;
                }
        if (left == double.MaxValue)
                    return default;
        return new PreciseRect(left, top, right - left, bottom - top);
    }

/// <summary>
/// A union with Empty returns the other rectangle's bounds. Two Empty inputs give a width of
/// -infinity, which is empty again.
/// </summary>
internal PreciseRect Union(PreciseRect rect)
{
                double left = Math.Min(GetLeft(), rect.GetLeft());
                double top = Math.Min(GetTop(), rect.GetTop());
                double right = Math.Max(GetRight(), rect.GetRight());
                double bottom = Math.Max(GetBottom(), rect.GetBottom());

                return new PreciseRect(left, top, right - left, bottom - top);
            }
internal void AddToHash(ref HashCode hashCode)
            {
                // Empty values add nothing, so every negative-width rectangle contributes the
                // same, matching Equals.
                if (!IsNegative())
                {
                    hashCode.Add(GetX().GetHashCode());
                    hashCode.Add(GetY().GetHashCode());
                    hashCode.Add(GetWidth().GetHashCode());
                    hashCode.Add(GetHeight().GetHashCode());
                }
            }
/// <summary>
/// Returns 0 for every negative-width rectangle, in line with Equals treating all such values as
/// equal.
/// </summary>
public override int GetHashCode() =>
            IsNegative() ? 0 : HashCode.Combine(GetX().GetHashCode(), GetY().GetHashCode(), GetWidth().GetHashCode(), GetHeight().GetHashCode());
/// <summary>
/// Any two negative-width rectangles are equal here, whatever their other fields hold.
/// </summary>
public bool Equals(PreciseRect other)
            {
                if (!IsNegative())
                    return GetX().Equals(other.GetX()) && GetY().Equals(other.GetY())
                        && GetWidth().Equals(other.GetWidth()) && GetHeight().Equals(other.GetHeight());
                return other.IsNegative();
            }

/// <inheritdoc/>
            public override bool Equals(object? o) => o is PreciseRect other && Equals(other);
public override string ToString()
            {
                return ToString(null, null);
            }
/// <inheritdoc/>
            public string ToString(string? format, IFormatProvider? provider)
            {
                return !IsNegative()
                    ? GetLocation().ToString(format, provider) + " | " + GetSize().ToString(format, provider)
                    : "Empty";
            }
/// <summary>
/// Unlike Equals, this compares raw fields. Two empty values with different fields are unequal, and
/// a NaN field never compares equal.
/// </summary>
public static bool operator ==(PreciseRect r1, PreciseRect r2) =>
            r1.GetX() == r2.GetX() && r1.GetY() == r2.GetY() && r1.GetWidth() == r2.GetWidth() && r1.GetHeight() == r2.GetHeight();
public static bool operator !=(PreciseRect r1, PreciseRect r2) => !(r1 == r2);
/// <summary>
/// SKRect stores edges, so right and bottom come from GetRight and GetBottom, that is x + width and
/// y + height.
/// </summary>
public static implicit operator SKRect(PreciseRect r) => r.IsNegative() ? SKRect.Empty : new SKRect((float)r._x, (float)r._y, (float)r.GetRight(), (float)r.GetBottom());
public static implicit operator PreciseRect(SKRect r) => r.IsEmpty ? Empty : new PreciseRect(r.Left, r.Top, r.Width, r.Height);
public static implicit operator Rect(PreciseRect r) => r.IsNegative() ? Rect.Empty : new Rect(r._x, r._y, r._width, r._height);

        public static implicit operator PreciseRect(Rect r) => r.IsEmpty ? Empty : new PreciseRect(r.X, r.Y, r.Width, r.Height);
}
