/*
 * Stores a consecutive run of cross-reference entries that starts at a first object number,
 * together with the offset where the run begins. Sections can be split into head and tail parts
 * and written out entry by entry with a running position and generation. Through IComparable<int>,
 * each section can be compared with an object number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<XrefEntry>))]
internal sealed class XrefSection : IEnumerable<XrefEntry>, IComparable<int>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly XrefEntry[] entries;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int firstObjectNumber;

    internal XrefSection(int firstObjectNumber, int count, long offset)
    {
        this.firstObjectNumber = firstObjectNumber;
        this.SetOffset(offset);
        this.entries = new XrefEntry[count];
    }

    internal XrefSection(System.Collections.Generic.IList<RowColumn> rows, int start, int count)
    {
        // The first object number is taken from rows[start], and an empty row list gives 0; the
        // offset stays 0 for sections built this way.
        this.firstObjectNumber = rows.Count > 0 ? rows[start].GetObjectNumber() : 0;
        this.entries = new XrefEntry[count];

        for (int i = 0; i < count; i++)
            entries[i] = rows[start + i].GetEntry();
    }


    internal long GetOffset()
    {
        return this.offset;
    }


    internal void SetOffset(long value)
    {
        this.offset = value;
    }



    public int FirstObjectNumber
    {
        get
        {
            return this.firstObjectNumber;
        }
    }

    public int Count
    {
        get
        {
            return this.entries.Length;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal XrefEntry this[int index]
    {
        get
        {
            return this.entries[index];
        }
    }


    internal void SetEntry(int index, XrefEntry entry)
    {
        this.entries[index] = entry;
    }


    internal XrefSection TakeTail(int count, int entrySize)
    {
        // Example: with first 10, five entries and offset 1000, TakeTail(2, 20) skips 3 entries,
        // giving first 13, offset 1060 and the last two entries.
        var skipped = Count - count;
        var section = new XrefSection(FirstObjectNumber + skipped, count, this.GetOffset() + entrySize * skipped);
        Array.Copy(this.entries, skipped, section.entries, 0, section.entries.Length);
        return section;
    }


    internal XrefSection TakeHead(int count)
    {
        // Keeps the first number and offset, and copies the first count entries.
        var section = new XrefSection(FirstObjectNumber, count, this.GetOffset());
        Array.Copy(this.entries, 0, section.entries, 0, section.entries.Length);
        return section;
    }


    internal void WriteEntries(int[] widths, ref long position, ref ushort generation)
    {
        // Position and generation are passed by reference, so each entry continues from the state
        // the previous one left.
        for (int i = 0; i < entries.Length; i++)
            entries[i].Write(widths, ref position, ref generation);
    }

    public IEnumerator<XrefEntry> GetEnumerator()
    {
        return ((IEnumerable<XrefEntry>)entries).GetEnumerator();
    }

    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    int IComparable<int>.CompareTo(int objectNumber)
    {
        // Returns 0 when objectNumber lies in [first, first + Count), a positive value when it is
        // below and a negative one when it is above. With first 10 and Count 5, 12 gives 0, 7
        // gives 3 and 20 gives -10.
        int difference = objectNumber - this.FirstObjectNumber;
        if (difference >= 0 && difference < this.Count)
            return 0;

        // Reached only for an empty section, where a number equal to the first one is treated as
        // lying above it.
        if (difference == 0)
            return -1;

        return -difference;
    }
}
