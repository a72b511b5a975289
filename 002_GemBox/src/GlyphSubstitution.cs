/*
 * Reads up to eight signed 16-bit adjustment values from a reader, one for each flag set in a
 * Sequence format, and exposes them through getters. Values are read in a fixed order: the four
 * placements and advances, then their device counterparts. A value whose flag is clear is 0 and
 * consumes no bytes.
 */
using System.Diagnostics;

readonly struct GlyphSubstitution
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short xPlacement;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short yPlacement;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short xAdvance;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short yAdvance;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short xPlacementDevice;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short yPlacementDevice;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short xAdvanceDevice;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly short yAdvanceDevice;

    /// <summary>
    /// The read order is part of the binary layout. With only XPlacement and XAdvance set, the
    /// first short goes to xPlacement and the next to xAdvance, and the reader advances 4 bytes.
    /// </summary>
    public GlyphSubstitution(ByteReader reader, Sequence format)
    {
        xPlacement = (format & Sequence.XPlacement) != 0 ? reader.ReadInt16() : (short)0;
        yPlacement = (format & Sequence.YPlacement) != 0 ? reader.ReadInt16() : (short)0;
        xAdvance = (format & Sequence.XAdvance) != 0 ? reader.ReadInt16() : (short)0;
        yAdvance = (format & Sequence.YAdvance) != 0 ? reader.ReadInt16() : (short)0;
        xPlacementDevice = (format & Sequence.XPlacementDevice) != 0 ? reader.ReadInt16() : (short)0;
        yPlacementDevice = (format & Sequence.YPlacementDevice) != 0 ? reader.ReadInt16() : (short)0;
        xAdvanceDevice = (format & Sequence.XAdvanceDevice) != 0 ? reader.ReadInt16() : (short)0;
        yAdvanceDevice = (format & Sequence.YAdvanceDevice) != 0 ? reader.ReadInt16() : (short)0;
    }

    public short GetXPlacement()
    {
        return xPlacement;
    }

    public short GetYPlacement()
    {
        return yPlacement;
    }

    public short GetXAdvance()
    {
        return xAdvance;
    }

    public short GetYAdvance()
    {
        return yAdvance;
    }

    public short GetXPlacementDevice()
    {
        return xPlacementDevice;
    }

    public short GetYPlacementDevice()
    {
        return yPlacementDevice;
    }

    public short GetXAdvanceDevice()
    {
        return xAdvanceDevice;
    }

    public short GetYAdvanceDevice()
    {
        return yAdvanceDevice;
    }
}
