/*
 * Compares Annotation2 values by the attribute dictionary each holds, through the shared Instance.
 * Two sets are equal only when they have the same count and the same names in the same enumeration
 * order. Values are compared only for names that have a handler in HandlersByKey. The hash uses
 * only those handled values, so equal sets always hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class AttributeSetComparer : IEqualityComparer<Annotation2>
{
    private AttributeSetComparer()
    {
    }

    public bool Equals(Annotation2 a, Annotation2 b)
	{
		return AttributeSetComparer.AreEqual(a.bafp, b.bafp);
	}

	public int GetHashCode(Annotation2 a)
	{
		HashCode hashCode = default(HashCode);
		using (PdfDictionary.AttributeEnumerator enumerator = a.bafp.bikw())
		{
			while (enumerator.MoveNext())
			{
				NamedValue attribute = enumerator.Current;
				if (GraphicsStateExtensions.HandlersByKey.TryGetValue(attribute.GetName(), out IPropertyStore store))
				{
					hashCode.Add<int>(store.ComputeHash(attribute.GetValue()));
				}
			}
		}
		return hashCode.ToHashCode();
	}

	private static bool AreEqual(PdfDictionary a, PdfDictionary b)
	{
		return a.Count == b.Count && AttributeSetComparer.AreEqual(a.bikw(), b.bikw());
	}

    private static bool AreEqual(PdfDictionary.AttributeEnumerator a, PdfDictionary.AttributeEnumerator b)
    {
        // The non-short-circuit & advances both enumerators on every pass. Since the counts
        // already match, both run out on the same pass.
        while (a.MoveNext() & b.MoveNext())
        {
            NamedValue first = a.Current;
            NamedValue second = b.Current;

            if (!first.GetName().Equals(second.GetName()))
            {
                return false;
            }

            // A name with no registered handler matches on its name alone, whatever the two values
            // are.
            if (GraphicsStateExtensions.HandlersByKey.TryGetValue(first.GetName(), out IPropertyStore store) && !store.IsSameValue(first.GetValue(), second.GetValue()))
            {
                return false;
            }
        }

        return true;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static AttributeSetComparer Instance = new AttributeSetComparer();
}
