/*
 * Holds a rectangle as four 16-bit values, reads and writes them in field order through
 * StreamExtensions5, and converts implicitly to and from PreciseRect. Right and Bottom return the
 * stored width and height fields.
 */
using System;
using System.IO;

internal struct ShortRect
{
	private readonly short left;

	private readonly short top;

	private readonly short width;

	private readonly short height;

	internal ShortRect(short left, short top, short width, short height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

	public readonly short Left()
	{
		return this.left;
	}

	public readonly short Top()
	{
		return this.top;
	}

	public readonly short Right()
	{
		return this.width;
	}

	public readonly short Bottom()
	{
		return this.height;
	}

	/// <summary>
	/// Reads left, top, width and height in that order. Write emits the same order, so a written
	/// value reads back unchanged.
	/// </summary>
	public static ShortRect Read(Stream stream)
	{
		return new ShortRect(StreamExtensions5.ReadInt16(stream), StreamExtensions5.ReadInt16(stream), StreamExtensions5.ReadInt16(stream), StreamExtensions5.ReadInt16(stream));
	}

	public void Write(Stream stream)
	{
		StreamExtensions5.WriteInt16(stream, this.Left());
		StreamExtensions5.WriteInt16(stream, this.Top());
		StreamExtensions5.WriteInt16(stream, this.Right());
		StreamExtensions5.WriteInt16(stream, this.Bottom());
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898437039) + this.Left().ToString() + ResourceStrings.ResolveString(1898437567) + this.Top().ToString() + ResourceStrings.ResolveString(1898433959) + this.Right().ToString() + ResourceStrings.ResolveString(1898437567) + this.Bottom().ToString() + ResourceStrings.ResolveString(1898434009);
	}

	public static implicit operator PreciseRect(ShortRect rectangle)
	{
		// The stored width and height are passed as the third and fourth arguments.
		return new PreciseRect((double)rectangle.Left(), (double)rectangle.Top(), (double)rectangle.Right(), (double)rectangle.Bottom());
	}

	public static implicit operator ShortRect(PreciseRect rectangle)
	{
		// Math.Round here rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4, and each
		// result is then cast to short.
		return new ShortRect((short)Math.Round(rectangle.GetLeft()), (short)Math.Round(rectangle.GetTop()), (short)Math.Round(rectangle.GetWidth()), (short)Math.Round(rectangle.GetHeight()));
	}
}
