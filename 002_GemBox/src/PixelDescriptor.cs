/*
 * A value pair of a color type and a bit count per channel, with equality, hashing and a text
 * form. The channel count comes from a table indexed by the color type's numeric value, and bits
 * per pixel is that count times Bits.
 */
using System;
using System.Globalization;

internal readonly struct PixelDescriptor : IEquatable<PixelDescriptor>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ColorType2 Format;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Bits;

    public PixelDescriptor(ColorType2 format, int bits)
    {
        Format = format;
        Bits = bits;
    }

    /// <summary>
    /// Same result as the other constructor, with the arguments in the opposite order.
    /// </summary>
    public PixelDescriptor(int bits, ColorType2 format)
    {
        Format = format;
        Bits = bits;
    }

    /// <summary>
    /// Indexed by the format's byte value, so a format with value 2 gives 3 channels (24 bits per
    /// pixel at 8 bits), and values above 6 throw.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly int[] channelCounts = new int[] { 1, 0, 3, 1, 2, 0, 4 };

    public int GetChannelCount()
    {
        return channelCounts[(byte)Format];
    }

    public int GetBitsPerPixel()
    {
        return GetChannelCount() * Bits;
    }

    /// <summary>
    /// Tests only bit 0 of the format's numeric value.
    /// </summary>
    public bool HasColor()
    {
        return ((byte)Format & 1) != 0;
    }

    /// <summary>
    /// True when the format shares any bit with GreyscaleWithAlpha.
    /// </summary>
    public bool HasAlphaChannel()
    {
        return (Format & ColorType2.GreyscaleWithAlpha) != 0;
    }

    public override bool Equals(object obj)
    {
        return obj is PixelDescriptor other && Equals(other);
    }

    public bool Equals(PixelDescriptor other)
    {
        return Format == other.Format && Bits == other.Bits;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine((int)(byte)Format, Bits);
    }

    public override string ToString()
    {
        // The format name and the invariant-culture bit count, joined by a resolved separator.
        return Format.ToString() + ResourceStrings.ResolveString(1898437289) + Bits.ToString(CultureInfo.InvariantCulture);
    }

    public static bool operator ==(PixelDescriptor left, PixelDescriptor right)
    {
        return left.Format == right.Format && left.Bits == right.Bits;
    }

    public static bool operator !=(PixelDescriptor left, PixelDescriptor right)
    {
        return left.Format != right.Format || left.Bits != right.Bits;
    }
}
