/*
 * Immutable 8-bit RGBA color. It can be read from a stream in RGBA or BGRA byte order, written
 * back in RGBA order, and converted to and from ColorValue2.
 */
using System.IO;

internal readonly struct PixelColor
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte red;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte green;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte blue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte alpha;

	private PixelColor(byte red, byte green, byte blue, byte alpha)
	{
		this.red = red;
		this.green = green;
		this.blue = blue;
		this.alpha = alpha;
	}

	public byte GetRed()
	{
		return this.red;
	}

	public byte GetGreen()
	{
		return this.green;
	}

	public byte GetBlue()
	{
		return this.blue;
	}

	public static PixelColor ReadRgba(Stream stream)
	{
		int red = stream.ReadByte();
		int green = stream.ReadByte();
		int blue = stream.ReadByte();
		int alpha = stream.ReadByte();
		// At the end of the stream ReadByte returns -1, which the unchecked cast to byte turns
		// into 255.
		return new PixelColor((byte)red, (byte)green, (byte)blue, (byte)alpha);
	}

	public static PixelColor ReadBgra(Stream stream)
	{
		int blue = stream.ReadByte();
		int green = stream.ReadByte();
		int red = stream.ReadByte();
		int alpha = stream.ReadByte();
		// Only the read order differs. Write always emits red, green, blue, alpha, so a pixel read
		// as BGRA is written back as RGBA.
		return new PixelColor((byte)red, (byte)green, (byte)blue, (byte)alpha);
	}

	public void Write(Stream stream)
	{
		stream.WriteByte(this.GetRed());
		stream.WriteByte(this.GetGreen());
		stream.WriteByte(this.GetBlue());
		stream.WriteByte(this.alpha);
	}

	public override string ToString()
	{
		return $"{ResourceStrings.GetString(-1865221118)}{this.GetRed()}{ResourceStrings.GetString(-1865244128)}{this.GetGreen()}{ResourceStrings.GetString(-1865244128)}{this.GetBlue()}{ResourceStrings.GetString(-1865221033)}";
	}

	public static implicit operator ColorValue2(PixelColor color)
	{
		// The stored alpha is not passed on; the first argument is always 255.
		return new ColorValue2(255, color.GetRed(), color.GetGreen(), color.GetBlue());
	}

	public static implicit operator PixelColor(ColorValue2 color)
	{
		byte alpha; byte red; byte green; byte blue;
		if (color.TryGetArgb(out alpha, out red, out green, out blue))
		{
			return new PixelColor(red, green, blue, alpha);
		}

		// When TryGetArgb fails, the result is opaque black: red, green and blue are 0 and alpha
		// is 255.
		return new PixelColor(0, 0, 0, 255);
	}
}
