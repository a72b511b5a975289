/*
 * Maps GlyphKey names to PdfEntry items; every entry stored here must have a non-null ddpq.
 * CreateName adds a bracketed number in front of the name for any index other than zero.
 * GenerateUniqueName adds " 1", " 2", and so on until clzz no longer reports the candidate key.
 * GetIndex and StripIndex read a separate angle-bracket prefix such as "<12>" through
 * TryParseIndexPrefix. TryGetKey finds the key for an entry by reference identity.
 */
using System;
using System.Collections.Generic;
using System.IO;

sealed class NamedItemRegistry: NodeBackedDictionary<GlyphKey, PdfEntry>
{
    internal NamedItemRegistry(IEditable lblCollection): base(lblCollection)
    {}

    private protected override Value2 GetSource(PdfEntry value) => value.__nb4b082ff8199f92e98f18009();

    public KeyValuePair<GlyphKey, PdfEntry> AddNew(string filePath)
    {
        // The key is the file path with index 0, so it carries no prefix.
        var lbl = PdfEntry.tks(filePath);

        lbl.tle();

        var key = CreateName(filePath, 0);
        this.cmac(key, lbl);

        return new KeyValuePair<GlyphKey, PdfEntry>(key, lbl);
    }

    public KeyValuePair<GlyphKey, PdfEntry> AddByName(string filePath)
    {
        // Here tku produces the key itself, checking against this registry.
        var lbl = PdfEntry.tku(filePath, this, false, 0, out var key);
        this.cmac(key, lbl);

        return new KeyValuePair<GlyphKey, PdfEntry>(key, lbl);
    }

    private protected override void Validate(PdfEntry item)
    {
        base.Validate(item);

        // The argument name reported is "value", not "item".
        if (item.ddpq == null)
        {
            throw new ArgumentException("An external workbook is set to null.", "value");
        }
    }

    /// <summary>
    /// Scans linearly and compares by reference. It returns the first matching key, or null and
    /// false when the entry is absent.
    /// </summary>
    internal bool TryGetKey(PdfEntry lbl, out GlyphKey key)
    {
        using (NodeBackedDictionary<GlyphKey, PdfEntry>.NodeEnumerator dictionaryEnumerator = this.cmag())
        {
            while (dictionaryEnumerator.MoveNext())
            {
                var item = dictionaryEnumerator.Current;

                if ((object)item.Value == lbl)
                {
                    key = item.Key;

                    return true;
                }
            }
        }

        key = null;
        return false;
    }

    internal static GlyphKey CreateName(string lblKey, int i)
    {
        // For example, i = 3 and "a.xls" give "[3]a.xls", and i = 0 leaves "a.xls" unchanged.
        return GlyphKey.Create(i == 0 ? lblKey : "[" + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]" + lblKey,
                              (IStringEncoder)EncodingProvider.bmke(), BinaryEncoding.Literal);
    }

    internal string GenerateUniqueName(string filePath, bool isActiveX, int i, out GlyphKey lblKey)
    {
        lblKey = CreateName(filePath, i);

        if (this.clzz(lblKey))
        {
            string fileName;
            string fileExt;

            // ActiveX names are numbered as a whole, with no extension split off.
            if (isActiveX)
            {
                fileName = filePath;
                fileExt = string.Empty;
            }
            else
            {
                fileName = Path.GetFileNameWithoutExtension(filePath);
                fileExt = Path.GetExtension(filePath) ?? string.Empty;
            }

            var j = 0;
            // For example, if "Book.xlsx" is taken, this tries "Book 1.xlsx", then "Book 2.xlsx",
            // and so on.
            do
            {
                j++;
                filePath = fileName + " " + j.ToString(System.Globalization.CultureInfo.InvariantCulture) + fileExt;
                lblKey = CreateName(filePath, i);
            }
            while (this.clzz(lblKey));
        }

        return filePath;
    }

    internal static int GetIndex(GlyphKey lblInfoKey)
    {
        int sheetIndex, multiplier;
        var lblKeyStr = lblInfoKey.ToString();

        // For "<12>abc", endIndex is 2. The loop adds '2'×1 and '1'×10 to give 12, and stops
        // before reading '<' at position 0.
        if (TryParseIndexPrefix(lblKeyStr, out var endIndex))
        {
            sheetIndex = 0;
            var j = endIndex;
            multiplier = 1;
            while (j > 0)
            {
                sheetIndex += (lblKeyStr[j] - '0') * multiplier;
                j--;
                multiplier *= 10;
            }

            return sheetIndex;
        }

        // A key with no valid prefix counts as index 0.
        return 0;
    }

    internal static GlyphKey StripIndex(GlyphKey lblInfoKey)
    {
        var lblKeystr = lblInfoKey.ToString();
        if (!TryParseIndexPrefix(lblKeystr, out var endIndex))
        {
            return lblInfoKey;
        }

        // Skips the digits and the '>'. For example, "<12>abc" becomes "abc".
        return CreateName(lblKeystr.Substring(endIndex + 2), 0);
    }

    static bool TryParseIndexPrefix(string lblKeystr, out int endIndex)
    {
        var n = lblKeystr.Length;

        if (n == 0 || lblKeystr[0] != '<')
        {
            endIndex = -1;
            return false;
        }

        var i = 1;
        for (; i < n; i++)
        {
            var c = lblKeystr[i];
            if (c == '>')
            {
                break;
            }

            if (c < '0' || c > '9')
            {
                endIndex = -1;
                return false;
            }
        }

        // Rejects "<>", which has no digits, and "<12", which has no closing '>'.
        if (i == 1 || i == n)
        {
            endIndex = -1;
            return false;
        }

        endIndex = i - 1;
        return true;
    }
}
