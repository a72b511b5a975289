/*
 * An immutable integer point that can be built from ints, floats, doubles, vectors or page sizes.
 * It reads and writes itself as two Int32 values, x first, and converts implicitly to and from
 * Vector2 and PageSize. Conversions from floating values round with Math.Round.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal readonly struct IntPoint
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int x;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int y;

    private IntPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int GetHorizontal()
    {
        return x;
    }

    public int GetVertical()
    {
        return y;
    }

    public static IntPoint Create(int x, int y)
    {
        return new IntPoint(x, y);
    }

    public static IntPoint Create(float x, float y)
    {
        // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
        return new IntPoint((int)Math.Round(x), (int)Math.Round(y));
    }

    public static IntPoint Create(double x, double y)
    {
        return new IntPoint((int)Math.Round(x), (int)Math.Round(y));
    }

    public static IntPoint Create(Vector2 vector, Vector2 factor)
    {
        // Multiplies component-wise, then the implicit conversion rounds; (1.5, 2) × (3, 1) gives
        // (4.5, 2), which rounds to (4, 2).
        return vector * factor;
    }

    public static IntPoint Create(PageSize size, Vector2 factor)
    {
        // Unlike the other factories, this truncates toward zero instead of rounding, so 2.9
        // becomes 2.
        return new IntPoint((int)(size.arej() * factor.X), (int)(size.arel() * factor.Y));
    }

    public static IntPoint ReadFrom(Stream stream)
    {
        // Arguments are evaluated left to right, so the first Int32 read is x and the second is y,
        // matching WriteTo.
        return new IntPoint(StreamExtensions.ReadInt32(stream), StreamExtensions.ReadInt32(stream));
    }

    public void WriteTo(Stream stream)
    {
        StreamExtensions.WriteInt32(stream, GetHorizontal());
        StreamExtensions.WriteInt32(stream, GetVertical());
    }

    public override string ToString()
    {
        return StringTable.bvwc(-1060702172) + GetHorizontal() + StringTable.bvwc(-1060706604) + GetVertical() + StringTable.bvwc(-1060702148);
    }

    public static implicit operator Vector2(IntPoint point)
    {
        return new Vector2(point.GetHorizontal(), point.GetVertical());
    }

    public static implicit operator PageSize(IntPoint point)
    {
        return new PageSize(point.GetHorizontal(), point.GetVertical());
    }

    public static implicit operator IntPoint(Vector2 vector)
    {
        return new IntPoint((int)Math.Round(vector.X), (int)Math.Round(vector.Y));
    }

    public static implicit operator IntPoint(PageSize size)
    {
        return new IntPoint((int)Math.Round(size.arej()), (int)Math.Round(size.arel()));
    }
}
