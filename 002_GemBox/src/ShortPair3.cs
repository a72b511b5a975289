using System.Diagnostics;

/// <summary>
/// Represents a 32-bit version number. The initial integer part of the number X.Y
/// is stored in the most significant 16 bits of the Fixed (highword)
/// and the remainder, the fractional part Y, is stored in the least significant 16 bits
/// of Fixed (lowword).
/// </summary>
internal struct ShortPair3 {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public short IntegerPart;

	/// <summary>
	/// Unsigned, unlike IntegerPart, so the fraction spans 0 to 65535 and never carries a sign.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ushort FractionalPart;
}
