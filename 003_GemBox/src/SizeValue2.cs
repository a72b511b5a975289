/*
 * Value pair of a Length and a TabAlignment unit. Equals compares both parts, the operators
 * delegate to it, and the hash combines the Length hash with the unit's integer value.
 */
using System;
using System.Diagnostics;

internal struct SizeValue2 : IEquatable<SizeValue2> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GemBox.Spreadsheet.Drawing.Length length;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TabAlignment unit;

	internal SizeValue2(GemBox.Spreadsheet.Drawing.Length length, TabAlignment unit) {
		this.length = length;
		this.unit = unit;
	}

	public readonly GemBox.Spreadsheet.Drawing.Length Length() => length;

	public readonly TabAlignment Unit() => unit;

	/// <summary>
	/// A null provider makes string.Format use the current culture.
	/// </summary>
	public override string ToString() => string.Format(null, StringTable.GetLabel(-535512741), Length(), Unit());

	public bool Equals(SizeValue2 other) => Length() == other.Length() && Unit() == other.Unit();

	public override bool Equals(object obj) {
		if (obj is SizeValue2 other0)
			return Equals(other0);

		return false;
	}

	public override int GetHashCode() => HashBuilder.Combine(Length().GetHashCode(), (int)Unit());

	public static bool operator ==(SizeValue2 left, SizeValue2 right) => left.Equals(right);

	public static bool operator !=(SizeValue2 left, SizeValue2 right) => !(left == right);
}
