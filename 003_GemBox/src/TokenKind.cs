/*
 * Defines a closed set of two kinds, each carrying a name, an integer id and an XML string. FromId
 * scans GetAll linearly, so FromId(24) gives Double. An id outside the set, such as 2, throws
 * EncryptionException.
 */
using System;
using System.Collections.Generic;

internal readonly struct TokenKind {

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly string Name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly int Value;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly string XmlValue;

	TokenKind(string name, int value, string xmlValue) {

		this.Name = name;
		this.Value = value;
		this.XmlValue = xmlValue;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static TokenKind Single = new TokenKind("Single", 1, "continuous");

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static TokenKind Double = new TokenKind("Double", 24, "labelRange");

	public static TokenKind FromId(int value) {

		foreach (var option in GetAll())
			if (option.Value == value)
				return option;

		throw new EncryptionException("Unsupported report toolbar mode value.");
	}

	public static IEnumerable<TokenKind> GetAll() {

		yield return Single;
		yield return Double;
	}

	/// <summary>
	/// Two kinds are equal only when name, id and XML string all match. GetHashCode mixes the same
	/// three fields, so equal values hash alike.
	/// </summary>
	public static bool operator ==(TokenKind left, TokenKind right) => left.Name == right.Name && left.Value == right.Value && left.XmlValue == right.XmlValue;
	public static bool operator !=(TokenKind left, TokenKind right) => !(left == right);

	public bool IsEqualTo(TokenKind other) => this == other;

	public override bool Equals(object obj) {

		if (obj is TokenKind item)
			return this.IsEqualTo(item);

		return false;
	}

	public override int GetHashCode() {

		unchecked {
			// A null string contributes 0. The 397 multiplier spreads each field before the XOR,
			// and unchecked lets the product wrap instead of throwing.
			int hashCode = (this.Name != null ? this.Name.GetHashCode() : 0);
			hashCode = (hashCode * 397) ^ this.Value;
			hashCode = (hashCode * 397) ^ (this.XmlValue != null ? this.XmlValue.GetHashCode() : 0);
			return hashCode;
		}
	}
}
