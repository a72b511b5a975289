/*
 * Holds three lists (certificate references, binary payloads and encoded payloads) and hands them
 * out directly through getters. ToString reports only their counts, for example "<2, 0, 1>".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class CollectionBundle
{
    private readonly IList<CertificateRef> firstList;
    private readonly IList<BinaryPayload> secondList;
    private readonly IList<EncodedPayload> thirdList;
    public IList<CertificateRef> GetFirstList()
    {
        return firstList;
    }
    public IList<BinaryPayload> GetSecondList()
    {
        return secondList;
    }
    public IList<EncodedPayload> GetThirdList()
    {
        return thirdList;
    }
    public override string ToString()
    {
        return string.Format(null, "<{0:d}, {1:d}, {2:d}>", GetFirstList().Count, GetSecondList().Count, GetThirdList().Count);
    }
    /// <summary>
    /// Turns a sequence into a read-only collection: a null or empty input gives the shared empty
    /// instance, and any null element throws ArgumentNullException. Otherwise the items are copied
    /// into an array and wrapped. The Any check runs before ToArray, so the source is enumerated
    /// twice.
    /// </summary>
    private static ReadOnlyCollection<T> ToReadOnly<T>(IEnumerable<T> source, string paramName)
    {
        if (source == null)
        {
            return Empty2<T>.Value;
        }
        if (source.Any((T item) => item == null))
        {
            throw new ArgumentNullException("An invalid argument");
        }
        T[] items = source.ToArray();
        if (items.Length == 0)
        {
            return Empty2<T>.Value;
        }
        else
        {
            return Array.AsReadOnly(items);
        }
    }
}
