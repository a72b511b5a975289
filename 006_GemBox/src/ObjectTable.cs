/*
 * Keeps a contiguous run of object entries that starts at FirstObjectNumber, so object number n
 * sits at index n − FirstObjectNumber, plus a stream offset for the run. A table is either created
 * empty at a fixed size and filled through SetObject, or copied from a slice of a DrawCommand
 * list. TakeHead and SplitTail cut it into front and back tables. WriteEntries calls each entry in
 * index order with shared widths and running offset and generation refs. The IComparable<int>
 * implementation lets a search find the table that covers an object number.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<ObjectEntry>))]
internal sealed class ObjectTable : IEnumerable<ObjectEntry>, IEnumerable, System.IComparable<int>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ObjectEntry[] entries;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long streamOffset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int firstObjectNumber;

    internal ObjectTable(int firstObjectNumber, int capacity, long offsetPosition)
    {
        this.firstObjectNumber = firstObjectNumber;
        SetStreamOffset(offsetPosition);
        entries = new ObjectEntry[capacity];
    }

    /// <summary>
    /// Copies count entries starting at index. The first object number comes from the entry at
    /// index, or is 0 for an empty list, and the stream offset is left at 0.
    /// </summary>
    internal ObjectTable(IList<DrawCommand> xrefTableEntries, int index, int count)
    {
        firstObjectNumber = xrefTableEntries.Count > 0 ? xrefTableEntries[index].crnr() : 0;
        entries = new ObjectEntry[count];
        for (int i = 0; i < count; i++)
        {
            entries[i] = xrefTableEntries[index + i].crns();
        }
    }

    internal long GetStreamOffset()
    {
        return streamOffset;
    }

    internal void SetStreamOffset(long value)
    {
        streamOffset = value;
    }

    public int FirstObjectNumber
    {
        get
        {
            return firstObjectNumber;
        }
    }

    public int Count
    {
        get
        {
            return entries.Length;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [IndexerName("cydr")]
    internal ObjectEntry this[int index]
    {
        get
        {
            return entries[index];
        }
    }

    internal void SetObject(int index, ObjectEntry value)
    {
        entries[index] = value;
    }

    /// <summary>
    /// offset is the number of trailing entries kept and must lie between 0 and Count, or
    /// Array.Copy throws. With Count 10 and offset 3 the shift is 7: entries 7 to 9 are copied, the
    /// new first object number is FirstObjectNumber + 7, and the stream offset grows by 7 ×
    /// fieldCoefficient.
    /// </summary>
    internal ObjectTable SplitTail(int offset, int fieldCoefficient)
    {
        int objectNumberShift = Count - offset;
        ObjectTable xrefTableSubsection = new ObjectTable(FirstObjectNumber + objectNumberShift, offset, GetStreamOffset() + (fieldCoefficient * objectNumberShift));
        System.Array.Copy(entries, objectNumberShift, xrefTableSubsection.entries, 0, xrefTableSubsection.entries.Length);
        return xrefTableSubsection;
    }

    /// <summary>
    /// Keeps the first length entries with the same first object number and stream offset; a length
    /// above Count makes Array.Copy throw.
    /// </summary>
    internal ObjectTable TakeHead(int length)
    {
        ObjectTable xrefTableSubsection = new ObjectTable(FirstObjectNumber, length, GetStreamOffset());
        System.Array.Copy(entries, 0, xrefTableSubsection.entries, 0, xrefTableSubsection.entries.Length);
        return xrefTableSubsection;
    }

    internal void WriteEntries(int[] widths, ref long byteOffset, ref ushort generationNumber)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i].agmg(widths, ref byteOffset, ref generationNumber);
        }
    }

    public IEnumerator<ObjectEntry> GetEnumerator()
    {
        return ((IEnumerable<ObjectEntry>)entries).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    /// <summary>
    /// Returns 0 when the number falls inside the table, a positive value when it is below
    /// FirstObjectNumber, and a negative one when it is past the end. With FirstObjectNumber 10 and
    /// Count 5, 8 gives 2 and 17 gives −7. An empty table asked for 10 gives −1 rather than 0.
    /// </summary>
    int System.IComparable<int>.CompareTo(int objectNumber)
    {
        int index = objectNumber - FirstObjectNumber;
        if (index < 0 || index >= Count)
        {
            if (index == 0)
            {
                return -1;
            }
            return -index;
        }
        return 0;
    }
}
