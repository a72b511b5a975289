/*
 * Holds an immutable whole-number point in pixel space and converts it to and from floats,
 * doubles, Vector2 and SizeD. Most floating inputs are rounded with Math.Round, which rounds
 * halves to even, so 2.5 becomes 2 and 3.5 becomes 4. The SizeD-with-scale factory truncates
 * instead. ReadFrom and WriteTo use the same layout, X then Y, each as an Int32 through
 * StreamExtensions6, so a point that is written reads back unchanged.
 */
using System;
using System.IO;
using System.Numerics;

internal readonly struct PixelPoint
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int x;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int y;

    private PixelPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int GetPixelX()
    {
        return this.x;
    }

    public int GetPixelY()
    {
        return this.y;
    }

    public static PixelPoint Create(int x, int y)
    {
        return new PixelPoint(x, y);
    }

    public static PixelPoint Create(float x, float y)
    {
        return new PixelPoint((int)Math.Round(x), (int)Math.Round(y));
    }

    public static PixelPoint Create(double x, double y)
    {
        return new PixelPoint((int)Math.Round(x), (int)Math.Round(y));
    }

    public static PixelPoint Create(Vector2 point, Vector2 scale)
    {
        // The vectors are multiplied component by component and then converted through the
        // implicit Vector2 operator, so the result is rounded: (1.5, 2) times (3, 1) gives (4.5,
        // 2), which becomes (4, 2).
        return (PixelPoint)(point * scale);
    }

    public static PixelPoint Create(SizeD size, Vector2 scale)
    {
        // This cast truncates toward zero instead of rounding: a width of 2.9 at scale 1 gives 2,
        // while the SizeD conversion operator gives 3.
        return new PixelPoint((int)(size.GetWidth() * scale.X), (int)(size.GetHeight() * scale.Y));
    }

    public static PixelPoint ReadFrom(Stream stream)
    {
        // C# evaluates arguments left to right, so X is read before Y, which matches the order
        // that WriteTo writes them.
        return new PixelPoint(StreamExtensions6.ReadInt32(stream), StreamExtensions6.ReadInt32(stream));
    }

    public void WriteTo(Stream stream)
    {
        StreamExtensions6.WriteInt32(stream, this.GetPixelX());
        StreamExtensions6.WriteInt32(stream, this.GetPixelY());
    }

    public override string ToString()
    {
        // The 4 and the 2 are only capacity hints for the literal characters and the two formatted
        // values. The literal text comes from ResourceStrings.
        var h = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(4, 2);
        h.AppendLiteral(ResourceStrings.GetString(-1865221118));
        h.AppendFormatted(this.GetPixelX());
        h.AppendLiteral(ResourceStrings.GetString(-1865244128));
        h.AppendFormatted(this.GetPixelY());
        h.AppendLiteral(ResourceStrings.GetString(-1865221033));
        return h.ToStringAndClear();
    }

    public static implicit operator Vector2(PixelPoint point)
    {
        // Widening to float is exact for coordinates up to 2^24 in magnitude.
        return new Vector2(point.GetPixelX(), point.GetPixelY());
    }

    public static implicit operator SizeD(PixelPoint point)
    {
        return new SizeD(point.GetPixelX(), point.GetPixelY());
    }

    public static implicit operator PixelPoint(Vector2 vector)
    {
        return new PixelPoint((int)Math.Round(vector.X), (int)Math.Round(vector.Y));
    }

    public static implicit operator PixelPoint(SizeD size)
    {
        return new PixelPoint((int)Math.Round(size.GetWidth()), (int)Math.Round(size.GetHeight()));
    }
}
