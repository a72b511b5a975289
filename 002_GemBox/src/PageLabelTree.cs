/*
 * Maps zero-based page indexes to label strings through a number tree of PageLabel entries.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;

using System;
using System.Globalization;

internal sealed class PageLabelTree : PdfTree<PdfInteger, PageLabel>
{
    internal PageLabelTree(CollectionStorage source) : base(source) => PdfObjectExtensions.AssignOwner(this, source.GetDictionary());

    private protected override PdfBasicObject WriteValue(PageLabel value) => value.GetDictionary();

    internal string GetLabel(PdfInteger key)
    {
        var numberValue = key.Value;
        if (this.Count == 0)
        {
            // With no label ranges, page index 0 reads "1".
            return (numberValue + 1).ToString(CultureInfo.InvariantCulture);
        }

        var prefixKey = key;

        if (!this.TryGetValue(key, out var prefix))
        {
            // Takes the last entry whose key is below the index. The early break relies on the
            // tree enumerating keys in ascending order.
            foreach (var item in this)
            {
                var currKey = item.Key;
                if (currKey.Value >= key.Value)
                {
                    break;
                }
                prefix = item.Value;
                prefixKey = currKey;
            }
        }

        if (prefix == default)
        {
            // When no range starts at or before the index, the plain one-based number is used.
            return (numberValue + 1).ToString(CultureInfo.InvariantCulture);
        }

        if (prefix.GetNumberingStyle() == 0)
        {
            return prefix.Prefix ?? String.Empty;
        }
        else
        {
            // The number counts on from the range's start value; for example, a range at key 4
            // starting at 1 gives page index 6 the value 1 + (6 − 4) = 3, which is formatted in
            // the range's numbering style.
            var result = NumberingFormatter.Format(prefix.GetStartValue() + (numberValue - prefixKey.Value), prefix.GetNumberingStyle(), ResourceStrings.ResolveString(1898417153));
            return prefix.Prefix + result;
        }
    }
}
