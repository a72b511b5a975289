/*
 * Four 16-bit values stored as left, top, right and bottom, read and written in that order through
 * StreamExtensions6, with implicit conversions to and from Bounds.
 */
using System.Diagnostics;
using System.IO;

internal struct ShortRect
	{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short bottom;

	internal ShortRect(short left, short top, short right, short bottom)
		{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		}

	public readonly short GetLeft() => left;

	public readonly short GetTop() => top;

	public readonly short GetRight() => right;

	public readonly short GetBottom() => bottom;

	public static ShortRect Read(Stream stream) => new ShortRect(StreamExtensions6.ReadInt16(stream), StreamExtensions6.ReadInt16(stream), StreamExtensions6.ReadInt16(stream), StreamExtensions6.ReadInt16(stream));

	public void Write(Stream stream)
		{
		StreamExtensions6.WriteInt16(stream, GetLeft());
		StreamExtensions6.WriteInt16(stream, GetTop());
		StreamExtensions6.WriteInt16(stream, GetRight());
		StreamExtensions6.WriteInt16(stream, GetBottom());
		}

	/// <summary>
	/// The four values are interleaved with resource-table strings.
	/// </summary>
	public override string ToString() => $"{ResourceStrings.GetString(-1865221118)}{GetLeft()}{ResourceStrings.GetString(-1865244128)}{GetTop()}{ResourceStrings.GetString(-1865247704)}{GetRight()}{ResourceStrings.GetString(-1865244128)}{GetBottom()}{ResourceStrings.GetString(-1865222878)}";

	/// <summary>
	/// The four shorts fill the four Bounds constructor arguments in order; the reverse conversion
	/// reads X, Y, width and height into the same slots.
	/// </summary>
	public static implicit operator Bounds(ShortRect rect) => new Bounds(rect.GetLeft(), rect.GetTop(), rect.GetRight(), rect.GetBottom());

	/// <summary>
	/// Each value is rounded with Math.Round's default to-even rule before the cast, so 2.5 becomes
	/// 2 and 3.5 becomes 4.
	/// </summary>
	public static implicit operator ShortRect(Bounds bounds) => new ShortRect((short)System.Math.Round(bounds.GetX()), (short)System.Math.Round(bounds.GetY()), (short)System.Math.Round(bounds.GetWidth()), (short)System.Math.Round(bounds.GetHeight()));
	}
