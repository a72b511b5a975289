/*
 * Holds one immutable set of four CMYK components behind the ColorValue4 indexer. Components are
 * served by index, compared with another color value and fed into a hash. Equality and hashing
 * both go through Comparers.Comparer2 and take the components in the same order.
 */
using System;

#nullable enable

internal sealed class CmykColorValues : ColorValue4
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double cyan;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double magenta;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double yellow;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double black;

	internal CmykColorValues(double cyan, double magenta, double yellow, double black)
	{
		this.cyan = cyan;
		this.magenta = magenta;
		this.yellow = yellow;
		this.black = black;
	}

	public override int GetCount() => 4;

	/// <summary>
	/// Indexes 0 to 3 map to cyan, magenta, yellow and black; any other index yields NaN instead of
	/// throwing.
	/// </summary>
	protected override double GetComponent(int index)
	{
		return index switch
		{
			0 => cyan,
			1 => magenta,
			2 => yellow,
			3 => black,
			_ => double.NaN,
		};
	}

	protected internal override bool ValuesEqual(ColorValue4 other)
	{
		// When the other value is also CMYK, the fields are compared directly. Otherwise its
		// components 0 to 3 are read through the indexer, so a different ColorValue4 holding the
		// same four numbers also compares equal.
		if (other is CmykColorValues cmykColorValues)
			return Comparers.Comparer2.Equals(cyan, cmykColorValues.cyan) && Comparers.Comparer2.Equals(magenta, cmykColorValues.magenta) && Comparers.Comparer2.Equals(yellow, cmykColorValues.yellow) && Comparers.Comparer2.Equals(black, cmykColorValues.black);
		return Comparers.Comparer2.Equals(cyan, other[0]) && Comparers.Comparer2.Equals(magenta, other[1]) && Comparers.Comparer2.Equals(yellow, other[2]) && Comparers.Comparer2.Equals(black, other[3]);
	}

	/// <summary>
	/// Adds the four component hashes in index order, the same order ValuesEqual compares them.
	/// </summary>
	public override void AddHashComponents(ref HashCode hash)
	{
		hash.Add(Comparers.Comparer2.GetHashCode(cyan));
		hash.Add(Comparers.Comparer2.GetHashCode(magenta));
		hash.Add(Comparers.Comparer2.GetHashCode(yellow));
		hash.Add(Comparers.Comparer2.GetHashCode(black));
	}
}
