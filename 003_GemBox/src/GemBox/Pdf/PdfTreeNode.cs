/*
 * Provides static accessors for the Kids, Limits and key-typed entry arrays of tree node
 * dictionaries, and the key comparers that PdfTree uses in all of its binary searches. The generic
 * class picks the Names entry with a string comparer for PdfString keys, or the Nums entry with an
 * integer comparer for PdfInteger keys; any other key type makes its static initialization fail.
 */
using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Pdf;

/// <summary>
///   Represents a PDF tree node.
/// </summary>
internal abstract class PdfTreeNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo KidsEntryInfo = new(
        "Kids", PdfValueTypes.Array, 97, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo LimitsEntryInfo = new(
        "Limits", PdfValueTypes.Array, 97, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

    /// <summary>
    /// Returns null when the node has no Kids, which PdfTree treats as the mark of a leaf.
    /// </summary>
    internal static PdfArray? GetKids(PdfDictionary node) => (PdfArray?)node[KidsEntryInfo];

    internal static void SetKids(PdfDictionary node, PdfArray? value) => node[KidsEntryInfo] = value?.AsSettable(false);

    /// <summary>
    /// The array holds the lowest and highest key under the node, in that order, as read by
    /// PdfTree's kid search.
    /// </summary>
    internal static PdfArray? GetLimits(PdfDictionary node) => (PdfArray?)node[LimitsEntryInfo];

    internal static void SetLimits(PdfDictionary node, PdfArray? value) => node[LimitsEntryInfo] = value?.AsSettable(false);

    /// <summary>
    /// Orders strings element by element on their values, and when one is a prefix of the other, by
    /// length.
    /// </summary>
    private protected sealed class PdfStringComparer : IComparer<PdfString>
    {
        public int Compare(PdfString? x, PdfString? y)
        {
            int result = 0;

            var left = x!.Value!;
            var right = y!.Value!;

            for (int i = 0, count = Math.Min(left.Count, right.Count); i < count; i++)
            {
                // The sign of the first differing element's difference decides the order.
                result = left[i] - right[i];

                if (result != 0)
                    break;
            }

            // Equal over the shared length, so the shorter string sorts first; e.g. "ab" against
            // "abc" gives 2 - 3 = -1.
            if (result == 0)
                result = x.Length - y.Length;

            return result;
        }
    }

    private protected sealed class PdfIntegerComparer : IComparer<PdfInteger>
    {
        public int Compare(PdfInteger? x, PdfInteger? y)
        {
            // The sign of the difference gives the order; e.g. 3 against 7 gives -4, so 3 sorts
            // first.
            return x!.Value - y!.Value;
        }
    }
}

/// <summary>
///   Represents a PDF tree node.
/// </summary>
internal sealed class PdfTreeNode<TKey> : PdfTreeNode
{
    /// <summary>
    /// Resolved once per key type: Names for PdfString keys, Nums for PdfInteger keys.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo EntriesEntryInfo = CreateEntriesEntryInfo();

    /// <summary>
    /// Shared by every tree with this key type for both the Limits search and the entries search.
    /// </summary>
    internal static readonly IComparer<TKey> Comparer = CreateComparer();

    /// <summary>
    /// Returns the flat array of alternating keys and values, or null for a node that only has
    /// Kids.
    /// </summary>
    internal static PdfArray? GetEntries(PdfDictionary node) => (PdfArray?)node[EntriesEntryInfo];

    internal static void SetEntries(PdfDictionary node, PdfArray? value) => node[EntriesEntryInfo] = value?.AsSettable(false);

    private static PdfDictionaryEntryInfo CreateEntriesEntryInfo()
    {
        var type = typeof(TKey);

        if (type == typeof(PdfString))
        {
            return new PdfDictionaryEntryInfo(
                "Names", PdfValueTypes.Array, 97, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);
        }

        if (type == typeof(PdfInteger))
        {
            return new PdfDictionaryEntryInfo(
                "Nums", PdfValueTypes.Array, 99, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);
        }

        throw new NotSupportedException();
    }

    private static IComparer<TKey> CreateComparer()
    {
        var type = typeof(TKey);

        if (type == typeof(PdfString))
            return (IComparer<TKey>)new PdfStringComparer();

        if (type == typeof(PdfInteger))
            return (IComparer<TKey>)new PdfIntegerComparer();

        throw new NotSupportedException();
    }
}
