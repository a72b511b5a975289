using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal sealed class FixedVector3
{
    /// <summary>
    /// Size is the byte length that WriteTo produces: three 4-bit-wide int fields of 4 bytes each.
    /// </summary>
    public static readonly int Size;
    public int X;
    public int Y;
    public int Z;

    static FixedVector3()
    {
        Size = 12;
    }

    public FixedVector3(int x, int y, int z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    /// <summary>
    /// Converts to 16.16 fixed point, rounding half up. For example, 1.5 becomes 98304 and -0.5
    /// becomes -32768, because floor(-32767.5) is -32768. Values outside the int range give an
    /// unspecified result when cast.
    /// </summary>
    public static int ToFixed(double value)
    {
        return (int)(Math.Floor(value * 65536d + 0.5));
    }

    /// <summary>
    /// This is the inverse of ToFixed, apart from rounding. For example, 98304 gives 1.5.
    /// </summary>
    public static double FromFixed(int value)
    {
        return value / 65536d;
    }

    /// <summary>
    /// Writes X, Y and Z in that order as little-endian 32-bit integers, 12 bytes in total, which
    /// matches Size. The writers are never disposed, so the stream stays open.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        new BinaryWriter(stream).Write(X);
        new BinaryWriter(stream).Write(Y);
        new BinaryWriter(stream).Write(Z);
    }

    public override String ToString()
    {
        return ResourceStrings.ResolveString(1898434001) + X.ToString() + ResourceStrings.ResolveString(1898437567) + Y.ToString() + ResourceStrings.ResolveString(1898437567) + Z.ToString() + ResourceStrings.ResolveString(1898434009);
    }
}
