/*
 * Immutable set of four single-precision edges, left, top, right and bottom, that reads and writes
 * itself as four little-endian floats in that order and converts implicitly to and from
 * ClipRegion.
 */
using System.Diagnostics;
using System.IO;

internal struct PageMargins2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float top;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float right;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float bottom;

	internal PageMargins2(float left, float top, float right, float bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public readonly float GetLeft() { return left; }
	public readonly float GetTop() { return top; }
	public readonly float GetRight() { return right; }
	public readonly float GetBottom() { return bottom; }

	public static PageMargins2 Read(Stream stream)
	{
		// Arguments are evaluated left to right, so the four reads fill left, top, right and
		// bottom in stream order; Write keeps the same order, 16 bytes in all, so a written value
		// reads back unchanged.
		return new PageMargins2(StreamExtensions.ReadSingleLE(stream),
			StreamExtensions.ReadSingleLE(stream),
			StreamExtensions.ReadSingleLE(stream),
			StreamExtensions.ReadSingleLE(stream));
	}
	public void Write(Stream stream)
	{
		StreamExtensions.WriteSingleLE(stream, this.GetLeft());
		StreamExtensions.WriteSingleLE(stream, this.GetTop());
		StreamExtensions.WriteSingleLE(stream, this.GetRight());
		StreamExtensions.WriteSingleLE(stream, this.GetBottom());
	}

	public override string ToString()
	{
		return "Underline [left=" + this.GetLeft() + ",top=" + this.GetTop()
				+ ",right=" + this.GetRight() + ",bottom=" + this.GetBottom() + "]";
	}
	public static implicit operator ClipRegion(PageMargins2 margins)
	{
		return new ClipRegion(margins.GetLeft(), margins.GetTop(), margins.GetRight(), margins.GetBottom());
	}
	public static implicit operator PageMargins2(ClipRegion region)
	{
		// Each edge is cast to float, so values wider than single precision are rounded.
		return new PageMargins2((float)region.GetLeft(), (float)region.GetTop(),
			(float)region.GetRight(), (float)region.GetBottom());
	}
}
