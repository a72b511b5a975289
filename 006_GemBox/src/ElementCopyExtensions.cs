/*
 * Copies all eight fields of an fkb value between its uint and byte forms, one field at a time.
 */
using System.Runtime.CompilerServices;

#nullable enable

internal static class ElementCopyExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void NarrowFrom(this ref fkb<uint> target, ref fkb<byte> source)
	{
		// Widening from byte to uint loses nothing.
		target.bbvb = (uint)source.bbvb;
		target.bbvc = (uint)source.bbvc;
		target.bbvd = (uint)source.bbvd;
		target.bbve = (uint)source.bbve;
		target.bbvf = (uint)source.bbvf;
		target.bbvg = (uint)source.bbvg;
		target.bbvh = (uint)source.bbvh;
		target.bbvi = (uint)source.bbvi;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void NarrowFrom(this ref fkb<byte> target, ref fkb<uint> source)
	{
		// Under C#'s default unchecked arithmetic, each value keeps only its low eight bits; for
		// example, 300 becomes 44.
		target.bbvb = (byte)source.bbvb;
		target.bbvc = (byte)source.bbvc;
		target.bbvd = (byte)source.bbvd;
		target.bbve = (byte)source.bbve;
		target.bbvf = (byte)source.bbvf;
		target.bbvg = (byte)source.bbvg;
		target.bbvh = (byte)source.bbvh;
		target.bbvi = (byte)source.bbvi;
	}
}
