/*
 * Holds a name tree that maps PdfString keys to file specifications. VerifyValue rejects any
 * specification whose EmbeddedFile is null, so every added value carries an embedded file. A key
 * may start with a portfolio folder prefix "<id>" before the file name. CreateKey adds the prefix
 * for a nonzero id, and the static helpers parse it or strip it using one shared scanner.
 * CreateUniqueKey appends _1, _2 and so on until the key is unused. Values convert between
 * dictionaries and PdfFileSpecification through attached objects.
 */
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GemBox.Pdf
{
    internal sealed class PdfEmbeddedFileSpecificationTree : PdfTree<PdfString, PdfFileSpecification>
    {
        internal PdfEmbeddedFileSpecificationTree(IPdfDictionaryProvider dictionaryProvider) : base(dictionaryProvider) { }

        private protected override PdfFileSpecification ConvertValue(PdfBasicObject value) => ((PdfDictionary)value).GetOrCreateAttachedObject<PdfFileSpecification>();

        private protected override PdfBasicObject ConvertBackValue(PdfFileSpecification value) => value.Dictionary;

        public KeyValuePair<PdfString, PdfFileSpecification> AddEmpty(string fileSpecificationName)
        {
            // The specification gets an embedded file before it is added, so it passes
            // VerifyValue.
            var value = PdfFileSpecification.Create(fileSpecificationName);

            value.SetEmbeddedFile();

            // The key is the plain name with no folder prefix.
            var key = CreateKey(fileSpecificationName);
            this.Add(key, value);

            return new KeyValuePair<PdfString, PdfFileSpecification>(key, value);
        }

        public KeyValuePair<PdfString, PdfFileSpecification> Add(string filePath)
        {
            // Passes this tree and folder id 0, and the key comes back through the out parameter.
            var value = PdfFileSpecification.CreateEmbedded(filePath, this, false, 0, out var key);

            this.Add(key, value);

            return new KeyValuePair<PdfString, PdfFileSpecification>(key, value);
        }

        private protected override void VerifyValue(PdfFileSpecification value)
        {
            base.VerifyValue(value);

            if (value.EmbeddedFile == null) { throw new ArgumentException($"{nameof(PdfFileSpecification)}.{nameof(PdfFileSpecification.EmbeddedFile)} property is null.", nameof(value)); }
        }

        internal bool TryGetKey(PdfFileSpecification value, out PdfString key)
        {
            // Scans the pairs in order and returns the key of the first value that compares equal
            // with ==, so the cost grows with the size of the tree.
            foreach (var pair in this)
            {
                if (pair.Value == value)
                {
                    key = pair.Key;
                    return true;
                }
            }

            key = null;
            return false;
        }

        /// <summary>
        /// For example, name "a.txt" with folder 3 gives "&lt;3&gt;a.txt", and folder 0 gives
        /// "a.txt"; both are encoded as UTF-16BE literal strings.
        /// </summary>
        internal static PdfString CreateKey(string name, int portfolioFolderId = 0) => PdfString.Create(
            portfolioFolderId == 0 ? name : '<' + portfolioFolderId.ToString(CultureInfo.InvariantCulture) + '>' + name,
            PdfEncoding.UTF16BE, PdfStringForm.Literal);

        /// <summary>
        /// For example, if "report.pdf" is taken, it tries "report_1.pdf", then "report_2.pdf", and
        /// so on. It returns the final name and passes out the matching key.
        /// </summary>
        internal string CreateUniqueKey(string name, bool isUrl, int portfolioFolderId, out PdfString key)
        {
            key = CreateKey(name, portfolioFolderId);

            if (ContainsKey(key))
            {
                string baseName, extension;

                // A URL keeps its whole text as the base name, so the counter goes at the very end
                // instead of before an extension.
                if (isUrl)
                {
                    baseName = name;
                    extension = string.Empty;
                }
                else
                {
                    baseName = Path.GetFileNameWithoutExtension(name);
                    extension = Path.GetExtension(name) ?? string.Empty;
                }

                var i = 0;

                do
                {
                    i++;
                    name = baseName + '_' + i.ToString(CultureInfo.InvariantCulture) + extension;
                    key = CreateKey(name, portfolioFolderId);
                }
                while (ContainsKey(key));
            }

            return name;
        }

        internal static int GetPortfolioFolderIdFromKey(PdfString key)
        {
            // "<" + portfolioFolderId + ">" + name

            var keyString = key.ToString();

            // For example, for "<42>x" the last digit is at index 2. The loop adds 2×10^0 and then
            // 4×10^1, giving 42, and it stops before the '<' at index 0.
            if (TryGetLastPortfolioFolderIdDigitPosition(keyString, out var digitPosition))
            {
                var value = 0;

                for (var index = digitPosition; index > 0;)
                {
                    value += (keyString[index] - '0') * (int)Math.Pow(10, (digitPosition - index));

                    index--;
                }

                return value;
            }

            // Keys with no valid prefix count as folder 0, the same value CreateKey uses for an
            // unprefixed name.
            return 0;
        }

        internal static PdfString RemovePortfolioFolderIdFromKey(PdfString key)
        {
            // "<" + portfolioFolderId + ">" + name

            var keyString = key.ToString();

            // Substring(digitPosition + 2) skips the last digit and the '>' after it. For example,
            // "<42>x" becomes "x", which is then re-encoded with CreateKey and no prefix.
            return TryGetLastPortfolioFolderIdDigitPosition(keyString, out var digitPosition) ?
                CreateKey(keyString.Substring(digitPosition + 2)) :
                key;
        }

        /// <summary>
        /// Returns the index of the last digit before '&gt;'. It fails when the string is empty,
        /// does not start with '&lt;', has a non-digit before '&gt;', or has no closing '&gt;'.
        /// </summary>
        private static bool TryGetLastPortfolioFolderIdDigitPosition(string value, out int index)
        {
            var length = value.Length;

            if (length == 0 || value[0] != '<')
            {
                index = -1;
                return false;
            }

            var i = 1;

            for (; i < length; i++)
            {
                var c = value[i];

                if (c == '>') { break; }
                if (c < '0' || c > '9')
                {
                    index = -1;
                    return false;
                }
            }

            // i == 1 means "<>" with no digits, and i == length means the '>' was never found.
            if (i == 1 || i == length)
            {
                index = -1;
                return false;
            }

            index = i - 1;
            return true;
        }
    }
}
