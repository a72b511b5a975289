/*
 * Immutable integer rectangle kept as inclusive left, top, right and bottom edges, so width and
 * height count both edge pixels. The floating-point factories and the Bounds3 conversion round
 * each coordinate to the nearest integer. The stream methods read and write the four edges as
 * 32-bit integers in field order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal readonly struct IntRect
{
	private IntRect(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public int Left()
	{
		return this.left;
	}

	public int Top()
	{
		return this.top;
	}

	public int Right()
	{
		return this.right;
	}

	public int Bottom()
	{
		return this.bottom;
	}

	public int Width()
	{
		// Inclusive edges: left 2 and right 5 give a width of 4, and equal edges give 1.
		return this.Right() - this.Left() + 1;
	}

	public int Height()
	{
		return this.Bottom() - this.Top() + 1;
	}

	public cgn Size()
	{
		return cgn.aern(this.Width(), this.Height());
	}

	public static IntRect Create(int left, int top, int right, int bottom)
	{
		return new IntRect(left, top, right, bottom);
	}

	public static IntRect Create(float left, float top, float right, float bottom)
	{
		// Math.Round rounds ties to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
		return new IntRect((int)Math.Round(left), (int)Math.Round(top), (int)Math.Round(right), (int)Math.Round(bottom));
	}

	public static IntRect Create(double left, double top, double right, double bottom)
	{
		return new IntRect((int)Math.Round(left), (int)Math.Round(top), (int)Math.Round(right), (int)Math.Round(bottom));
	}

	public static IntRect Create(Bounds3 box, Vector2 multiplier)
	{
		// The horizontal values calc and cale are scaled by X, and the vertical cald and calf by
		// Y, before rounding.
		return IntRect.Create(box.calc() * multiplier.X, box.cald() * multiplier.Y, box.cale() * multiplier.X, box.calf() * multiplier.Y);
	}

	public static IntRect ReadFrom(Stream stream)
	{
		// C# evaluates arguments left to right, so the stream values are read as left, top, right
		// and bottom, matching WriteTo.
		return new IntRect(StreamExtensions.ReadInt32(stream), StreamExtensions.ReadInt32(stream), StreamExtensions.ReadInt32(stream), StreamExtensions.ReadInt32(stream));
	}

	public void WriteTo(Stream stream)
	{
		StreamExtensions.WriteInt32(stream, this.Left());
		StreamExtensions.WriteInt32(stream, this.Top());
		StreamExtensions.WriteInt32(stream, this.Right());
		StreamExtensions.WriteInt32(stream, this.Bottom());
	}

	public override string ToString()
	{
		return $"{"Left:"}{this.Left()}{"; Top:"}{this.Top()}{"; Width:"}{this.Width()}{"; Height:"}{this.Height()}{"; "}";
	}

	public static implicit operator Bounds3(IntRect rectangleInt)
	{
		// Bounds3 receives left, top and the inclusive width and height: edges 0 to 9 give a width
		// of 10.
		return new Bounds3((double)rectangleInt.Left(), (double)rectangleInt.Top(), (double)rectangleInt.Width(), (double)rectangleInt.Height());
	}

	public static implicit operator IntRect(Bounds3 box)
	{
		return new IntRect((int)Math.Round(box.calc()), (int)Math.Round(box.cald()), (int)Math.Round(box.cale()), (int)Math.Round(box.calf()));
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int bottom;
}
