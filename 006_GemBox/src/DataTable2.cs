/// <summary>
/// Reads a big-endian table made of a header offset, an entry count and that many entry offsets,
/// then loads the coverage table and each entry those offsets point to.
/// </summary>
internal sealed class DataTable2
{
   private IndexTable2[] entries;
   private CoverageTable header;

   public DataTable2()
   {
   }

   public IndexTable2[] Entries
   {
      get
      {
         return entries;
      }
      internal set
      {
         entries = value;
      }
   }

   public CoverageTable GetHeader()
   {
      return header;
   }

   internal void SetHeader(CoverageTable value)
   {
      header = value;
   }

   public static DataTable2 Read(BigEndianReader reader, long offset)
   {
      reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
      ushort headerOffset = reader.ReadEnumUInt16();
      ushort count = reader.ReadEnumUInt16();
      // The offsets go into a pooled buffer sized by count, which is released when the using block
      // ends after every entry has been read. A count of 0 gives an empty Entries array.
      using (var buffer = new PooledSpanBuffer<ushort>(count))
      {
         var entryOffsets = buffer.GetSpan();
         reader.ReadUInt16Into(entryOffsets);
         var table = new DataTable2();
         // Reading the header seeks away from the offset list, which is why every entry offset is
         // copied into the buffer before this call.
         table.SetHeader(CoverageTable.biit(reader, offset + headerOffset));
         DataTable2 result = table;
         result.Entries = new IndexTable2[count];
         for (int i = 0; i < result.Entries.Length; i++)
         {
            // Each entry offset, like the header offset, is relative to offset.
            result.Entries[i] = IndexTable2.Read(reader, offset + entryOffsets[i]);
         }
         return result;
      }
   }
}
