/*
 * Holds one license key and checks it against a product name and version string. Validate picks a
 * path by the key's last character. Most paths split the key into an 18- or 28-character prefix
 * and the characters after it, excluding the final letter. They then check a revocation table,
 * verify the signature, and check the product or access and the dates. ComputeResult then writes
 * three random-based numbers to the ref parameters and reports to the callback. SetKey must run
 * before Validate or CheckAccess, and only its first call takes effect.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

/// <summary>Provides methods for validating license keys.</summary>
internal sealed class KeyValidator
{
	private static Random random = new Random();

	private static readonly Regex blockedKeyPattern = new Regex(StringPool.GetString(-1530335710));

	private string key;

	/// <summary>Sets the license key. Once a key is set, later calls are ignored.</summary>
	/// <param name="key">License key.</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetKey(string key)
	{
		if (this.key == null)
		{
			// Turns U+2010 hyphens into ASCII '-', so the later Split on '-' still separates the
			// fields.
			this.key = key.Replace('‐', '-');
		}
	}

	public bool Validate(string product, string version, Action<bool> callback, ref int seed, ref int code, ref int checksum)
	{
		// An unset or empty key gives false instead of an exception, so the caller can tell "no
		// key" apart from "bad key".
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}
		if (IsBlocked())
		{
			throw new LicenseException(StringPool.GetString(-1530335620));
		}
		// The final character only selects the format and is never part of the signed text. For a
		// 50-character key ending in 'A', the prefix is characters 0–17 and the suffix is
		// characters 18–48.
		return key[key.Length - 1] switch
		{
			'A' => ValidateStandard(product, version, callback, ref seed, ref code, ref checksum), 
			'B' => ValidateExpiring(product, version, callback, ref seed, ref code, ref checksum), 
			'C' => ValidateRestricted(product, version, callback, ref seed, ref code, ref checksum), 
			'Y' => ValidateTrial(callback, ref seed, ref code, ref checksum), 
			_ => throw new LicenseException(StringPool.GetString(-1530335455)), 
		};
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void CheckAccess(string product, AccessKind access)
	{
		CheckAccess(key.Substring(0, 2), product, access);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool IsBlocked()
	{
		return blockedKeyPattern.IsMatch(key);
	}

	private bool ValidateStandard(string product, string version, Action<bool> callback, ref int seed, ref int code, ref int checksum)
	{
		// With the minimum length of 50, the suffix here is at least 31 characters, and in
		// ValidateExpiring it is at least 21.
		if (key.Length < 50)
		{
			ThrowInvalidKey();
		}
		string text = key.Substring(0, 18);
		string text2 = key.Substring(18, key.Length - 19);
		CheckRevoked(text);
		VerifySignature(text, text2);
		// Field 0 of the prefix is the product code and field 1 is a date in the pooled format.
		// Expiring keys also carry an end date in field 2.
		string[] array = text.Split(new char[1] { '-' });
		CheckProduct(array[0], product);
		CheckVersionDate(array[1], version);
		ComputeResult(text, text2, callback, ref seed, ref code, ref checksum);
		return true;
	}

	private bool ValidateExpiring(string product, string version, Action<bool> callback, ref int seed, ref int code, ref int checksum)
	{
		if (key.Length < 50)
		{
			ThrowInvalidKey();
		}
		string text = key.Substring(0, 28);
		string text2 = key.Substring(28, key.Length - 29);
		CheckRevoked(text);
		VerifySignature(text, text2);
		string[] array = text.Split(new char[1] { '-' });
		CheckProduct(array[0], product);
		CheckVersionDate(array[1], version);
		CheckExpiration(array[2]);
		ComputeResult(text, text2, callback, ref seed, ref code, ref checksum);
		return true;
	}

	private bool ValidateRestricted(string product, string version, Action<bool> callback, ref int seed, ref int code, ref int checksum)
	{
		if (key.Length < 50)
		{
			ThrowInvalidKey();
		}
		string text = key.Substring(0, 18);
		string text2 = key.Substring(18, key.Length - 19);
		CheckRevoked(text);
		VerifySignature(text, text2);
		string[] array = text.Split(new char[1] { '-' });
		// Unlike the other paths, the product is checked through the access map rather than
		// CheckProduct.
		CheckAccess(array[0], product, AccessKind.All);
		CheckVersionDate(array[1], version);
		ComputeResult(text, text2, callback, ref seed, ref code, ref checksum);
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void VerifySignature(string text, string text2)
	{
		if (!SignatureVerifier2.Verify(text, text2))
		{
			ThrowInvalidKey();
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckRevoked(string text)
	{
		char[] chars = text.ToCharArray();
		// The whole prefix must match a token character for character to count as revoked.
		if (TokenTable.Tokens.Any((char[] token) => new ReadOnlySpan<char>(token).SequenceEqual(new ReadOnlySpan<char>(chars))))
		{
			throw new LicenseException(StringPool.GetString(-1530335455));
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ThrowInvalidKey()
	{
		throw new LicenseException(StringPool.GetString(-1530335455));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckProduct(string text, string product)
	{
		if (text != product && text != StringPool.GetString(-1530335396))
		{
			throw new LicenseException(StringPool.GetString(-1530335403));
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckVersionDate(string text, string version)
	{
		DateTime t = DateTime.ParseExact(text, StringPool.GetString(-1530335317), CultureInfo.InvariantCulture);
		DateTime t2 = DateTime.ParseExact(version, StringPool.GetString(-1530335317), CultureInfo.InvariantCulture);
		// Fails when the version date is more than twelve months after the key's date. A key date
		// plus 12 months that is still earlier than the version date throws.
		if (t.AddMonths(12) < t2)
		{
			throw new LicenseException(StringPool.GetString(-1530335301));
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckExpiration(string text)
	{
		DateTime dateTime = DateTime.ParseExact(text, StringPool.GetString(-1530335317), CultureInfo.InvariantCulture);
		if (DateTime.Now > dateTime)
		{
			throw new LicenseException(StringPool.GetString(-1530336223));
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckAccess(string text, string text2, AccessKind access)
	{
		// Key codes with no entry in WriterMap carry no restriction. For a listed code, the
		// product must be present, and its list must contain neither All nor the requested kind.
		if (!FormatWriterMap.WriterMap.TryGetValue(text, out var value))
		{
			return;
		}
		if (!value.TryGetValue(text2, out var value2))
		{
			throw new LicenseException(StringPool.GetString(-1530336189));
		}
		if (value2.Contains(AccessKind.All) || value2.Contains(access))
		{
			throw new LicenseException(StringPool.GetString(-1530336189));
		}
	}

	private static void ComputeResult(string prefix, string suffix, Action<bool> callback, ref int seed, ref int code, ref int checksum)
	{
		// The callback gets true whenever the suffix exceeds 20 characters.
		callback(suffix.Length > 20);
		int seedValue = random.Next(111, 12567);
		int codeValue = Obfuscate(seedValue);
		int checksumValue = 0;
		// checksumValue stays 0 unless the first delegate runs with a value. For example, with
		// value 1, seed 200 and code 269, an 18-character prefix gives 200 + 59 × 269 = 16071.
		TaskRunner.bpj(delegate(int value)
		{
			VerifySignature(prefix, suffix);
			int factor = ((prefix.Length > 10) ? 59 : 58);
			checksumValue = value * seedValue + factor * codeValue;
		}, delegate
		{
			VerifySignature(prefix, suffix);
		});
		seed = seedValue;
		code = codeValue;
		checksum = checksumValue;
	}

	private static int Obfuscate(int num)
	{
		// The result minus num is always a multiple of 23, ranging from num + 69 to num + 41285.
		return num + 23 * random.Next(3, 1796);
	}

	/// <summary>
	/// No signature or length check happens here. num2 is always 150 below num, and num3 is drawn
	/// independently.
	/// </summary>
	private static bool ValidateTrial(Action<bool> callback, ref int num, ref int num2, ref int num3)
	{
		callback(false);
		num = random.Next(1112, 12567);
		num2 = num - 150;
		num3 = random.Next(123, 2447);
		return true;
	}
}
