/*
 * Compares graphics state resources by the entries of their sci dictionaries, so equal states can
 * be matched in hashed collections. Two resources are equal only when the dictionaries have the
 * same entry count and the same keys in the same enumeration order. Values are compared only for
 * keys that have a handler in GraphicsStateExtensions.HandlersByName, and GetHashCode folds in
 * only those same values, so resources that compare equal also hash alike.
 */
using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;

internal sealed class DictionaryComparer : IEqualityComparer<GraphicsStateResource>
{
    private DictionaryComparer()
    {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static DictionaryComparer Instance = new DictionaryComparer();

    public bool Equals(GraphicsStateResource a, GraphicsStateResource b) => Equals(a.sci, b.sci);

    public int GetHashCode(GraphicsStateResource a)
    {
        HashCode hashCode = default;

        foreach (var entry in a.sci)
        {
            if (GraphicsStateExtensions.HandlersByName.TryGetValue(entry.Key, out var comparer))
            {
                hashCode.Add(comparer.__n39cf2b4e96420d2e58ac042d(entry.Value));
            }
        }

        return hashCode.ToHashCode();
    }

    private static bool Equals(PdfDictionary a, PdfDictionary b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }

        return Equals(a.GetEnumerator(), b.GetEnumerator());
    }

    private static bool Equals(PdfDictionary.Enumerator a, PdfDictionary.Enumerator b)
    {
        // The non-short-circuit & advances both enumerators on every pass; the counts were already
        // checked equal, so both run out on the same pass.
        while (a.MoveNext() & b.MoveNext())
        {
            var entryA = a.Current;
            var entryB = b.Current;

            if (!entryA.Key.Equals(entryB.Key))
            {
                return false;
            }

            if (GraphicsStateExtensions.HandlersByName.TryGetValue(entryA.Key, out var comparer))
            {
                if (!comparer.__n7095addb43119fdeef8bcc39(entryA.Value, entryB.Value))
                {
                    return false;
                }
            }
        }

        return true;
    }
}
