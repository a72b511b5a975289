/*
 * Reads a block of ushort offsets and a run of Record entries from a given stream position and
 * holds both arrays. Read is the only way to build one.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal sealed class TableSet
{
    private readonly ushort[] offsets;

    private readonly Record[] entries;

    private TableSet(ushort[] offsets, Record[] entries)
    {
        this.offsets = offsets;
        this.entries = entries;
    }

    public ushort[] GetOffsets()
    {
        return offsets;
    }

    public Record[] GetEntries()
    {
        return entries;
    }

    public static TableSet Read(BinaryStreamReader reader, long offset)
    {
        reader.bkpr(offset, SeekOrigin.Begin);
        // The first value is one more than the offset count, so 5 yields four offsets; the second
        // value is the Record count.
        ushort num = reader.bkqc();
        ushort length = reader.bkqc();
        ushort[] array = reader.bkqe(num - 1);
        Record[] entryArray = Record.apdr(reader, length);
        return new TableSet(array, entryArray);
    }
}
