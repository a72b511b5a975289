/*
 * Pairs an object number with a packed cross-reference record. It offers value equality, an
 * ascending object-number comparer, and a generator for the free-entry chain of a PDF
 * cross-reference table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

internal struct XrefEntry : IEquatable<XrefEntry>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int objectNumber;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PackedCode record;

    internal XrefEntry(int objectNumber, PackedCode pdfReference)
    {
        this.objectNumber = objectNumber;
        record = pdfReference;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly IComparer<XrefEntry> ObjectNumberOrder = new ObjectNumberComparer();

    public readonly int ObjectNumber()
    {
        return objectNumber;
    }

    public readonly PackedCode Record()
    {
        return record;
    }

    /// <summary>
    /// Each yielded entry sits at the previous object's number and points to the current one, so
    /// the entries form a linked chain that starts at object 0 with generation 65535. For ids (3,0)
    /// and (7,2) and startingObjectNumber 0 it yields 0→3 gen 65535, then 3→7 gen 1, then 7→0 gen
    /// 3, closing the chain. Empty input yields nothing, and the work runs lazily as the caller
    /// enumerates.
    /// </summary>
    internal static IEnumerable<XrefEntry> EnumerateFreeEntries(IEnumerable<PdfIndirectObjectIdentifier> relevantObjectIds, int startingObjectNumber)
    {
        var prevObjectNumber = 0L;
        var prevGenNumber = (int)ushort.MaxValue;

        var found = false;
        PdfIndirectObjectIdentifier prev = default;
        using (var em = relevantObjectIds.GetEnumerator())
        while (em.MoveNext())
        {
            prev = em.Current;
            found = true;

            // checked throws OverflowException instead of wrapping if a number exceeds the int
            // range.
            yield return new(checked((int)prevObjectNumber), new PackedCode(XrefEntryType.Free, prev.ObjectNumber, prevGenNumber));

            prevObjectNumber = prev.ObjectNumber;
            prevGenNumber = prev.GenerationNumber + 1;
        }

        if (found)
        {
            yield return new(checked((int)prev.ObjectNumber), new PackedCode(XrefEntryType.Free, startingObjectNumber, prevGenNumber));
        }
    }

#pragma warning disable format
    public bool Equals(XrefEntry other) => ObjectNumber() == other.ObjectNumber() && Record() == other.Record();
    public override bool Equals(object? obj) => obj is XrefEntry other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(ObjectNumber(), Record().GetHashCode());
    public override string ToString() => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898210885), new object[] { ObjectNumber(), Record() });
    public static bool operator ==(XrefEntry left, XrefEntry right) => left.Equals(right);
    public static bool operator !=(XrefEntry left, XrefEntry right) => !(left == right);
#pragma warning restore format

    private sealed class ObjectNumberComparer : IComparer<XrefEntry>
    {
        /// <summary>
        /// Sorts by ascending object number using the sign of the difference.
        /// </summary>
        public int Compare(XrefEntry x, XrefEntry y) => x.ObjectNumber() - y.ObjectNumber();
    }
}
