/*
 * Immutable four-byte color with value equality. ==, != and Equals all go through IsSameAs, which
 * compares every channel. GetHashCode combines the same four channels, so equal colors hash alike.
 */
using System;
using System.Diagnostics;

internal readonly struct ColorSource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte blue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte green;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte red;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte alpha;

	/// <summary>
	/// Arguments follow the field order blue, green, red, alpha, not RGBA; passing them in RGBA
	/// order silently swaps red and blue.
	/// </summary>
	internal ColorSource(byte blue, byte green, byte red, byte alpha) {
		this.blue = blue;
		this.green = green;
		this.red = red;
		this.alpha = alpha;
	}

	public static bool operator ==(ColorSource a, ColorSource b) => a.IsSameAs(b);
	public static bool operator !=(ColorSource a, ColorSource b) => !a.IsSameAs(b);

	public byte GetBlue() => blue;
	public byte GetGreen() => green;
	public byte GetRed() => red;
	public byte GetAlpha() => alpha;

	public override bool Equals(object o) => o is ColorSource a && IsSameAs(a);
	public bool IsSameAs(ColorSource a) => a.GetRed() == GetRed() && a.GetGreen() == GetGreen() && a.GetBlue() == GetBlue() && a.GetAlpha() == GetAlpha();
	public override int GetHashCode() => HashCode.Combine(GetRed(), GetGreen(), GetBlue(), GetAlpha());
}
