/*
 * Validates a stored license key. The key's last character picks the layout. Each keyed layout
 * splits off a fixed-length header and checks it against a revocation catalog and a signature
 * before checking product, issue date and, for some layouts, expiration or save-format
 * restrictions. Failures throw ResourceException, and success fills three output integers through
 * CompleteValidation. Check later uses the key's first two characters to test a product and save
 * format against the registered restrictions, so SetKey must have been called first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

internal sealed class LicenseValidator
{
	private static readonly Regex BlockedKeyPattern = new Regex(ResourceStrings.ResolveString(1898178314));

	private string key;

	public LicenseValidator()
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetKey(string value)
	{
		// Only the first key set is kept. The typographic hyphen U+2010 is normalized to an ASCII
		// hyphen so that splitting on '-' works.
		if (key != null)
			return;

		key = value.Replace('\u2010', '-');
	}

	public bool TryValidate(string product, string buildDate, Action<bool> callback, ref int seed, ref int check, ref int result)
	{
		if (string.IsNullOrEmpty(key))
			return false;

		if (IsBlocked())
			throw new ResourceException(ResourceStrings.ResolveString(1898178372));

		// The final character names the key layout. A, B and C are signed keys, Y needs no
		// signature checks, and any other character fails.
		switch (key[key.Length - 1])
		{
			case 'A':
				return ValidateTypeA(product, buildDate, callback, ref seed, ref check, ref result);
			case 'B':
				return ValidateTypeB(product, buildDate, callback, ref seed, ref check, ref result);
			case 'C':
				return ValidateTypeC(product, buildDate, callback, ref seed, ref check, ref result);
			case 'Y':
				return ValidateTrial(callback, ref seed, ref check, ref result);
			default:
				Fail();
				return false;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Check(string product, SaveFormat format)
	{
		CheckRestriction(key.Substring(0, 2), product, format);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool IsBlocked() => BlockedKeyPattern.IsMatch(key);

	private bool ValidateTypeA(string product, string buildDate, Action<bool> callback, ref int seed, ref int check, ref int result)
	{
		// Fail always throws, so keys shorter than 50 characters go no further.
		if (key.Length < 50)
			Fail();

		string header = key.Substring(0, 18);
		// The signature runs from the end of the header up to, but not including, the final layout
		// letter. For a 60-character key, it is characters 18 to 58.
		string signature = key.Substring(18, key.Length - 19);
		CheckRevoked(header);
		VerifySignature(header, signature);

		string[] parts = header.Split('-', StringSplitOptions.None);
		CheckProduct(parts[0], product);
		CheckDate(parts[1], buildDate);
		CompleteValidation(header, signature, callback, ref seed, ref check, ref result);
		return true;
	}

	private bool ValidateTypeB(string product, string buildDate, Action<bool> callback, ref int seed, ref int check, ref int result)
	{
		if (key.Length < 50)
			Fail();

		// This layout has a longer header because it holds a third part, the expiration date
		// checked below.
		string header = key.Substring(0, 28);
		string signature = key.Substring(28, key.Length - 29);
		CheckRevoked(header);
		VerifySignature(header, signature);

		string[] parts = header.Split('-', StringSplitOptions.None);
		CheckProduct(parts[0], product);
		CheckDate(parts[1], buildDate);
		CheckExpiration(parts[2]);
		CompleteValidation(header, signature, callback, ref seed, ref check, ref result);
		return true;
	}

	private bool ValidateTypeC(string product, string buildDate, Action<bool> callback, ref int seed, ref int check, ref int result)
	{
		if (key.Length < 50)
			Fail();

		string header = key.Substring(0, 18);
		string signature = key.Substring(18, key.Length - 19);
		CheckRevoked(header);
		VerifySignature(header, signature);

		string[] parts = header.Split('-', StringSplitOptions.None);
		// In place of a product match, this layout checks the key's prefix against the save-format
		// restrictions for every format.
		CheckRestriction(parts[0], product, SaveFormat.All);
		CheckDate(parts[1], buildDate);
		CompleteValidation(header, signature, callback, ref seed, ref check, ref result);
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void VerifySignature(string header, string signature)
	{
		if (!SignatureVerifier2.VerifySignature(header, signature))
			Fail();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckRevoked(string header)
	{
		char[] chars = header.ToCharArray();
		// A header that matches any catalog identifier character for character is rejected with
		// the same message that Fail uses.
		if (IdentifierCatalog.Identifiers.Any(identifier => identifier.AsSpan().SequenceEqual(chars)))
			throw new ResourceException(ResourceStrings.ResolveString(1898177545));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void Fail()
	{
		throw new ResourceException(ResourceStrings.ResolveString(1898177545));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckProduct(string keyProduct, string product)
	{
		// Accepts a key that names this product or a second fixed value taken from the resource
		// strings.
		if (keyProduct != product && keyProduct != ResourceStrings.ResolveString(1898330287))
			throw new ResourceException(ResourceStrings.ResolveString(1898177572));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckDate(string keyDate, string buildDate)
	{
		DateTime issued = DateTime.ParseExact(keyDate, ResourceStrings.ResolveString(1898177690), CultureInfo.InvariantCulture);
		DateTime built = DateTime.ParseExact(buildDate, ResourceStrings.ResolveString(1898177690), CultureInfo.InvariantCulture);
		// The build must fall within 12 months of the key's issue date. For example, a key issued
		// in March passes builds up to March of the next year.
		if (issued.AddMonths(12) < built)
			throw new ResourceException(ResourceStrings.ResolveString(1898177674));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckExpiration(string expirationDate)
	{
		DateTime expiration = DateTime.ParseExact(expirationDate, ResourceStrings.ResolveString(1898177690), CultureInfo.InvariantCulture);
		// Compares against local time, so the outcome depends on the machine's clock and time
		// zone.
		if (DateTime.Now > expiration)
			throw new ResourceException(ResourceStrings.ResolveString(1898177808));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void CheckRestriction(string prefix, string product, SaveFormat format)
	{
		// A prefix with no registered entry carries no restrictions. A registered prefix must list
		// the product, and that product may not restrict All or the requested format.
		if (!WriterRegistry.Writers.TryGetValue(prefix, out IDictionary<string, IList<SaveFormat>> products))
			return;

		if (!products.TryGetValue(product, out IList<SaveFormat> restricted))
			throw new ResourceException(ResourceStrings.ResolveString(1898177842));

		if (restricted.Contains(SaveFormat.All) || restricted.Contains(format))
			throw new ResourceException(ResourceStrings.ResolveString(1898177842));
	}

	private static void CompleteValidation(string header, string signature, Action<bool> callback, ref int seed, ref int check, ref int result)
	{
		callback(signature.Length > 20);

		// The check is the seed plus 23 times a random factor. The result is set inside the action
		// passed to InvokeThenNotify, which re-verifies the signature. The multiplier is 59 for
		// every header these layouts produce, since each is longer than 10 characters.
		int seedValue = RandomNumberGenerator.GetInt32(111, 12567);
		int checkValue = ComputeCheck(seedValue);
		int resultValue = 0;

		ActionHelpers.InvokeThenNotify(
			factor =>
			{
				VerifySignature(header, signature);
				int multiplier = header.Length > 10 ? 59 : 58;
				resultValue = factor * seedValue + multiplier * checkValue;
			},
			() => VerifySignature(header, signature));

		// The outputs are assigned only after the helper returns, so a throw leaves the caller's
		// values untouched.
		seed = seedValue;
		check = checkValue;
		result = resultValue;
	}

	private static int ComputeCheck(int seed) => seed + 23 * RandomNumberGenerator.GetInt32(3, 1796);

	private static bool ValidateTrial(Action<bool> callback, ref int seed, ref int check, ref int result)
	{
		// The trial path reports false to the callback and fills the outputs without any
		// signature, with check fixed at seed minus 150.
		callback(false);
		seed = RandomNumberGenerator.GetInt32(1112, 12567);
		check = seed - 150;
		result = RandomNumberGenerator.GetInt32(123, 2447);
		return true;
	}
}
