/*
 * PixelFormat is an immutable pairing of a color type and a bit depth, compared on both fields.
 * Channel counts come from a fixed table indexed by the numeric value of ColorType, and bits per
 * pixel are derived from that count. The palette and alpha tests read individual bits of the
 * ColorType value.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal readonly struct PixelFormat : IEquatable<PixelFormat>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly ColorType ColorType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int BitDepth;

	public PixelFormat(ColorType colorType, int bitDepth)
	{
		ColorType = colorType;
		BitDepth = bitDepth;
	}

	/// <summary>
	/// This has the same effect as the other constructor; only the order of the parameters differs.
	/// </summary>
	public PixelFormat(int bitDepth, ColorType colorType)
	{
		ColorType = colorType;
		BitDepth = bitDepth;
	}

	/// <summary>
	/// The table has seven entries, so a ColorType whose numeric value lies outside 0 to 6 makes
	/// GetChannelCount throw IndexOutOfRangeException.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] channelCounts = new int[7] { 1, 0, 3, 1, 2, 0, 4 };

	public int GetChannelCount()
	{
		return channelCounts[(int)ColorType];
	}

	/// <summary>
	/// This multiplies the channel count by the depth. A ColorType with numeric value 6 reads 4
	/// channels, so a depth of 16 gives 64 bits.
	/// </summary>
	public int GetBitsPerPixel()
	{
		return GetChannelCount() * BitDepth;
	}

	/// <summary>
	/// This tests only bit 0 of the numeric ColorType value.
	/// </summary>
	public bool HasPalette()
	{
		return ((int)ColorType & 1) != 0;
	}

	/// <summary>
	/// This ANDs the value with GreyscaleWithAlpha's numeric value, so any color type that shares a
	/// bit with it reports alpha.
	/// </summary>
	public bool HasAlpha()
	{
		return (ColorType & ColorType.GreyscaleWithAlpha) != 0;
	}

	public override bool Equals(object obj)
	{
		if (obj is PixelFormat)
		{
			PixelFormat other = (PixelFormat)obj;
			return Equals(other);
		}
		return false;
	}

	public bool Equals(PixelFormat other)
	{
		if (ColorType == other.ColorType)
		{
			return BitDepth == other.BitDepth;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine((int)ColorType, BitDepth);
	}

	public override string ToString()
	{
		return ColorType.ToString() + StringTable.GetLabel(-535622646) + BitDepth.ToString(CultureInfo.InvariantCulture);
	}

	public static bool operator ==(PixelFormat a, PixelFormat b)
	{
		if (a.ColorType == b.ColorType)
		{
			return a.BitDepth == b.BitDepth;
		}
		return false;
	}

	public static bool operator !=(PixelFormat a, PixelFormat b)
	{
		if (a.ColorType == b.ColorType)
		{
			return a.BitDepth != b.BitDepth;
		}
		return true;
	}
}
