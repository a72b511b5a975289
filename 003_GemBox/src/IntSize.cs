/*
 * Immutable integer width and height. It is built from ints, floats or doubles, converts
 * implicitly to and from ImageSize, and is read or written as two little-endian 32-bit values,
 * width first.
 */
using System;
using System.Diagnostics;
using System.IO;

internal readonly struct IntSize
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int height;

	private IntSize(int width, int height)
	{
		this.width = width;
		this.height = height;
	}

	public int GetWidth()
	{
		return width;
	}

	public int GetHeight()
	{
		return height;
	}

	public override string ToString()
	{
		return StringTable.GetLabel(-535625516) + GetWidth().ToString() + StringTable.GetLabel(-535621664) + GetHeight().ToString() + StringTable.GetLabel(-535623915);
	}

	public static IntSize Create(int width, int height)
	{
		return new IntSize(width, height);
	}

	public static IntSize Create(float width, float height)
	{
		// Math.Round rounds halves to even by default: 2.5 becomes 2 and 3.5 becomes 4.
		return new IntSize((int)Math.Round((double)width), (int)Math.Round((double)height));
	}

	public static IntSize Create(double width, double height)
	{
		return new IntSize((int)Math.Round(width), (int)Math.Round(height));
	}

	/// <summary>
	/// The read order must match Write: width first, then height.
	/// </summary>
	public static IntSize Read(Stream stream)
	{
		int width = StreamExtensions.ReadInt32LE(stream);
		int height = StreamExtensions.ReadInt32LE(stream);
		return new IntSize(width, height);
	}

	public void Write(Stream stream)
	{
		StreamExtensions.WriteInt32LE(stream, GetWidth());
		StreamExtensions.WriteInt32LE(stream, GetHeight());
	}

	/// <summary>
	/// Rounds the same way, so a round trip through IntSize drops fractions: an ImageSize width of
	/// 10.4 comes back as 10.
	/// </summary>
	public static implicit operator IntSize(ImageSize size)
	{
		return new IntSize((int)Math.Round(size.GetWidth()), (int)Math.Round(size.GetHeight()));
	}

	public static implicit operator ImageSize(IntSize size)
	{
		return new ImageSize(size.GetWidth(), size.GetHeight());
	}
}
