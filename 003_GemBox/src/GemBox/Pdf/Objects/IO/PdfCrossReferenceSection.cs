/*
 * Holds the subsections of one cross-reference section in ascending object-number order and finds
 * the subsection that owns an object number. One constructor takes parsed subsections and merges
 * them through a SortedDictionary keyed by object-number ranges, either trimming later subsections
 * where they overlap earlier ones or throwing. The other constructor builds subsections from file
 * object entries by grouping consecutive object numbers. Size and TryGetEntry both rely on that
 * sorted order, and CalculateFieldSizes folds every subsection into one set of field widths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GemBox.Collections;

namespace GemBox.Pdf.Objects.IO;

[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(EnumerableDebugView<PdfCrossReferenceSubsection>))]
internal sealed class PdfCrossReferenceSection : IEnumerable<PdfCrossReferenceSubsection>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfCrossReferenceSubsection[] subsections;

    internal PdfCrossReferenceSection(List<PdfCrossReferenceSubsection> subsections, bool allowOverlap, int entryLength)
    {
        // Sort rewrites the caller's list in place before it is copied into the array.
        Sort(subsections, allowOverlap, entryLength);

        this.subsections = subsections.ToArray();
    }

    internal PdfCrossReferenceSection(List<PdfFileObjectEntry> fileObjectEntries)
    {
        List<PdfCrossReferenceSubsection> subsections = new List<PdfCrossReferenceSubsection>();

        if (fileObjectEntries.Count > 0)
        {
            // Sorts the caller's list in place; the adjacency check below depends on this order.
            fileObjectEntries.Sort(PdfFileObjectEntry.Comparer);

            // Compress the 'fileObjectEntries' into subsections.
            // Each subsection is a continuous array of object numbers.
            // E.g. If 'fileObjectEntries' = [0, 1, 4, 7, 8, 9], then we need three cross-reference entry subsections: [0, 1], [4], [7, 8, 9].
            var first = 0;          // index of the first object in the subsection
            var count = 1;          // total number of adjacent objects in the subsection

            for (var i = 1; i < fileObjectEntries.Count; i++)
            {
                var second = fileObjectEntries[i].ObjectNumber;         // object number of the current entry
                var difference = second - fileObjectEntries[i - 1].ObjectNumber;     // distance from the previous object number

                if (difference == 1)
                {
                    // Next object number is adjacent - so we must extend this subsection.
                    count++;
                }
                else
                {
                    // Add current subsection to the list and process a new one, which should be defined after the gap.
                    subsections.Add(new PdfCrossReferenceSubsection(fileObjectEntries, first, count));

                    first = i;
                    count = 1;
                }
            }

            // Add last subsection to the list.
            subsections.Add(new PdfCrossReferenceSubsection(fileObjectEntries, first, count));
        }
        else
        {
            // An empty input still yields one empty subsection at object 0, so Size, which reads
            // the last subsection, returns 0 instead of failing on an empty array.
            subsections.Add(new PdfCrossReferenceSubsection(fileObjectEntries, 0, 0));
        }

        this.subsections = subsections.ToArray();
    }

    [System.Reflection.Obfuscation]
    public int Count => subsections.Length;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int Size
    {
        get
        {
            var subsection = subsections[subsections.Length - 1];      // object numbers are always sorted

            // E.g. a last subsection [7, 8, 9] gives 7 + 3 = 10, one past the highest object
            // number.
            return subsection.FirstObjectNumber + subsection.Count;
        }
    }

    internal PdfCrossReferenceSubsection this[int index] => subsections[index];

    internal bool TryGetEntry(int objectNumber, out PdfCrossReferenceSubsection subsection, out int subsectionEntryIndex)
    {
        // A non-negative result is the index of the subsection containing objectNumber, and the
        // entry index is the offset from that subsection's first number; e.g. 8 in [7, 8, 9] gives
        // 1.
        var subsectionIndex = subsections.BinarySearch(objectNumber);

        if (subsectionIndex >= 0)
        {
            subsection = subsections[subsectionIndex];
            subsectionEntryIndex = objectNumber - subsection.FirstObjectNumber;
            return true;
        }

        subsection = null!;
        subsectionEntryIndex = -1;
        return false;
    }

    private static void Sort(List<PdfCrossReferenceSubsection> subsections, bool allowOverlap, int entryLength)
    {
        // ObjectNumberRange compares overlapping ranges as equal, so a lookup here finds any
        // already added subsection that overlaps the new one.
        SortedDictionary<ObjectNumberRange, PdfCrossReferenceSubsection> sortedSubsections = new SortedDictionary<ObjectNumberRange, PdfCrossReferenceSubsection>();

        foreach (var subsection in subsections)
        {
            AddSorted(sortedSubsections, subsection, allowOverlap, entryLength);
        }

        subsections.Clear();
        subsections.AddRange(sortedSubsections.Values);
    }

    private static void AddSorted(IDictionary<ObjectNumberRange, PdfCrossReferenceSubsection> sortedSubsections, PdfCrossReferenceSubsection subsection, bool allowOverlap, int entryLength)
    {
        var range = new ObjectNumberRange(subsection);

        if (!sortedSubsections.TryGetValue(new ObjectNumberRange(subsection), out var existingSubsection))
        {
            sortedSubsections.Add(range, subsection);
            return;
        }

        // Earlier subsections win: the overlapping part of the new one is dropped, and only its
        // parts outside the existing range are re-added. E.g. existing [5..9] and new [3..12] give
        // differenceStart 5 - 3 = 2 and differenceEnd 12 - 9 = 3, which go to GetRangeStart and
        // GetRangeEnd. Each result is added recursively, so it can be trimmed again against other
        // ranges.
        if (allowOverlap)
        {
            var existingRange = new ObjectNumberRange(existingSubsection);
            var differenceStart = existingRange.First - range.First;
            var differenceEnd = range.Last - existingRange.Last;

            if (differenceStart > 0)
            {
                AddSorted(sortedSubsections, subsection.GetRangeStart(differenceStart), allowOverlap, entryLength);
            }

            if (differenceEnd > 0)
            {
                AddSorted(sortedSubsections, subsection.GetRangeEnd(differenceEnd, entryLength), allowOverlap, entryLength);
            }
        }
        else
        {
            throw new InvalidPdfFileException("PDF cross-reference section contains subsections whose object numbers are overlapping.", 48);
        }
    }

    internal int[] CalculateFieldSizes()
    {
        // w and both maxima start at zero and are shared across all subsections, so the final
        // widths fit the largest values in the whole section.
        var w = new int[3];

        var maxByteOffsetOrObjectNumber = 0L;
        ushort maxGenerationNumberOrObjectIndex = 0;

        for (var i = 0; i < subsections.Length; i++)
        {
            subsections[i].UpdateFieldSizes(w, ref maxByteOffsetOrObjectNumber, ref maxGenerationNumberOrObjectIndex);
        }

        return w;
    }

    /// <summary>
    /// The array is cast to IEnumerable&lt;T&gt; because an array's own GetEnumerator is
    /// non-generic.
    /// </summary>
    public IEnumerator<PdfCrossReferenceSubsection> GetEnumerator() => ((IEnumerable<PdfCrossReferenceSubsection>) subsections).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => subsections.GetEnumerator();

    private readonly struct ObjectNumberRange : IComparable<ObjectNumberRange>
    {
        public readonly int First;
        public readonly int Last;

        public ObjectNumberRange(PdfCrossReferenceSubsection subsection)
            : this(subsection.FirstObjectNumber, subsection.FirstObjectNumber + subsection.Count - 1)
        {
        }

        public ObjectNumberRange(int first, int last)
        {
            First = first;
            Last = last;
        }

        /// <summary>
        /// Orders disjoint ranges by position and returns 0 for any overlap; e.g. [3..12] against
        /// [5..9] compares equal, which the dictionary lookups rely on.
        /// </summary>
        public int CompareTo(ObjectNumberRange other) => Last < other.First ? -1 : other.Last < First ? 1 : 0;

        public override string ToString() => GemBox.Messages.Format("First = {0}, Last = {1}", First, Last);
    }
}
