/*
 * Immutable pair of ints read through X() and Y(), built from ints, rounded floats or doubles, or
 * scaled sizes. It is serialized as two Int32 values in X-then-Y order. Implicit conversions move
 * it to and from Vector2 and DoubleSize, rounding on the way in.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

/// <summary>
/// Represents discrete values in an ordered pair of integer numbers.
/// </summary>
internal readonly struct BoundedItem
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int _width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int _height;

    private BoundedItem(int width, int height)
    {
        _width = width;
        _height = height;
    }

    public int X() => _width;
    public int Y() => _height;

    public static BoundedItem Create(int width, int height) => new BoundedItem(width, height);

    /// <summary>
    /// Math.Round rounds halves to even, so (2.5, 3.5) becomes (2, 4).
    /// </summary>
    public static BoundedItem Create(float width, float height) => new BoundedItem((int)Math.Round((double)width), (int)Math.Round((double)height));

    public static BoundedItem Create(double width, double height) => new BoundedItem((int)Math.Round(width), (int)Math.Round(height));

    /// <summary>
    /// Multiplies component-wise; the implicit conversion from Vector2 then rounds.
    /// </summary>
    public static BoundedItem Create(Vector2 size, Vector2 scaleFactor) => (BoundedItem)(size * scaleFactor);

    /// <summary>
    /// Unlike the other overloads this one truncates toward zero: width 2.9 at scale 1 gives 2.
    /// </summary>
    public static BoundedItem Create(DoubleSize size, Vector2 scaleFactor) => new BoundedItem((int)(size.GetWidth() * scaleFactor.X), (int)(size.GetHeight() * scaleFactor.Y));

    /// <summary>
    /// Arguments are evaluated left to right, so the first Int32 read becomes X, matching the order
    /// Write uses.
    /// </summary>
    public static BoundedItem Read(Stream stream) => new BoundedItem(StreamExtensions5.ReadInt32(stream), StreamExtensions5.ReadInt32(stream));

    public void Write(Stream stream)
    {
        StreamExtensions5.WriteInt32(stream, X());
        StreamExtensions5.WriteInt32(stream, Y());
    }

    public override string ToString()
    {
        return $"{ResourceStrings.ResolveString(1898437039)}{X()}{ResourceStrings.ResolveString(1898437567)}{Y()}{ResourceStrings.ResolveString(1898437031)}";
    }

    public static implicit operator Vector2(BoundedItem size) => new Vector2(size.X(), size.Y());

    public static implicit operator DoubleSize(BoundedItem size) => new DoubleSize(size.X(), size.Y());

    public static implicit operator BoundedItem(Vector2 vector) => new BoundedItem((int)Math.Round(vector.X), (int)Math.Round(vector.Y));

    public static implicit operator BoundedItem(DoubleSize size) => new BoundedItem((int)Math.Round(size.GetWidth()), (int)Math.Round(size.GetHeight()));
}
