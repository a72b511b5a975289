/*
 * Immutable rectangle of four 16-bit edges. It is serialized as left, top, right, bottom through
 * StreamExtensions' Int16 helpers, formatted as text with StringTable separators, and converted
 * implicitly to and from Bounds3.
 */
using System;
using System.Diagnostics;
using System.IO;

internal struct ShortRectangle
{

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short left;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short top;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short right;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short bottom;

    internal ShortRectangle(short left, short top, short right, short bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public readonly short GetLeft()
    {
        return left;
    }

    public readonly short GetTop()
    {
        return top;
    }

    public readonly short GetRight()
    {
        return right;
    }

    public readonly short GetBottom()
    {
        return bottom;
    }

    public static ShortRectangle ReadFrom(Stream stream)
    {
        // C# evaluates arguments left to right, so the four reads fill left, top, right and bottom
        // in stream order.
        return new ShortRectangle(StreamExtensions.ReadInt16(stream), StreamExtensions.ReadInt16(stream), StreamExtensions.ReadInt16(stream), StreamExtensions.ReadInt16(stream));
    }

    public void WriteTo(Stream stream)
    {
        // Uses the same order as ReadFrom, so a rectangle written here reads back with equal
        // edges.
        StreamExtensions.WriteInt16(stream, GetLeft());
        StreamExtensions.WriteInt16(stream, GetTop());
        StreamExtensions.WriteInt16(stream, GetRight());
        StreamExtensions.WriteInt16(stream, GetBottom());
    }

    public override string ToString()
    {
        // The same separator text follows left and right, and a different one follows top.
        return StringTable.GetString(-1060702172) + GetLeft().ToString()
            + StringTable.GetString(-1060706604) + GetTop().ToString()
            + StringTable.GetString(-1060713412) + GetRight().ToString()
            + StringTable.GetString(-1060706604) + GetBottom().ToString()
            + StringTable.GetString(-1060704735);
    }

    public static implicit operator Bounds3(ShortRectangle rectangle)
    {
        return new Bounds3(rectangle.GetLeft(), rectangle.GetTop(), rectangle.GetRight(), rectangle.GetBottom());
    }

    public static implicit operator ShortRectangle(Bounds3 bounds)
    {
        // Each edge goes through Math.Round, whose default rounds midpoints to even (2.5 becomes
        // 2, 3.5 becomes 4), before the cast to short. A Bounds3 with fractional edges therefore
        // does not round-trip exactly.
        return new ShortRectangle((short)Math.Round(bounds.GetLeft()), (short)Math.Round(bounds.GetTop()), (short)Math.Round(bounds.GetRight()), (short)Math.Round(bounds.GetBottom()));
    }

}
