/*
 * Checks a license key stored by SetLicense against a product identifier and release date, then
 * reports through a callback whether the license is pro and hands back three hash numbers through
 * ref parameters. ValidateLicense turns away empty and old-format keys, then picks a path by the
 * key's last character. 'A' and 'B' keys are split into a signed text and a signature, then
 * checked against a blacklist, the signature verifier, the product and the support period; 'B'
 * keys also have an end date. 'Y' keys get a non-pro result with no checks. Failed checks throw
 * LicenseException; false is returned only when no key has been set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace GemBox.Licensing
{
    /// <summary>
    /// A class that holds logic for validating license.
    /// </summary>
    internal class LicenseValidator
    {
        #region Fields (5) 

        /// <summary>
        /// Stays null until the first SetLicense call; later calls leave it unchanged.
        /// </summary>
        private string licenseKey;
        /// <summary>
        /// Shared by all instances; supplies the random parts of the hash values in SetProLicense,
        /// GetHashB and FreeLicense.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// Compared character by character with the signed text part of 'A' and 'B' keys, so an
        /// entry matches only a text of exactly the same length and characters.
        /// </summary>
        private static readonly IEnumerable<char[]> BlacklistedKeys = new[]
        {
            new[] {'D','N','-','2','0','2','2','F','e','b','1','7','-','k','T','3','Q','7'},
            new[] {'S','N','-','2','0','2','2','F','e','b','2','2','-','F','J','S','W','x'},
            new[] {'A','N','-','2','0','2','2','M','a','r','1','5','-','N','9','z','T','2'},
            new[] {'S','N','-','2','0','2','2','A','p','r','2','2','-','i','o','M','3','V'},
            new[] {'D','N','-','2','0','2','2','A','p','r','2','2','-','0','I','F','i','7'},
            new[] {'P','N','-','2','0','2','2','A','p','r','2','2','-','m','L','M','Z','I'},
            new[] {'E','N','-','2','0','2','2','A','p','r','2','2','-','W','k','X','2','Z'},
            new[] {'A','N','-','2','0','2','2','A','p','r','2','2','-','Y','3','X','E','2'},
            new[] {'S','N','-','2','0','2','2','A','p','r','2','8','-','S','E','V','X','E'},
            new[] {'D','N','-','2','0','2','2','A','p','r','2','8','-','x','1','M','e','T'},
            new[] {'P','N','-','2','0','2','2','A','p','r','2','8','-','7','8','F','6','g'},
            new[] {'E','N','-','2','0','2','2','A','p','r','2','8','-','Y','N','L','Q','4'},
            new[] {'A','N','-','2','0','2','2','A','p','r','2','8','-','C','W','u','9','o'},
            new[] {'A','N','-','2','0','2','2','M','a','y','0','4','-','h','J','v','z','C'},
            new[] {'A','N','-','2','0','2','2','J','u','n','2','0','-','M','g','k','A','I'},
            new[] {'A','N','-','2','0','2','2','J','u','n','2','0','-','p','9','e','h','x'},
            new[] {'S','N','-','2','0','2','2','J','u','n','2','9','-','l','v','y','E','K'},
            new[] {'A','N','-','2','0','2','2','J','u','l','1','5','-','N','p','v','n','a'},
            new[] {'A','N','-','2','0','2','2','J','u','l','1','6','-','o','x','l','2','0'},
            new[] {'A','N','-','2','0','2','2','J','u','l','1','9','-','O','h','P','T','y'},
            new[] {'A','N','-','2','0','2','2','A','u','g','1','1','-','s','F','6','y','y'},
            new[] {'S','N','-','2','0','2','2','A','u','g','0','4','-','v','c','O','U','k'},
            new[] {'D','N','-','2','0','2','2','A','u','g','0','4','-','Q','Q','y','4','B'},
            new[] {'S','N','-','2','0','2','2','A','u','g','2','5','-','U','P','7','Q','U'},
            new[] {'E','N','-','2','0','2','2','S','e','p','0','8','-','W','B','q','m','O'},
            new[] {'D','N','-','2','0','2','2','S','e','p','0','9','-','k','Q','5','G','V'},
            new[] {'S','N','-','2','0','2','2','O','c','t','0','3','-','T','b','3','l','l'},
            new[] {'P','N','-','2','0','2','2','N','o','v','2','1','-','G','h','4','C','T'},
            new[] {'D','N','-','2','0','2','3','J','a','n','2','3','-','h','6','c','Q','v'},
            new[] {'S','N','-','2','0','2','3','J','a','n','2','9','-','K','p','O','g','z'},
            new[] {'P','N','-','2','0','2','3','J','a','n','2','9','-','z','M','F','b','u'},
            new[] {'A','N','-','2','0','2','3','J','a','n','2','9','-','8','1','O','h','h'},
            new[] {'E','N','-','2','0','2','3','J','a','n','2','9','-','d','r','6','I','e'},
            new[] {'D','N','-','2','0','2','3','J','a','n','2','9','-','e','w','B','q','L'},
            new[] {'I','N','-','2','0','2','3','J','a','n','2','9','-','F','C','G','O','0'},
            new[] {'D','N','-','2','0','2','3','F','e','b','0','2','-','g','o','e','n','p'},
            new[] {'S','N','-','2','0','2','3','M','a','r','0','6','-','O','8','8','r','a'},
            new[] {'S','N','-','2','0','2','3','M','a','r','1','4','-','u','4','f','N','v'},
            new[] {'S','N','-','2','0','2','3','M','a','r','2','3','-','j','6','B','g','X'},
            new[] {'D','N','-','2','0','2','3','A','p','r','1','3','-','X','t','l','s','w'},
            new[] {'S','N','-','2','0','2','3','M','a','y','0','1','-','q','j','g','h','u'},
            new[] {'A','N','-','2','0','2','3','M','a','y','1','0','-','z','r','q','z','P'},
            new[] {'A','N','-','2','0','2','3','M','a','y','2','3','-','X','4','V','f','W'},
            new[] {'D','N','-','2','0','2','3','J','u','n','0','2','-','n','j','S','g','K'},
            new[] {'S','N','-','2','0','2','3','J','u','n','0','5','-','o','l','m','u','7'},
            new[] {'P','N','-','2','0','2','3','J','u','n','0','5','-','6','I','N','D','5'},
            new[] {'A','N','-','2','0','2','3','J','u','n','0','5','-','C','x','6','B','6'},
            new[] {'E','N','-','2','0','2','3','J','u','n','0','5','-','l','0','P','Y','B'},
            new[] {'D','N','-','2','0','2','3','J','u','n','0','5','-','f','C','h','G','B'},
            new[] {'I','N','-','2','0','2','3','J','u','n','0','5','-','q','y','w','p','Z'},
            new[] {'A','N','-','2','0','2','3','J','u','l','0','6','-','f','N','t','e','r'},
            new[] {'S','N','-','2','0','2','3','J','u','l','1','5','-','P','B','8','F','7'},
        };
        /// <summary>
        /// Used for licenses whose release year is 2023 or later; earlier years get 18 months in
        /// ValidateReleaseDate.
        /// </summary>
        private const int SupportPeriodInMonths = 12;
        /// <summary>
        /// Four groups of four letters or digits joined by hyphens; IsMatch is true if such a run
        /// appears anywhere in the key.
        /// </summary>
        private static readonly Regex OldLicenseKeyRegex = new Regex(@"[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}");

        #endregion Fields 

        #region Methods (14) 

        // Public Methods (2) 

        /// <summary>
        /// Sets a license key that the component will use when validating license.
        /// </summary>
        /// <param name="newLicenseKey">The new license key.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetLicense(string newLicenseKey)
        {
            // The first key set is kept, so a second call cannot replace it.
            if (licenseKey != null)
                return;

            // Turns the Unicode hyphen character into an ASCII hyphen, so the Split('-') and
            // format checks further on see the expected separators.
            licenseKey = newLicenseKey.Replace('‐', '-');
        }

        /// <summary>
        /// Validates license for a specified product.
        /// </summary>
        /// <param name="productIdentifier">The product identifier.</param>
        /// <param name="releaseDate">The current product release date.</param>
        /// <param name="isProSetter">The is pro setter.</param>
        /// <param name="hashA">The hash a.</param>
        /// <param name="hashB">The hash b.</param>
        /// <param name="hashC">The hash c.</param>
        /// <returns>
        /// True if validation was successful, otherwise false.
        /// </returns>
        public bool ValidateLicense(string productIdentifier, string releaseDate, Action<bool> isProSetter,
            ref int hashA, ref int hashB, ref int hashC)
        {
            // Returning false here, rather than throwing, is the only non-exception failure path.
            if (string.IsNullOrEmpty(licenseKey))
                return false;

            if (IsOldLicenseKey())
                throw new LicenseException("The serial key is not valid. You are probably using serial key for an older " +
                    "version of the product. Please renew your license to continue using this version, or use an older " +
                    "version.");

            // The last character is a type marker and is not part of the signature; the Substring
            // lengths in the A and B paths leave it out.
            switch (licenseKey[licenseKey.Length - 1])
            {
                case 'A':
                    return ValidateLicenseA(productIdentifier, releaseDate, isProSetter, ref hashA, ref hashB, ref hashC);
                case 'B':
                    return ValidateLicenseB(productIdentifier, releaseDate, isProSetter, ref hashA, ref hashB, ref hashC);
                case 'Y':
                    return FreeLicense(isProSetter, ref hashA, ref hashB, ref hashC);
                // The return after the throw is never reached; it is there because the compiler
                // does not know the helper always throws.
                default:
                    ThrowInvalidKeyFormatException();
                    return false;
            }
        }

        // Private Methods (12) 

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool IsOldLicenseKey()
        {
            // Runs before the type dispatch, so an old-style key is rejected with its own message
            // whatever its last character is.
            return OldLicenseKeyRegex.IsMatch(licenseKey);
        }

        /// <summary>
        /// Handles keys whose signed text is 18 characters: product, release date and a further
        /// part, separated by hyphens.
        /// </summary>
        private bool ValidateLicenseA(string productIdentifier, string releaseDate, Action<bool> isProSetter,
            ref int hashA, ref int hashB, ref int hashC)
        {
            // A key shorter than 50 characters would leave too short a signature, or would make
            // Substring throw.
            if (licenseKey.Length < 50)
                ThrowInvalidKeyFormatException();

            string text = licenseKey.Substring(0, 18);
            // Length minus 19 takes everything after the text except the final type character; for
            // a 50-character key the signature is 31 characters.
            string signature = licenseKey.Substring(18, licenseKey.Length - 19);

            // The blacklist is checked before the signature, so a listed key is rejected even when
            // its signature is valid.
            ValidateBlackListedLicenses(text);
            ValidateSignature(text, signature);

            // textParts[0] is the product and textParts[1] is a yyyyMMMdd date; a text with an
            // unexpected layout fails in the later parses or comparisons.
            var textParts = text.Split('-');
            ValidateProduct(textParts[0], productIdentifier);
            ValidateReleaseDate(textParts[1], releaseDate);
            // Runs only after every check above has passed without throwing.
            SetProLicense(text, signature, isProSetter, ref hashA, ref hashB, ref hashC);

            return true;
        }

        /// <summary>
        /// Same as ValidateLicenseA, but the signed text is 28 characters and carries an extra end
        /// date as its third part.
        /// </summary>
        private bool ValidateLicenseB(string productIdentifier, string releaseDate, Action<bool> isProSetter,
            ref int hashA, ref int hashB, ref int hashC)
        {
            if (licenseKey.Length < 50)
                ThrowInvalidKeyFormatException();

            string text = licenseKey.Substring(0, 28);
            // Length minus 29 strips the 28-character text and the final type character.
            string signature = licenseKey.Substring(28, licenseKey.Length - 29);

            ValidateBlackListedLicenses(text);
            ValidateSignature(text, signature);

            var textParts = text.Split('-');
            ValidateProduct(textParts[0], productIdentifier);
            ValidateReleaseDate(textParts[1], releaseDate);
            // Only 'B' keys carry an end date, so only they can expire by the clock.
            ValidateEndDate(textParts[2]);
            SetProLicense(text, signature, isProSetter, ref hashA, ref hashB, ref hashC);

            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ValidateSignature(string text, string signature)
        {
            // A failed verification gets the same generic message as a malformed key.
            if (!SignatureVerifier.Verify(text, signature))
                ThrowInvalidKeyFormatException();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ValidateBlackListedLicenses(string license)
        {
            var licenseKey = license.ToCharArray();
            // Any one matching entry is enough to reject the key.
            if (BlacklistedKeys.Any(blacklistedKey => blacklistedKey.SequenceEqual(licenseKey)))
            {
                throw new LicenseException("The serial key is not valid.");
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ThrowInvalidKeyFormatException()
        {
            throw new LicenseException("The serial key is not valid.");
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ValidateProduct(string licenseProduct, string productIdentifier)
        {
            // Ordinal, case-sensitive comparison of the key's first part with the identifier the
            // caller passes in.
            if (licenseProduct != productIdentifier)
                throw new LicenseException("The serial key is not valid. The serial key is for a different product.");
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ValidateReleaseDate(string licenseDate, string releaseDateString)
        {
            // Both dates use yyyyMMMdd with invariant month abbreviations, for example 2022Jan15;
            // any other form throws FormatException, not LicenseException.
            DateTime releaseDate = DateTime.ParseExact(licenseDate, "yyyyMMMdd", CultureInfo.InvariantCulture);
            DateTime currentReleaseDate = DateTime.ParseExact(releaseDateString, "yyyyMMMdd", CultureInfo.InvariantCulture);
            
            // For example, a key dated 2022Jan15 gets 18 months, to 2023Jul15, and a product
            // released 2023Aug01 is rejected. A key dated 2023Jan15 gets 12 months, to 2024Jan15.
            int supportPeriodInMonths = releaseDate.Year < 2023 ? 18 : SupportPeriodInMonths;
            // A product released exactly on the last day of support is still accepted, because the
            // test is strictly less than.
            if (releaseDate.AddMonths(supportPeriodInMonths) < currentReleaseDate)
            {
                throw new LicenseException("The serial key is not valid. Please renew your license to continue using " +
                    "this version, or use an older version.");
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ValidateEndDate(string endDateString)
        {
            // The end date parses to midnight at the start of that day, so from 2024Mar01 00:00
            // onward a key ending 2024Mar01 counts as expired.
            DateTime endDate = DateTime.ParseExact(endDateString, "yyyyMMMdd", CultureInfo.InvariantCulture);
            // Uses local time, so the moment of expiry depends on the machine's time zone.
            if (DateTime.Now > endDate)
            {
                throw new LicenseException("The serial key has expired.");
            }
        }

        private void SetProLicense(string text, string signature, Action<bool> isProSetter, ref int hashA, ref int hashB, ref int hashC)
        {
            // Pro is decided only by signature length: more than 20 characters means pro.
            isProSetter(signature.Length > 20);

            // hashA is in the range 111 to 12566; Random.Next excludes the upper bound.
            int hashAResult = random.Next(111, 12567);
            // hashB minus hashA is always 23 times a number from 3 to 1795.
            int hashBResult = GetHashB(hashAResult);
            int hashCResult = 0;

            // The first callback checks the signature again and computes hashC from the factor it
            // receives; hashC stays 0 unless that callback runs before SetHashFactor returns.
            HashFactorCSetter.SetHashFactor(factorA =>
            {
                ValidateSignature(text, signature);

                // Both callers pass texts of 18 or 28 characters, so factorB is 59 on these paths.
                int factorB = text.Length > 10 ? 59 : 58;

                // For example, hashA 200 and hashB 430 give hashC = 200 × factorA + 59 × 430 = 200
                // × factorA + 25370.
                hashCResult = (factorA * hashAResult) + (factorB * hashBResult);
            }, () => ValidateSignature(text, signature));

            // The ref parameters are written only at the end, so a throw inside the callback
            // leaves the caller's values unchanged.
            hashA = hashAResult;
            hashB = hashBResult;
            hashC = hashCResult;
        }

        private int GetHashB(int hashA)
        {
            // For example, a hashA of 200 and a draw of 10 give 200 + 230 = 430.
            return hashA + 23 * random.Next(3, 1796);
        }

        /// <summary>
        /// Used for 'Y' keys: no signature, date or blacklist checks, never pro, and always returns
        /// true.
        /// </summary>
        private bool FreeLicense(Action<bool> isProSetter, ref int hashA, ref int hashB, ref int hashC)
        {
            isProSetter(false);

            hashA = random.Next(1112, 12567);
            // Here the link between the hashes is a fixed difference of 150, unlike the multiple
            // of 23 in GetHashB, and hashC is drawn on its own.
            hashB = hashA - 150;
            hashC = random.Next(123, 2447);
            return true;
        }

        #endregion Methods 
    }
}
