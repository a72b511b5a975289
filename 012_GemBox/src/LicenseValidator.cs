/*
 * Checks a license key against a product name and a product version date. SetKey stores the key
 * once, and Validate then uses the key's last character to choose among three signed layouts and a
 * trial path. Each signed layout checks a blocklist and a signature, then checks the product, the
 * release window and, for one layout, an expiry date. It finally reports its result through the
 * action callback and the three ref integers. CheckRestriction depends on SetKey having run first,
 * because it reads the stored key directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

internal sealed class LicenseValidator
{
  private static Random random = new Random();
  private static readonly Regex blockedKeyPattern = new Regex(StringResources.GetString(1104261591));
  private string? key;

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetKey(string key)
  {
    if (this.key != null)
      return;
    // Only the first call has an effect, and later keys are ignored. The Unicode hyphen character
    // is turned into an ASCII hyphen-minus so that Split('-') finds the field separators.
    this.key = key.Replace('‐', '-');
  }

  public bool Validate(
    string productName,
    string productVersion,
    Action<bool> action,
    ref int seed,
    ref int factorA,
    ref int factorB)
  {
    if (string.IsNullOrEmpty(this.key))
      return false;
    if (this.IsBlockedKey())
      throw new DecodeException(StringResources.GetString(1104261393));
    // The final character only selects the layout and is excluded from the signed part; any letter
    // other than A, B, C or Y throws.
    switch (this.key[this.key.Length - 1])
    {
      case 'A':
        return this.ValidateTypeA(productName, productVersion, action, ref seed, ref factorA, ref factorB);
      case 'B':
        return this.ValidateTypeB(productName, productVersion, action, ref seed, ref factorA, ref factorB);
      case 'C':
        return this.ValidateTypeC(productName, productVersion, action, ref seed, ref factorA, ref factorB);
      case 'Y':
        return LicenseValidator.ValidateTrial(action, ref seed, ref factorA, ref factorB);
      default:
        LicenseValidator.ThrowInvalid();
        return false;
    }
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void CheckRestriction(string productName, RestrictionKind kind)
  {
    // Uses the first two characters of the stored key as the product code, so a null key throws
    // here.
    LicenseValidator.CheckRestriction(this.key.Substring(0, 2), productName, kind);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private bool IsBlockedKey() => LicenseValidator.blockedKeyPattern.IsMatch(this.key);

  private bool ValidateTypeA(
    string productName,
    string productVersion,
    Action<bool> action,
    ref int seed,
    ref int factorA,
    ref int factorB)
  {
    if (this.key.Length < 50)
      LicenseValidator.ThrowInvalid();
    // For a 50-character key this takes characters 0 to 17 as the dates code and characters 18 to
    // 48 as the signature; character 49 is the type letter.
    string date1 = this.key.Substring(0, 18);
    string date2 = this.key.Substring(18, this.key.Length - 19);
    LicenseValidator.CheckBlacklist(date1);
    LicenseValidator.VerifySignature(date1, date2);
    // Fields after splitting: index 0 is the product code and index 1 is the release date; the B
    // layout also has an expiry date at index 2.
    string[] strArray = date1.Split('-');
    LicenseValidator.CheckProduct(strArray[0], productName);
    LicenseValidator.CheckVersion(strArray[1], productVersion);
    LicenseValidator.Complete(date1, date2, action, ref seed, ref factorA, ref factorB);
    return true;
  }

  private bool ValidateTypeB(
    string productName,
    string productVersion,
    Action<bool> action,
    ref int seed,
    ref int factorA,
    ref int factorB)
  {
    if (this.key.Length < 50)
      LicenseValidator.ThrowInvalid();
    string date1 = this.key.Substring(0, 28);
    string date2 = this.key.Substring(28, this.key.Length - 29);
    LicenseValidator.CheckBlacklist(date1);
    LicenseValidator.VerifySignature(date1, date2);
    string[] strArray = date1.Split('-');
    LicenseValidator.CheckProduct(strArray[0], productName);
    LicenseValidator.CheckVersion(strArray[1], productVersion);
    LicenseValidator.CheckExpiry(strArray[2]);
    LicenseValidator.Complete(date1, date2, action, ref seed, ref factorA, ref factorB);
    return true;
  }

  private bool ValidateTypeC(
    string productName,
    string productVersion,
    Action<bool> action,
    ref int seed,
    ref int factorA,
    ref int factorB)
  {
    if (this.key.Length < 50)
      LicenseValidator.ThrowInvalid();
    string date1 = this.key.Substring(0, 18);
    string date2 = this.key.Substring(18, this.key.Length - 19);
    LicenseValidator.CheckBlacklist(date1);
    LicenseValidator.VerifySignature(date1, date2);
    string[] strArray = date1.Split('-');
    LicenseValidator.CheckRestriction(strArray[0], productName, RestrictionKind.All);
    LicenseValidator.CheckVersion(strArray[1], productVersion);
    LicenseValidator.Complete(date1, date2, action, ref seed, ref factorA, ref factorB);
    return true;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void VerifySignature(string datesCode, string encryptedDates)
  {
    if (jq.hkd(datesCode, encryptedDates))
      return;
    LicenseValidator.ThrowInvalid();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckBlacklist(string key)
  {
    char[] chArray = key.ToCharArray();
    if (((IEnumerable<char[]>) IdentifierTable.adxy).Any<char[]>((Func<char[], bool>) (a => ((ReadOnlySpan<char>) a).SequenceEqual<char>((ReadOnlySpan<char>) chArray))))
      throw new DecodeException(StringResources.GetString(1104236244));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void ThrowInvalid() => throw new DecodeException(StringResources.GetString(1104236244));

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckProduct(string generatedCode, string productName)
  {
    // Passes when the key's product code equals the requested product or matches one fixed code
    // from the resources.
    if (generatedCode != productName && generatedCode != StringResources.GetString(1104236273))
      throw new DecodeException(StringResources.GetString(1104236280));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckVersion(string releaseDateCode, string productVersionText)
  {
    DateTime dateTime1 = DateTime.ParseExact(releaseDateCode, StringResources.GetString(1104236078), (IFormatProvider) CultureInfo.InvariantCulture);
    DateTime dateTime2 = DateTime.ParseExact(productVersionText, StringResources.GetString(1104236078), (IFormatProvider) CultureInfo.InvariantCulture);
    // A build dated up to twelve months after the key's release date passes; a build dated
    // thirteen months after it throws.
    if (dateTime1.AddMonths(12) < dateTime2)
      throw new DecodeException(StringResources.GetString(1104236126));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckExpiry(string expireDateCode)
  {
    // Compares the parsed date against the local clock, so the key fails as soon as the current
    // time passes the parsed expiry.
    if (DateTime.Now > DateTime.ParseExact(expireDateCode, StringResources.GetString(1104236078), (IFormatProvider) CultureInfo.InvariantCulture))
      throw new DecodeException(StringResources.GetString(1104236500));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void CheckRestriction(string productCode, string productName, RestrictionKind kind)
  {
    IDictionary<string, IList<RestrictionKind>> source;
    // A product code with no entry in the table has no restrictions. If the code is listed but the
    // product is not, the check throws, and it also throws when the product's list holds All or
    // the requested kind.
    if (!bua.wre.TryGetValue(productCode, out source))
      return;
    IList<RestrictionKind> restrictions;
    if (!source.TryGetValue(productName, out restrictions))
      throw new DecodeException(StringResources.GetString(1104236534));
    if (restrictions.Contains(RestrictionKind.All) || restrictions.Contains(kind))
      throw new DecodeException(StringResources.GetString(1104236534));
  }

  private static void Complete(
    string getDatesCode,
    string getEncryptedDatesCode,
    Action<bool> action,
    ref int result,
    ref int etfcomb,
    ref int eufcomb)
  {
    // The callback gets true when the signature part is longer than 20 characters.
    action(getEncryptedDatesCode.Length > 20);
    int seed = LicenseValidator.random.Next(111, 12567);
    // Random.Next excludes its upper bound, so seed lies in 111..12566, and factor is seed plus 23
    // times a number in 3..1795.
    int factor = LicenseValidator.DeriveFactor(seed);
    int checksum = 0;
    dwc.ajhb(new Action<int>(value =>
    {
      LicenseValidator.VerifySignature(getDatesCode, getEncryptedDatesCode);
      // The only callers pass dates codes of 18 or 28 characters, so the multiplier is always 59.
      // For example, value 2, seed 200 and factor 430 give 2*200 + 59*430 = 25770.
      int multiplier = getDatesCode.Length > 10 ? 59 : 58;
      checksum = value * seed + multiplier * factor;
    }), new Action(() => LicenseValidator.VerifySignature(getDatesCode, getEncryptedDatesCode)));
    result = seed;
    etfcomb = factor;
    // This receives whatever checksum holds when ajhb returns, which is 0 if the first callback
    // has not run by then.
    eufcomb = checksum;
  }

  private static int DeriveFactor(int etfcomb) => etfcomb + 23 * LicenseValidator.random.Next(3, 1796);

  /// <summary>
  /// No key data is checked. The callback gets false, result falls in 1112..12566, etfcomb is
  /// result minus 150, and eufcomb falls in 123..2446.
  /// </summary>
  private static bool ValidateTrial(Action<bool> action, ref int result, ref int etfcomb, ref int eufcomb)
  {
    action(false);
    result = LicenseValidator.random.Next(1112, 12567);
    etfcomb = result - 150;
    eufcomb = LicenseValidator.random.Next(123, 2447);
    return true;
  }
}
