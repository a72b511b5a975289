/*
 * Applies a per-pair offset to one axis of a position, chosen by the flags read with the table.
 * Create reads and discards two header values, then reads the flags. It builds a kerning table for
 * format 0 and returns null for any other format.
 */
#nullable disable
using System.Numerics;

internal abstract class OffsetWriter
{
    private readonly AxisFlags _flags;

    protected abstract bool TryGetOffset (ushort first, ushort second, out short offset);

    public OffsetWriter (AxisFlags a)
    {
        _flags = a;
    }

    public static OffsetWriter Create (BigEndianReader a)
    {
        a.ReadEnumUInt16 ();
        a.ReadEnumUInt16 ();
        var b = AxisFlags.Read (a);

        if (b.GetFormat () == 0)
            return KerningTable.Read (a, in b);

        return null;
    }

    public bool ApplyOffset (ushort a, ushort b, ref Vector2 c)
    {
        if (TryGetOffset (a, b, out var d))
        {
            // The horizontal flag selects X, otherwise Y; the override flag replaces the
            // coordinate instead of adding to it.
            if (_flags.IsHorizontal ())
            {
                if (_flags.IsOverride ())
                    c.X = d;
                else
                    c.X += d;
            }
            else if (_flags.IsOverride ())
                c.Y = d;
            else
                c.Y += d;

            return true;
        }

        return false;
    }
}
