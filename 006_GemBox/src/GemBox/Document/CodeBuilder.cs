/*
 * Turns a digit string into a barcode pattern string. Encode checks the length (6, 8 or 12) and
 * the leading number-system digit (0 or 1), compresses a 12-digit input into a shorter digit
 * string, and picks a parity sequence from the number system and the final check digit. Each
 * parity symbol then selects the odd or even pattern for the next digit, and fixed strings are
 * placed before and after the digit patterns. BuildName is the override through which the base
 * class obtains that result; the text lives in the inherited cewq field, which Encode overwrites
 * when it compresses.
 */
using System;
using System.Text;

namespace GemBox.Document
{
    internal sealed class CodeBuilder : ValidatedText, IBarcodeEncoder
    {
        /// <summary>
        /// Ten entries indexed by digit 0-9, used for a digit whose parity symbol is 'a'.
        /// </summary>
        private readonly string[] oddPatterns = new[]
        {
            ResourceStrings.GetString(-1865229778), ResourceStrings.GetString(-1865229808), ResourceStrings.GetString(-1865229822), ResourceStrings.GetString(-1865229708), ResourceStrings.GetString(-1865229722), ResourceStrings.GetString(-1865229720), ResourceStrings.GetString(-1865229734), ResourceStrings.GetString(-1865229748), ResourceStrings.GetString(-1865229634), ResourceStrings.GetString(-1865229664)
        };

        /// <summary>
        /// Ten entries indexed by digit 0-9, used for a digit whose parity symbol is 'b'.
        /// </summary>
        private readonly string[] evenPatterns = new[]
        {
            ResourceStrings.GetString(-1865229678), ResourceStrings.GetString(-1865229692), ResourceStrings.GetString(-1865229578), ResourceStrings.GetString(-1865229576), ResourceStrings.GetString(-1865229590), ResourceStrings.GetString(-1865229604), ResourceStrings.GetString(-1865229618), ResourceStrings.GetString(-1865230032), ResourceStrings.GetString(-1865230046), ResourceStrings.GetString(-1865230060)
        };

        private readonly string[] parityPatterns = new[]
        {
            ResourceStrings.GetString(-1865229942), ResourceStrings.GetString(-1865229827), ResourceStrings.GetString(-1865229856), ResourceStrings.GetString(-1865229869), ResourceStrings.GetString(-1865229882), ResourceStrings.GetString(-1865229879), ResourceStrings.GetString(-1865230276), ResourceStrings.GetString(-1865230289), ResourceStrings.GetString(-1865230318), ResourceStrings.GetString(-1865230331)
        };

        /// <summary>
        /// Parity sequences for number system 0, indexed by the check digit, so each of the ten
        /// check digits has its own entry.
        /// </summary>
        private readonly string[] paritySystemZero = new[]
        {
            ResourceStrings.GetString(-1865237042), ResourceStrings.GetString(-1865237455), ResourceStrings.GetString(-1865237468), ResourceStrings.GetString(-1865237481), ResourceStrings.GetString(-1865237478), ResourceStrings.GetString(-1865237491), ResourceStrings.GetString(-1865237392), ResourceStrings.GetString(-1865237405), ResourceStrings.GetString(-1865237418), ResourceStrings.GetString(-1865237415)
        };

        /// <summary>
        /// Parity sequences for number system 1, indexed by the check digit; entries 1-9 are the
        /// same resource strings as parityPatterns, and only entry 0 differs.
        /// </summary>
        private readonly string[] paritySystemOne = new[]
        {
            ResourceStrings.GetString(-1865237428), ResourceStrings.GetString(-1865229827), ResourceStrings.GetString(-1865229856), ResourceStrings.GetString(-1865229869), ResourceStrings.GetString(-1865229882), ResourceStrings.GetString(-1865229879), ResourceStrings.GetString(-1865230276), ResourceStrings.GetString(-1865230289), ResourceStrings.GetString(-1865230318), ResourceStrings.GetString(-1865230331)
        };

        public CodeBuilder(string text)
        {
            cewq = text;
        }

        private string Encode()
        {
            if (cewq.Length != 6 && cewq.Length != 8 && cewq.Length != 12)
            {
                Fail(ResourceStrings.GetString(-1865237313));
            }

            if (!ValidatedText.IsValid(cewq))
            {
                Fail(ResourceStrings.GetString(-1865237260));
            }

            // The first and last characters are parsed whatever the length, so for every accepted
            // length the first digit is the number system and the last is the check digit that
            // indexes the parity tables.
            var firstDigit = cewq[0].ToString();
            int numberSystem = int.Parse(firstDigit);

            if (numberSystem != 0 && numberSystem != 1)
            {
                Fail(ResourceStrings.GetString(-1865237289));
            }

            var lastDigit = cewq[cewq.Length - 1].ToString();
            int checkDigit = int.Parse(lastDigit);

            // Manufacturer is characters 1-5 and product is characters 6-10; character 11 is the
            // check digit already read. For "0"+"12345"+"00007"+"9", manufacturer is "12345" and
            // product "00007", which parses to 7; if neither suffix test matches and cviy is
            // false, the fourth branch yields "123457".
            if (cewq.Length == 12)
            {
                string compressed;
                compressed = string.Empty;

                var manufacturer = cewq.Substring(1, 5);
                var product = cewq.Substring(6, 5);

                // The branches are tried in order and the first match wins. Each caps the product
                // value differently (999, 99, 9, then 5 to 9), and a product outside every case
                // goes to Fail.
                if ((manufacturer.EndsWith(ResourceStrings.GetString(-1865239765)) || manufacturer.EndsWith(ResourceStrings.GetString(-1865226131)) || manufacturer.EndsWith(ResourceStrings.GetString(-1865239791))) && int.Parse(product) <= 999)
                {
                    compressed += manufacturer.Substring(0, 2);
                    compressed += product.Substring(2, 3);
                    compressed += manufacturer[2].ToString();
                }
                else if (manufacturer.EndsWith(ResourceStrings.GetString(-1865220398)) && int.Parse(product) <= 99)
                {
                    compressed += manufacturer.Substring(0, 3);
                    compressed += product.Substring(3, 2);
                    compressed += ResourceStrings.GetString(-1865220767);
                }
                else if (StringExtensions.cviy(manufacturer, '0') && int.Parse(product) <= 9)
                {
                    compressed += manufacturer.Substring(0, 4);
                    compressed += product[4].ToString();
                    compressed += ResourceStrings.GetString(-1865220682);
                }
                else if (!StringExtensions.cviy(manufacturer, '0') && int.Parse(product) <= 9 && int.Parse(product) >= 5)
                {
                    compressed += manufacturer;
                    compressed += product[4].ToString();
                }
                else
                {
                    Fail(ResourceStrings.GetString(-1865239801));
                }

                // From here on cewq holds the compressed digits, so the parity loop below indexes
                // into those rather than into the original 12.
                cewq = compressed;
            }

            string parity;
            parity = string.Empty;
            if (numberSystem == 0)
            {
                parity = paritySystemZero[checkDigit];
            }
            else
            {
                parity = paritySystemOne[checkDigit];
            }

            var result = ResourceStrings.GetString(-1865226060);
            var position = 0;
            // position advances for every parity symbol, so a symbol other than 'a' or 'b'
            // consumes a digit without adding a pattern.
            foreach (var symbol in parity)
            {
                var digitText = cewq[position++].ToString();
                var digit = int.Parse(digitText);

                if (symbol == 'a')
                {
                    result += oddPatterns[digit];
                }
                else if (symbol == 'b')
                {
                    result += evenPatterns[digit];
                }
            }

            result += ResourceStrings.GetString(-1865230179);
            result += ResourceStrings.GetString(-1865220809);
            return result;
        }

        /// <summary>
        /// Each call runs Encode again on the current cewq, which after a 12-digit encode already
        /// holds the compressed digits.
        /// </summary>
        protected override string BuildName()
        {
            return Encode();
        }
    }
}
