/*
 * Checks a stored license key and reports the outcome through a callback and three ref outputs.
 * Validate first rejects an empty key and any key matching a resource-defined pattern. It then
 * dispatches on the key's last character. A, B and C keys are split into a data part and a
 * signature part, the signature is verified, and the dash-separated data fields are checked
 * against the product, maintenance date and, for B, an expiration date. Y keys skip those checks.
 * SetLicenseKey must run before Validate or CheckFeature.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

internal sealed class LicenseKeyValidator
{
  private static Random random = new System.Random();
  private static readonly Regex invalidKeyPattern = new Regex(ResourceStrings.GetString(-1865048560));
  private string licenseKey;

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetLicenseKey(string key)
  {
    // Only the first key set is kept, and later calls are ignored. A null key throws
    // NullReferenceException from Replace.
    if (this.licenseKey != null)
      return;
    // Turns the typographic hyphen character into an ASCII '-', so the key still splits on '-'
    // later.
    this.licenseKey = key.Replace('‐', '-');
  }

  public bool Validate(
    string productCode,
    string releaseDate,
    Action<bool> callback,
    ref int seedA,
    ref int seedB,
    ref int result)
  {
    // Returns false rather than throwing when no key is set, so callers can tell a missing key
    // from a bad one.
    if (string.IsNullOrEmpty(this.licenseKey))
      return false;
    if (this.MatchesInvalidPattern())
      throw new LicenseException(ResourceStrings.GetString(-1865048482));
    switch (this.licenseKey[this.licenseKey.Length - 1])
    {
      case 'A':
        return this.ValidateTypeA(productCode, releaseDate, callback, ref seedA, ref seedB, ref result);
      case 'B':
        return this.ValidateTypeB(productCode, releaseDate, callback, ref seedA, ref seedB, ref result);
      case 'C':
        return this.ValidateTypeC(productCode, releaseDate, callback, ref seedA, ref seedB, ref result);
      case 'Y':
        return LicenseKeyValidator.ValidateFree(callback, ref seedA, ref seedB, ref result);
      default:
        LicenseKeyValidator.ThrowInvalidKey();
        return false;
    }
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void CheckFeature(string format, SaveFormat saveFormat)
  {
    // Uses only the first two key characters as the restriction prefix. This throws if no key is
    // set or the key is shorter than two characters.
    LicenseKeyValidator.CheckFeature(this.licenseKey.Substring(0, 2), format, saveFormat);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private bool MatchesInvalidPattern() => LicenseKeyValidator.invalidKeyPattern.IsMatch(this.licenseKey);

  private bool ValidateTypeA(
    string productCode,
    string releaseDate,
    Action<bool> callback,
    ref int seedA,
    ref int seedB,
    ref int result)
  {
    // ThrowInvalidKey always throws, so a key shorter than 50 characters stops here.
    if (this.licenseKey.Length < 50)
      LicenseKeyValidator.ThrowInvalidKey();
    // The first 18 characters are the signed data. The signature runs from index 18 up to, but not
    // including, the final type letter. A 50-character key therefore gives a 31-character
    // signature.
    string keyData = this.licenseKey.Substring(0, 18);
    string signature = this.licenseKey.Substring(18, this.licenseKey.Length - 19);
    LicenseKeyValidator.CheckForbiddenChars(keyData);
    LicenseKeyValidator.VerifySignature(keyData, signature);
    // Field 0 is the product and field 1 the maintenance date. Data without a dash makes
    // keyParts[1] throw IndexOutOfRangeException.
    string[] keyParts = keyData.Split('-');
    LicenseKeyValidator.CheckProduct(keyParts[0], productCode);
    LicenseKeyValidator.CheckMaintenance(keyParts[1], releaseDate);
    LicenseKeyValidator.CompleteValidation(keyData, signature, callback, ref seedA, ref seedB, ref result);
    return true;
  }

  private bool ValidateTypeB(
    string productCode,
    string releaseDate,
    Action<bool> callback,
    ref int seedA,
    ref int seedB,
    ref int result)
  {
    if (this.licenseKey.Length < 50)
      LicenseKeyValidator.ThrowInvalidKey();
    // Type B signs 28 characters, leaving room for a third field, the expiration date. A
    // 50-character key leaves a 21-character signature.
    string keyData = this.licenseKey.Substring(0, 28);
    string signature = this.licenseKey.Substring(28, this.licenseKey.Length - 29);
    LicenseKeyValidator.CheckForbiddenChars(keyData);
    LicenseKeyValidator.VerifySignature(keyData, signature);
    string[] keyParts = keyData.Split('-');
    LicenseKeyValidator.CheckProduct(keyParts[0], productCode);
    LicenseKeyValidator.CheckMaintenance(keyParts[1], releaseDate);
    LicenseKeyValidator.CheckExpiration(keyParts[2]);
    LicenseKeyValidator.CompleteValidation(keyData, signature, callback, ref seedA, ref seedB, ref result);
    return true;
  }

  private bool ValidateTypeC(
    string productCode,
    string releaseDate,
    Action<bool> callback,
    ref int seedA,
    ref int seedB,
    ref int result)
  {
    if (this.licenseKey.Length < 50)
      LicenseKeyValidator.ThrowInvalidKey();
    string keyData = this.licenseKey.Substring(0, 18);
    string signature = this.licenseKey.Substring(18, this.licenseKey.Length - 19);
    LicenseKeyValidator.CheckForbiddenChars(keyData);
    LicenseKeyValidator.VerifySignature(keyData, signature);
    string[] keyParts = keyData.Split('-');
    // With SaveFormat.All the check passes only when the prefix is unlisted, or when productCode
    // is listed for it and its list lacks All.
    LicenseKeyValidator.CheckFeature(keyParts[0], productCode, SaveFormat.All);
    LicenseKeyValidator.CheckMaintenance(keyParts[1], releaseDate);
    LicenseKeyValidator.CompleteValidation(keyData, signature, callback, ref seedA, ref seedB, ref result);
    return true;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void VerifySignature(string keyData, string signature)
  {
    if (EcdsaVerifier.VerifySignature(keyData, signature))
      return;
    LicenseKeyValidator.ThrowInvalidKey();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckForbiddenChars(string keyData)
  {
    char[] chars = keyData.ToCharArray();
    // Rejects the data part only when it equals an entry of ForbiddenChars.Entries character for
    // character. It does not search for single characters.
    if (ForbiddenChars.Entries.Any<char[]>(entry => new ReadOnlySpan<char>(entry).SequenceEqual<char>(chars)))
      throw new LicenseException(ResourceStrings.GetString(-1865048815));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void ThrowInvalidKey() => throw new LicenseException(ResourceStrings.GetString(-1865048815));

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckProduct(string keyProduct, string productCode)
  {
    // Passes when the product field equals the caller's product code or one fixed resource string.
    // Otherwise it throws.
    if (!(keyProduct != productCode) || !(keyProduct != ResourceStrings.GetString(-1865303325)))
      return;
    throw new LicenseException(ResourceStrings.GetString(-1865048706));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckMaintenance(string keyDate, string releaseDate)
  {
    // Both dates use the same format and invariant culture, and ParseExact throws FormatException
    // on text that doesn't fit. Coverage is inclusive for 12 months after the key date, so a key
    // dated 15 March accepts releases up to 15 March of the next year.
    if (DateTime.ParseExact(keyDate, ResourceStrings.GetString(-1865048672), (IFormatProvider) CultureInfo.InvariantCulture).AddMonths(12) >= DateTime.ParseExact(releaseDate, ResourceStrings.GetString(-1865048672), (IFormatProvider) CultureInfo.InvariantCulture))
      return;
    throw new LicenseException(ResourceStrings.GetString(-1865048688));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckExpiration(string expirationDate)
  {
    // Compares local time to the parsed date. If the format carries no time of day, the key fails
    // from the start of the following day.
    if (DateTime.Now <= DateTime.ParseExact(expirationDate, ResourceStrings.GetString(-1865048672), (IFormatProvider) CultureInfo.InvariantCulture))
      return;
    throw new LicenseException(ResourceStrings.GetString(-1865049046));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckFeature(string keyPrefix, string format, SaveFormat saveFormat)
  {
    // A prefix absent from the table carries no restrictions.
    if (!FormatWriters.ExportFormats.TryGetValue(keyPrefix, out IDictionary<string, IList<SaveFormat>> formats))
      return;
    // For a listed prefix, a format not present in its table is denied outright.
    if (!formats.TryGetValue(format, out IList<SaveFormat> restrictedFormats))
      throw new LicenseException(ResourceStrings.GetString(-1865049080));
    if (restrictedFormats.Contains(SaveFormat.All) || restrictedFormats.Contains(saveFormat))
      throw new LicenseException(ResourceStrings.GetString(-1865049080));
  }

  private static void CompleteValidation(
    string firstPart,
    string secondPart,
    Action<bool> callback,
    ref int seedA,
    ref int seedB,
    ref int result)
  {
    // The callback gets true when the signature part exceeds 20 characters.
    callback(secondPart.Length > 20);
    // The seed is in [111, 12566]. The check equals seed + 23k with k in [3, 1795], so check minus
    // seed is always a multiple of 23 between 69 and 41285.
    int seed = LicenseKeyValidator.random.Next(111, 12567);
    int check = LicenseKeyValidator.ComputeCheck(seed);
    int computed = 0;
    // Both actions verify the signature again. Weight is 59 for data longer than 10 characters,
    // which covers the 18- and 28-character parts, and 58 otherwise. For example, factor 2, seed
    // 200 and check 269 give 400 + 15871 = 16271. Computed stays 0 if the first action never runs.
    ActionInvoker.InvokeBoth(new Action<int>(factor =>
    {
      LicenseKeyValidator.VerifySignature(firstPart, secondPart);
      int weight = firstPart.Length > 10 ? 59 : 58;
      computed = factor * seed + weight * check;
    }), new Action(() => LicenseKeyValidator.VerifySignature(firstPart, secondPart)));
    seedA = seed;
    seedB = check;
    result = computed;
  }

  private static int ComputeCheck(int seed) => seed + 23 * LicenseKeyValidator.random.Next(3, 1796);

  private static bool ValidateFree(
    Action<bool> callback,
    ref int seedA,
    ref int seedB,
    ref int result)
  {
    // Type Y: seedB is always seedA minus 150, result falls in [123, 2446], and the callback
    // always gets false.
    callback(false);
    seedA = LicenseKeyValidator.random.Next(1112, 12567);
    seedB = seedA - 150;
    result = LicenseKeyValidator.random.Next(123, 2447);
    return true;
  }
}
