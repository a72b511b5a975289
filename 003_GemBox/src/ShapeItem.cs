/// <summary>
/// Immutable pair of a StringOrNumber and a Segment with value semantics: two items are equal only
/// when both parts are equal, the hash combines both parts' hashes, and the operators and
/// object.Equals all go through the typed Equals. Text output passes each part's own formatted
/// text, with the same format and provider, into a two-argument format string from the string
/// table.
/// </summary>
internal readonly struct ShapeItem : System.IEquatable<ShapeItem>, System.IFormattable {
	public ShapeItem(StringOrNumber first, Segment second) {
		this.first = first;
		this.second = second;
	}

	public StringOrNumber GetFirst() {
		return first;
	}

	public Segment GetSecond() {
		return second;
	}

	public override int GetHashCode() {
		return HashBuilder.Combine<int, int>(GetFirst().GetHashCode(), GetSecond().GetHashCode());
	}

	public bool Equals(ShapeItem other) {
		// The second parts are compared only when the first parts already match.
		if (GetFirst().Equals(other.GetFirst())) {
			return GetSecond().Equals(other.GetSecond());
		}
		return false;
	}

	public override bool Equals(object obj) {
		// Null or any boxed value of another type compares unequal.
		if (obj is ShapeItem) {
			ShapeItem other = (ShapeItem)obj;
			return Equals(other);
		}
		return false;
	}

	public override string ToString() {
		// A null format and provider leave each part to use its default formatting and the current
		// culture.
		return ToString((string)null, (System.IFormatProvider)null);
	}

	public string ToString(string format, System.IFormatProvider formatProvider) {
		return string.Format(formatProvider, StringTable.GetLabel(-535385785), (object)GetFirst().ToString(format, formatProvider), (object)GetSecond().ToString(format, formatProvider));
	}

	public static bool operator ==(ShapeItem left, ShapeItem right) {
		return left.Equals(right);
	}

	public static bool operator !=(ShapeItem left, ShapeItem right) {
		return !(left == right);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly StringOrNumber first;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Segment second;
}
