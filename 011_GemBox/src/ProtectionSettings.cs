/*
 * Holds an algorithm type, subtype, hash text, salt, a sealed value and a raw size, with -1
 * meaning unset for the numeric fields. The validating setters call EnsureNotSealed, which throws
 * once SetSealedValue has stored a non-negative value. Type and subtype can also be set together
 * through a PdfVersion via ValueExtensions.
 */
using System;

internal sealed class ProtectionSettings {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int algorithmType = -1;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int subType = -1;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string hashText;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string salt;
	/// <summary>
	/// Any value of 0 or more freezes the setters that call EnsureNotSealed.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private long sealedValue = -1;
	internal ProtectionSettings() {
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly string DefaultSalt = new string(new char[] { '\u0080', '\u0080', '\u0080', '\u0080' });
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private long rawSize = -1;
	internal PdfVersion ToVersionRange() {
		return ValueExtensions.Combine(GetAlgorithmType(), GetSubType());
	}
	public void SetVersionRange(PdfVersion version) {
		// The type is set before the subtype because subtype validation depends on the current
		// type.
		ValueExtensions.Split(version, out int type, out int sub);
		SetAlgorithmType(type);
		SetSubType(sub);
	}
	public int GetAlgorithmType() {
		return algorithmType;
	}
	public void SetAlgorithmType(int value) {
		EnsureNotSealed();
		// Only 1 and 2 are accepted. Anything else throws without changing the stored type.
		if (value == 1 || value == 2) {
			algorithmType = value;
		} else {
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061119185), value, RangeFormatter.bqkw(1, 2));
		}
	}
	public int GetSubType() {
		return subType;
	}
	public void SetSubType(int value) {
		EnsureNotSealed();
		// With the type still unset at -1, no case matches and the value is silently ignored. Type
		// 1 allows 0–7, and type 2 allows only 0.
		switch (GetAlgorithmType()) {
		case 1: {
			if (value >= 0 && value <= 7) {
				subType = value;
			} else {
				throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061119198), value, RangeFormatter.bqkw(0, 7));
			}
			break;
		}
		case 2: {
			if (value == 0) {
				subType = value;
			} else {
				throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061119179), value, RangeFormatter.bqku(0));
			}
			break;
		}
		}
	}
	public string GetHashText() {
		// Explicit hash text wins. Otherwise, when both type and subtype are set, they are
		// formatted with the invariant culture. If not, it returns an empty string.
		if (hashText != null) {
			return hashText;
		}
		if (algorithmType > 0 && subType >= 0) {
			return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, StringTable.bvwc(-1061119224), algorithmType, subType);
		}
		return string.Empty;
	}
	internal void SetHashText(string value) {
		EnsureNotSealed();
		hashText = value;
	}
	public string GetSaltOrDefault() {
		return salt ?? DefaultSalt;
	}
	public void SetSalt(string value) {
		EnsureNotSealed();
		// Null or empty skips validation and is stored as given; a null salt makes
		// GetSaltOrDefault return the four-character default. Any other value needs at least 4
		// characters, each in 128–255. For example, a three-character string throws on length
		// before the characters are checked.
		if (!string.IsNullOrEmpty(value)) {
			if (value.Length < 4) {
				throw new ArgumentException(RangeFormatter.bqkp(4), StringTable.bvwc(-1061119206));
			}
			for (int i = 0; i < value.Length; ++i) {
				if (value[i] < 128 || value[i] > 255) {
					throw new ArgumentException(RangeFormatter.bqko(128, 255), StringTable.bvwc(-1061119123));
				}
			}
		}
		salt = value;
	}
	public long GetSealedValue() {
		return sealedValue;
	}
	/// <summary>
	/// Sealing does not itself call EnsureNotSealed, so the value can be replaced later, and -1
	/// lifts the freeze. A non-null hashText or salt is re-read through its getter, which returns
	/// the stored value.
	/// </summary>
	internal void SetSealedValue(long value) {
		sealedValue = value;
		if (hashText != null) {
			hashText = GetHashText();
		}
		if (salt != null) {
			salt = GetSaltOrDefault();
		}
	}
	public void SetRawSize(long value) {
		rawSize = value;
	}
	public override string ToString() {
		return StringTable.bvwc(-1060874680) + GetHashText();
	}
	private void EnsureNotSealed() {
		if (sealedValue >= 0) {
			throw new InvalidOperationException(StringTable.bvwc(-1061119136));
		}
	}
	/// <summary>
	/// Applies the same rules as SetSalt but returns false instead of throwing. Unlike SetSalt, it
	/// also rejects null or empty.
	/// </summary>
	internal static bool IsValidSalt(string value) {
		if (string.IsNullOrEmpty(value)) {
			return false;
		}
		if (value.Length < 4) {
			return false;
		}
		for (int i = 0; i < value.Length; ++i) {
			if (value[i] < 128 || value[i] > 255) {
				return false;
			}
		}
		return true;
	}
}
