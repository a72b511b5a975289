/*
 * Builds lookup tables keyed by a parent code point from a table that lists, for each parent, an
 * offset to a range list and an offset to a direct code-to-gid map. Load reads all of them into
 * one dictionary and yields one subtable per mapping entry, all of them sharing that dictionary.
 * The generic lookup override always fails, so gids are found only through Lookup with the parent
 * code point.
 */
using System;
using System.Collections.Generic;
using System.IO;

sealed class LookupSubtable2 : TokenBase
{
  readonly Dictionary<int, LookupSubtable2.RangeTable> rangeTables;

  LookupSubtable2(Dictionary<int, LookupSubtable2.RangeTable> fontSource, PlatformId integerArray, ushort remapGid): base(integerArray, remapGid, 5)
  {
    this.rangeTables = fontSource;
  }

  /// <summary>
  /// Because Load is an iterator, it reads nothing until enumeration starts, so br must still be
  /// usable then; the first value read is discarded and the second is the record count.
  /// </summary>
  public static IEnumerable<LookupSubtable2> Load(IEnumerable<TableEntry2> compoundMappingEnumerable, ByteReader br, long fontTableStart)
  {
    Dictionary<int, LookupSubtable2.RangeTable> fontToGid = new Dictionary<int, LookupSubtable2.RangeTable>();
    br.laz();
    uint byteEncoding = br.laz();
    List<int> sourceCodePoint = new List<int>();
    List<uint> compoundGidOffset = new List<uint>();
    List<uint> gidToFontOffset = new List<uint>();
    for (int index = 0; (long) index < (long) byteEncoding; ++index)
    {
      sourceCodePoint.Add(br.lay());
      compoundGidOffset.Add(br.laz());
      gidToFontOffset.Add(br.laz());
    }
    for (int index1 = 0; (long) index1 < (long) byteEncoding; ++index1)
    {
      LookupSubtable2.RangeTable table = new LookupSubtable2.RangeTable();
      if (compoundGidOffset[index1] != 0U)
      {
        // Offsets are relative to fontTableStart, and a zero offset means the list is absent.
        br.lag(fontTableStart + compoundGidOffset[index1], SeekOrigin.Begin);
        uint num1 = br.laz();
        for (int index2 = 0; (long) index2 < (long) num1; ++index2)
        {
          int num2 = br.lay();
          table.GetStarts().Add(num2);
          // Ends are exclusive: a start of 100 with a length of 5 covers 100 to 104.
          table.GetEnds().Add(num2 + br.lah());
        }
      }
      if (gidToFontOffset[index1] != 0U)
      {
        br.lag(fontTableStart + gidToFontOffset[index1], SeekOrigin.Begin);
        uint num3 = br.laz();
        for (int index3 = 0; (long) index3 < (long) num3; ++index3)
        {
          int key = br.lay();
          ushort num4 = br.lar();
          // A duplicate key in either the value map or the parent dictionary makes Dictionary.Add
          // throw.
          table.GetValues().Add(key, num4);
        }
      }
      fontToGid.Add(sourceCodePoint[index1], table);
    }
    foreach (TableEntry2 entry in compoundMappingEnumerable)
      yield return new LookupSubtable2(fontToGid, entry.GetKind(), entry.GetGeneration());
  }

  public override bool __neab7cf6e95e30ed509466d9f(CodePoint cid, out ushort gid)
  {
    gid = (ushort) 0;
    return false;
  }

  public override IEnumerable<int> EnumerateIndices() => (IEnumerable<int>) Array.Empty<int>();

  /// <summary>
  /// Returns 0 when parentCid has no table, the stored gid when cid is in the value map, and
  /// notDefGid otherwise.
  /// </summary>
  public ushort Lookup(CodePoint cid, ushort notDefGid, CodePoint parentCid)
  {
    LookupSubtable2.RangeTable table;
    if (!this.rangeTables.TryGetValue(parentCid.agka(), out table))
      return (ushort) 0;
    ushort gid;
    if (table.GetValues().TryGetValue(cid.agka(), out gid))
      return gid;
    for (int index = 0; index < table.GetStarts().Count; ++index)
    {
      if (cid.agka() >= table.GetStarts()[index] && cid.agka() < table.GetEnds()[index])
        return notDefGid;
    }
    return notDefGid;
  }

  sealed class RangeTable
  {
    readonly List<int> starts = new List<int>();
    readonly List<int> ends = new List<int>();
    readonly Dictionary<int, ushort> values = new Dictionary<int, ushort>();

    public List<int> GetStarts() => this.starts;

    public List<int> GetEnds() => this.ends;

    public Dictionary<int, ushort> GetValues() => this.values;
  }
}
