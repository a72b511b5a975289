/*
 * A rectangle of four floats stored as left, top, width and height, with sequential memory layout.
 * Read and Write move the four values through a stream as singles in that same order. Implicit
 * conversions move values to and from PreciseRect.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct FloatQuad
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float top;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float height;

	internal FloatQuad(float left, float top, float width, float height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// First through Fourth return left, top, width and height in that order; Write and ToString
	/// depend on this order.
	/// </summary>
	public readonly float First()
	{
		return this.left;
	}

	public readonly float Second()
	{
		return this.top;
	}

	public readonly float Third()
	{
		return this.width;
	}

	public readonly float Fourth()
	{
		return this.height;
	}

	public static FloatQuad Read(System.IO.Stream stream)
	{
		// C# evaluates arguments left to right, so the four singles are read as left, top, width,
		// height, which matches the order Write uses.
		return new FloatQuad(StreamExtensions5.ReadSingle(stream), StreamExtensions5.ReadSingle(stream), StreamExtensions5.ReadSingle(stream), StreamExtensions5.ReadSingle(stream));
	}

	public void Write(System.IO.Stream stream)
	{
		StreamExtensions5.WriteSingle(stream, this.First());
		StreamExtensions5.WriteSingle(stream, this.Second());
		StreamExtensions5.WriteSingle(stream, this.Third());
		StreamExtensions5.WriteSingle(stream, this.Fourth());
	}

	public override string ToString()
	{
		return $"{ResourceStrings.ResolveString(1898437039)}{this.First()}{ResourceStrings.ResolveString(1898437567)}{this.Second()}{ResourceStrings.ResolveString(1898433959)}{this.Third()}{ResourceStrings.ResolveString(1898437567)}{this.Fourth()}{ResourceStrings.ResolveString(1898434009)}";
	}

	public static implicit operator PreciseRect(FloatQuad rectangle)
	{
		return new PreciseRect(rectangle.First(), rectangle.Second(), rectangle.Third(), rectangle.Fourth());
	}

	/// <summary>
	/// Each value is narrowed to float, so precision beyond float is lost, and a PreciseRect
	/// converted to FloatQuad and back may not equal the original.
	/// </summary>
	public static implicit operator FloatQuad(PreciseRect rectangle)
	{
		return new FloatQuad((float) rectangle.GetLeft(), (float) rectangle.GetTop(), (float) rectangle.GetWidth(), (float) rectangle.GetHeight());
	}
}
