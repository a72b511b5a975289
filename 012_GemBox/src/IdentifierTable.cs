// DCH.cs

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class IdentifierTable {
	/// <summary>
	/// The field is readonly but each char array is mutable and shared by every caller.
	/// </summary>
	public static readonly IEnumerable<char[]> Identifiers = [
		"EN-2025Oct09-HmSG9".ToArray(),
		"BN-2025Nov25-rSKYM".ToArray(),
		"DN-2025Dec12-DU0RB".ToArray(),
		"AN-2025Dec15-gtMHl".ToArray(),
		"BN-2025Dec15-5rV1N".ToArray(),
		"BN-2025Dec19-C46yh".ToArray(),
		"AN-2026Jan06-5eTz2".ToArray(),
		"BN-2026Jan09-IaCWE".ToArray(),
		"SN-2026Jan12-flwuv".ToArray(),
		"DN-2026Jan20-DOmMr".ToArray(),
		"DN-2026Jan23-ZCqGg".ToArray(),
		"AN-2026Feb03-xsmQQ".ToArray(),
		"SN-2026Feb06-CsADQ".ToArray(),
		"AN-2026Feb10-yK7Y0".ToArray(),
		"SN-2026Feb13-X9iFX".ToArray(),
		"AN-2026Feb16-Gyxve".ToArray(),
		"DN-2026Feb18-qUGXz".ToArray(),
		"DN-2026Feb23-nRas8".ToArray(),
		"SN-2026Mar13-FKznI".ToArray(),
		"DN-2026Mar17-3mc5Q".ToArray(),
		"DN-2026Apr16-s0dPJ".ToArray(),
		"AN-2026Apr21-L7KaR".ToArray(),
		"DN-2026Apr24-8z74q".ToArray(),
		"SN-2026May13-cCgAs".ToArray(),
		"BN-2026May22-CjV7Z".ToArray(),
		"BN-2026Jun02-cG4tI".ToArray(),
		"SN-2026Jul23-aWO1M".ToArray(),
		"AN-2026Jul24-3A7wM".ToArray(),
		"SN-2026Jul28-DUnsw".ToArray(),
		"AN-2026Aug05-RvW9e".ToArray(),
		"BN-2026Aug07-2KYvK".ToArray(),
		"DN-2026Aug27-9gipM".ToArray(),
		"DN-2026Sep24-mavHZ".ToArray()];
}
