/*
 * Immutable rectangle of four 16-bit values (left, top, width and height), read and written as
 * little-endian Int16 in that order, eight bytes in all. It converts implicitly to ClipRegion and
 * back.
 */
using System.Diagnostics;

internal readonly struct Int16Rect {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short top;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short height;

	internal Int16Rect(short left, short top, short width, short height) {
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

	public short Left() => left;

	public short Top() => top;

	public short Width() => width;

	public short Height() => height;

	public static Int16Rect ReadFrom(System.IO.Stream stream) => new Int16Rect(StreamExtensions.ReadInt16LE(stream), StreamExtensions.ReadInt16LE(stream), StreamExtensions.ReadInt16LE(stream), StreamExtensions.ReadInt16LE(stream));

	public void WriteTo(System.IO.Stream a) {
		StreamExtensions.WriteInt16LE(a, Left());
		StreamExtensions.WriteInt16LE(a, Top());
		StreamExtensions.WriteInt16LE(a, Width());
		StreamExtensions.WriteInt16LE(a, Height());
	}

	public override string ToString() => StringTable.GetLabel(-535621360) + Left() + StringTable.GetLabel(-535621664) + Top() + StringTable.GetLabel(-535616248) + Width() + StringTable.GetLabel(-535621664) + Height() + StringTable.GetLabel(-535623915);

	/// <summary>
	/// Widening each short to ClipRegion's coordinates loses nothing.
	/// </summary>
	public static implicit operator ClipRegion(Int16Rect t) => new ClipRegion(t.Left(), t.Top(), t.Width(), t.Height());

	/// <summary>
	/// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4 before the cast to
	/// short.
	/// </summary>
	public static implicit operator Int16Rect(ClipRegion mt) => new Int16Rect((short)System.Math.Round(mt.zpb()), (short)System.Math.Round(mt.zpc()), (short)System.Math.Round(mt.zor()), (short)System.Math.Round(mt.zot()));
}
