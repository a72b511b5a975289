/*
 * Seeks the reader to dataOffset and reads a ushort; only the value 1 builds a subtable through
 * RecordFactory.Create, and any other value gives an EmptySubtable.
 */
using System;
using System.IO;

static class BoxFactory
{
  public static LookupSubtable ReadBox(ByteReader br, long dataOffset, ParseContext2 context, Func<ushort, ParseContext2, ByteReader, long, LookupSubtable> factory)
  {
    br.lag(dataOffset, SeekOrigin.Begin);
    LookupSubtable subtable;
    if ((int) br.lar() == 1)
      subtable = RecordFactory.Create(br, dataOffset, context, factory);
    else
      subtable = (LookupSubtable) new EmptySubtable();
    return subtable;
  }
}
