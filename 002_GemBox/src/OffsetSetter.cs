/*
 * Reads a flags block and builds a source of per-point coordinate offsets, then applies those
 * offsets to points. Create skips two values and reads the flags; it returns the
 * PairKerningTable.ReadTable result when the bit depth is 0 and null otherwise. TryApplyOffset
 * asks the subclass for a delta and adjusts either X or Y according to the flags.
 */
using System.Numerics;

internal abstract class OffsetSetter
{
    private readonly ImageFlags2 flags;

    public OffsetSetter(ImageFlags2 context)
    {
        flags = context;
    }

    public static OffsetSetter Create(ByteReader reader)
    {
        reader.lar();
        reader.lar();

        ImageFlags2 context = ImageFlags2.ReadFlags(reader);

        if (context.GetBitDepth() == 0)
        {
            return PairKerningTable.ReadTable(reader, in context);
        }

        return null;
    }

    protected abstract bool ReadOffset(ushort contourIndex, ushort pointIndex, out short delta);

    /// <summary>
    /// GetIsAnimated() chooses X over Y, and GetIsPremultiplied() replaces the coordinate instead
    /// of adding to it. Example: point (10, 5), delta 3, with neither flag set, gives (10, 8).
    /// </summary>
    public bool TryApplyOffset(ushort contourIndex, ushort pointIndex, ref Vector2 point)
    {
        if (ReadOffset(contourIndex, pointIndex, out short delta))
        {
            if (flags.GetIsAnimated())
            {
                if (flags.GetIsPremultiplied()) point.X = delta;
                else point.X += delta;
            }
            else
            {
                if (flags.GetIsPremultiplied()) point.Y = delta;
                else point.Y += delta;
            }

            return true;
        }

        return false;
    }
}
