/*
 * Holds a horizontal and vertical density with a units byte, and converts it to and from a fixed
 * 9-byte big-endian record. Bytes 0–3 hold the horizontal value, bytes 4–7 the vertical value and
 * byte 8 the units. FromDensity builds a record from a density value, and Write emits exactly the
 * layout that Read parses.
 */
using System;
using System.Buffers.Binary;

internal readonly struct DensityInfo
{
    private readonly uint horizontal;
    private readonly uint vertical;
    private readonly byte units;

    public DensityInfo(uint horizontal, uint vertical, byte units)
    {
        this.horizontal = horizontal;
        this.vertical = vertical;
        this.units = units;
    }

    public uint GetHorizontal() => horizontal;

    public uint GetVertical() => vertical;

    public byte GetUnits() => units;

    /// <summary>
    /// The span must hold at least 9 bytes, or Slice or the indexer throws; any bytes past offset 8
    /// are ignored.
    /// </summary>
    public static DensityInfo Read(ReadOnlySpan<byte> span)
    {
        var horizontal = BinaryPrimitives.ReadUInt32BigEndian(span.Slice(0, 4));
        var vertical = BinaryPrimitives.ReadUInt32BigEndian(span.Slice(4, 4));
        var units = span[8];

        return new DensityInfo(horizontal, vertical, units);
    }

    /// <summary>
    /// Aspect-ratio densities get units 0 and keep their raw values. Every other kind gets units 1,
    /// with inch and centimeter kinds first passed through ajp.siu or ajp.sir. Math.Round sends
    /// halves to even, so 72.5 becomes 72 and 73.5 becomes 74.
    /// </summary>
    public static DensityInfo FromDensity(alk density)
    {
        byte units = 0;
        uint horizontal, vertical;
        switch (density.svq())
        {
            case hlt.AspectRatio:
                units = 0;
                horizontal = (uint)Math.Round(density.svm());
                vertical = (uint)Math.Round(density.svo());
                break;
            case hlt.PixelsPerInch:
                units = 1;
                horizontal = (uint)Math.Round(ajp.siu(density.svm()));
                vertical = (uint)Math.Round(ajp.siu(density.svo()));
                break;
            case hlt.PixelsPerCentimeter:
                units = 1;
                horizontal = (uint)Math.Round(ajp.sir(density.svm()));
                vertical = (uint)Math.Round(ajp.sir(density.svo()));
                break;
            default:
                units = 1;
                horizontal = (uint)Math.Round(density.svm());
                vertical = (uint)Math.Round(density.svo());
                break;
        }

        return new DensityInfo(horizontal, vertical, units);
    }

    /// <summary>
    /// Same layout as Read, so Read on a span filled by Write returns equal values; the span needs
    /// at least 9 bytes.
    /// </summary>
    public void Write(Span<byte> span)
    {
        BinaryPrimitives.WriteUInt32BigEndian(span.Slice(0, 4), GetHorizontal());
        BinaryPrimitives.WriteUInt32BigEndian(span.Slice(4, 4), GetVertical());
        span[8] = GetUnits();
    }
}
