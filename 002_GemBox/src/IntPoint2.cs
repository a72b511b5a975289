/// <summary>
/// Immutable pair of ints stored as column and row, compared by both values and usable as a hash
/// key.
/// </summary>
internal readonly struct IntPoint2 : System.IEquatable<IntPoint2> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int column;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int row;

	/// <summary>
	/// The first argument becomes the column and the second the row, whatever the parameter names
	/// suggest.
	/// </summary>
	public IntPoint2(int pageIndex, int glyphIndex) {
		column = pageIndex;
		row = glyphIndex;
	}

	public int GetColumn() {
		return column;
	}

	public int GetRow() {
		return row;
	}

	public override int GetHashCode() {
		// HashCode.Combine is order-sensitive, so (1,2) and (2,1) are unequal and usually hash
		// apart.
		return System.HashCode.Combine(GetColumn().GetHashCode(), GetRow().GetHashCode());
	}

	public bool Equals(IntPoint2 other) {
		return GetColumn() == other.GetColumn() && GetRow() == other.GetRow();
	}

	public override bool Equals(object obj) {
		return obj is IntPoint2 other && Equals(other);
	}

	public override string ToString() {
		// Both numbers are formatted with the invariant culture, so the text does not change with
		// the current locale.
		return $"{ResourceStrings.ResolveString(1898437039)}{GetColumn().ToString(provider: System.Globalization.CultureInfo.InvariantCulture)}{ResourceStrings.ResolveString(1898437567)}{GetRow().ToString(provider: System.Globalization.CultureInfo.InvariantCulture)}{ResourceStrings.ResolveString(1898437031)}";
	}
}
