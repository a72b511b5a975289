/*
 * Reads a table of id-keyed entries and a shared array of index pairs from a container, and lets
 * callers fetch the pairs that belong to one id.
 */
using System;
using System.IO;

internal sealed class SymbolTable : TableBase
  {
    private readonly TableEntry[] entries;
    private readonly IndexPair[] pairs;

    public SymbolTable(
      TableEntry[] entries,
      IndexPair[] pairs)
    {
      this.entries = entries;
      this.pairs = pairs;
    }

    public static SymbolTable OpenFromContainer(
      OpenTypeReader container)
    {
      ByteReader tableReader;
      if (!container.TryGetTableReader(StringTable.GetLabel(-535594529), out tableReader))
        return null;
      using (tableReader)
        return ReadTables(tableReader);
    }

    internal Span<IndexPair> FindSlice(ushort id)
    {
      foreach (TableEntry entry in entries)
      {
        // Linear search in which the first matching id wins. For example, start 3 with count 2
        // gives pairs[3] and pairs[4]; an out-of-range slice throws from Span.Slice.
        if (entry.GetId() == id)
          return pairs.AsSpan().Slice((int) entry.GetStart(), (int) entry.GetCount());
      }
      return Span<IndexPair>.Empty;
    }

    public static SymbolTable ReadTables(ByteReader reader)
    {
      // The header order is a discarded 16-bit value, the entry count, the entries offset, the
      // pairs offset and the pair count. Each block is then read at its own offset.
      reader.ReadUInt16();
      int index;
      ushort entryCount = reader.ReadUInt16();
      TableEntry[] entries;
      IndexPair[] pairs;
      uint entriesOffset = reader.ReadOffset();
      uint pairsOffset = reader.ReadOffset();
      ushort pairCount = reader.ReadUInt16();
      reader.Seek(entriesOffset, SeekOrigin.Begin);
      entries = new TableEntry[entryCount];
      pairs = new IndexPair[pairCount];
      for (index = 0; index < (int) entryCount; ++index)
      {
        ushort num1 = reader.ReadUInt16();
        ushort num2 = reader.ReadUInt16();
        ushort num3 = reader.ReadUInt16();
        entries[index] = new TableEntry(num1, num2, num3);
      }
      reader.Seek(pairsOffset, SeekOrigin.Begin);
      for (index = 0; index < (int) pairCount; ++index)
      {
        ushort first = reader.ReadUInt16();
        ushort second = reader.ReadUInt16();
        pairs[index] = new IndexPair(first, second);
      }
      return new SymbolTable(entries, pairs);
    }
  }
