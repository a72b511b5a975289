/// <summary>
/// Static helpers over code points held as uint. They include range tests, lookup tables,
/// branch-free UTF-16 and UTF-8 length counts, and surrogate pair packing and unpacking. Nearly
/// every range test goes through IsInRange, which replaces two comparisons with one unsigned
/// subtraction. The Assert methods are compiled only when DEBUG is defined.
/// </summary>
internal static class UnicodeUtility {
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsAscii(uint codePoint) {
		return codePoint <= 127;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsBmp(uint codePoint) {
		return codePoint <= 65535u;
	}

	public static uint GetVerticalForm(uint codePoint) {
		// Dispatches first on the 256-value block (codePoint >> 8) and then on the exact value; 0
		// means no mapping. For example, 8230 >> 8 is 32, and that block maps 8230 to 65049.
		switch (codePoint >> 8) {
		default:
			return 0u;
		case 254:
			if (codePoint == 65103) {
				return 65076u;
			}
			return 0u;
		case 32:
			switch (codePoint) {
			default:
				return 0u;
			case 8211:
				return 65074u;
			case 8212:
				return 65073u;
			case 8229:
				return 65072u;
			case 8230:
				return 65049u;
			}
		case 48:
			switch (codePoint) {
			default:
				return 0u;
			case 12289:
				return 65041u;
			case 12290:
				return 65042u;
			case 12296:
				return 65087u;
			case 12297:
				return 65088u;
			case 12298:
				return 65085u;
			case 12299:
				return 65086u;
			case 12300:
				return 65089u;
			case 12301:
				return 65090u;
			case 12302:
				return 65091u;
			case 12303:
				return 65092u;
			case 12304:
				return 65083u;
			case 12305:
				return 65084u;
			case 12308:
				return 65081u;
			case 12309:
				return 65082u;
			case 12310:
				return 65047u;
			case 12311:
				return 65048u;
			}

		case 255:
			switch (codePoint) {
			default:
				return 0u;
			case 65281:
				return 65045u;
			case 65288:
				return 65077u;
			case 65289:
				return 65078u;
			case 65292:
				return 65040u;
			case 65306:
				return 65043u;
			case 65307:
				return 65044u;
			case 65311:
				return 65046u;
			case 65339:
				return 65095u;
			case 65341:
				return 65096u;
			case 65343:
				return 65075u;
			case 65371:
				return 65079u;
			case 65373:
				return 65080u;
			}
		}

	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsEastAsian(uint codePoint) {
		// Inclusive ranges are tried in turn, and the first match returns true.
		if (IsInRange(codePoint, 12352u, 12447u)) {
			return true;
		}
		if (IsInRange(codePoint, 12448u, 12543u)) {
			return true;
		}
		if (IsInRange(codePoint, 44032u, 55203u)) {
			return true;
		}
		if (IsInRange(codePoint, 19968u, 40959u)) {
			return true;
		}
		if (IsInRange(codePoint, 13312u, 19903u)) {
			return true;
		}
		if (IsInRange(codePoint, 131072u, 173791u)) {
			return true;
		}
		if (IsInRange(codePoint, 173824u, 177983u)) {
			return true;
		}
		if (IsInRange(codePoint, 177984u, 178207u)) {
			return true;
		}
		if (IsInRange(codePoint, 178208u, 183983u)) {
			return true;
		}
		if (IsInRange(codePoint, 183984u, 191471u)) {
			return true;
		}
		if (IsInRange(codePoint, 196608u, 201551u)) {
			return true;
		}
		if (IsInRange(codePoint, 63744u, 64255u)) {
			return true;
		}
		if (IsInRange(codePoint, 194560u, 195103u)) {
			return true;
		}
		return false;
	}

	public static bool IsDefaultIgnorable(uint codePoint) {
		// Single values and inclusive ranges are checked in turn. Adjacent entries such as
		// 6155–6157, 6158 and 6159 together cover 6155–6159.
		if (codePoint == 173) {
			return true;
		}
		if (codePoint == 847) {
			return true;
		}
		if (codePoint == 1564) {
			return true;
		}
		if (IsInRange(codePoint, 4447u, 4448u)) {
			return true;
		}
		if (IsInRange(codePoint, 6068u, 6069u)) {
			return true;
		}
		if (IsInRange(codePoint, 6155u, 6157u)) {
			return true;
		}
		if (codePoint == 6158) {
			return true;
		}
		if (codePoint == 6159) {
			return true;
		}
		if (IsInRange(codePoint, 8203u, 8207u)) {
			return true;
		}
		if (IsInRange(codePoint, 8234u, 8238u)) {
			return true;
		}
		if (IsInRange(codePoint, 8288u, 8292u)) {
			return true;
		}
		if (codePoint == 8293) {
			return true;
		}
		if (IsInRange(codePoint, 8294u, 8303u)) {
			return true;
		}
		if (codePoint == 12644) {
			return true;
		}
		if (IsInRange(codePoint, 65024u, 65039u)) {
			return true;
		}
		if (codePoint == 65279) {
			return true;
		}
		if (codePoint == 65440) {
			return true;
		}
		if (IsInRange(codePoint, 65520u, 65528u)) {
			return true;
		}
		if (IsInRange(codePoint, 113824u, 113827u)) {
			return true;
		}
		if (IsInRange(codePoint, 119155u, 119162u)) {
			return true;
		}
		if (codePoint == 917504) {
			return true;
		}
		if (codePoint == 917505) {
			return true;
		}
		if (IsInRange(codePoint, 917506u, 917535u)) {
			return true;
		}
		if (IsInRange(codePoint, 917536u, 917631u)) {
			return true;
		}
		if (IsInRange(codePoint, 917632u, 917759u)) {
			return true;
		}
		if (IsInRange(codePoint, 917760u, 917999u)) {
			return true;
		}
		if (IsInRange(codePoint, 918000u, 921599u)) {
			return true;
		}
		return false;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetPlane(uint codePoint) {
		// 65535 gives 0 and 128512 gives 1.
		return (int)(codePoint >> 16);
	}

	public static int IsSupplementary(uint codePoint) {
		// Returns a count, not a flag: 1 below 65536 and 2 from 65536 to 1114111, the number of
		// UTF-16 units. For 65, the subtraction wraps, adding 33554432 gives 33488961, and >> 24
		// gives 1. For 128512 the sum is 33617408, giving 2.
		codePoint -= 65536u;
		codePoint += 33554432u;
		codePoint >>= 24;
		return (int)codePoint;
	}

	public static int GetCodeUnitCount(uint codePoint) {
		// Gives the UTF-8 byte count, 1 to 4, for valid code points. The mask is -1 below 2048 and
		// 0 otherwise, and the xor, subtract and add leave 3 or 4 in the top byte. For example,
		// 8364 ^ 63488 = 55468, minus 63616 wraps, plus 67108864 gives 67100716, and >> 24 is 3,
		// with mask 0.
		int belowTwoByteMask = (int)(codePoint - 2048) >> 31;
		codePoint ^= 63488u;
		codePoint -= 63616u;
		codePoint += 67108864u;
		codePoint >>= 24;
		return (int)codePoint + belowTwoByteMask * 2;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsValidCodePoint(uint codePoint) {
		// Surrogate values pass; only values above 1114111 fail.
		return codePoint <= 1114111;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsHighSurrogate(uint codePoint) {
		return IsInRange(codePoint, 55296u, 56319u);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsLowSurrogate(uint codePoint) {
		return IsInRange(codePoint, 56320u, 57343u);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsSurrogate(uint codePoint) {
		return IsInRange(codePoint, 55296u, 57343u);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsInRange(uint value, uint lowerBound, uint upperBound) {
		// A value below lowerBound wraps to a huge number: IsInRange(5, 10, 20) computes 5 - 10 =
		// 4294967291 > 10, so false. Assumes lowerBound <= upperBound.
		return value - lowerBound <= upperBound - lowerBound;
	}

	public static uint CombineSurrogates(uint highSurrogate, uint lowSurrogate) {
		// 56613888 is (55296 << 10) + 56320 - 65536, folding both surrogate bases and the 65536
		// offset into one constant. For example, 55357 and 56832 give 56685568 + 56832 - 56613888
		// = 128512.
		return (highSurrogate << 10) + lowSurrogate - 56613888u;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static void SplitSurrogates(uint codePoint, out char highSurrogate, out char lowSurrogate) {
		// Unchecked inverse of CombineSurrogates, expecting 65536 or above; 56557568 is (55296 <<
		// 10) - 65536. For 128512, the high unit is (128512 + 56557568) >> 10 = 55357 and the low
		// unit is 512 + 56320 = 56832.
		highSurrogate = (char)(codePoint + 56557568 >> 10);
		lowSurrogate = (char)((codePoint & 0x3FF) + 56320);
	}

	[global::System.Diagnostics.Conditional("DEBUG")]
	internal static void AssertHighSurrogate(uint codePoint) {
		IsHighSurrogate(codePoint);
	}

	[global::System.Diagnostics.Conditional("DEBUG")]
	internal static void AssertLowSurrogate(uint codePoint) {
		IsLowSurrogate(codePoint);
	}

	[global::System.Diagnostics.Conditional("DEBUG")]
	internal static void AssertValidCodePoint(uint codePoint) {
		IsValidCodePoint(codePoint);
	}

	[global::System.Diagnostics.Conditional("DEBUG")]
	internal static void AssertBmp(uint codePoint) {
		if (IsValidCodePoint(codePoint)) {
			IsBmp(codePoint);
		}
	}

	internal static string FormatCodePoint(uint codePoint) {
		// Invariant formatting keeps the digits independent of the current culture.
		return global::System.FormattableString.Invariant(global::System.Runtime.CompilerServices.FormattableStringFactory.Create(ResourceStrings.ResolveString(1898425788), new object[1] { codePoint }));
	}
}
