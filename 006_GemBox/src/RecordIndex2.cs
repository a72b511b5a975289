/// <summary>
/// Splits the byte range from cadc to cadb into four-byte records at construction. cacz is
/// positioned at cadc, and a fresh four-byte array is passed to cacz.Write for each step and kept
/// in order. Accessors decode each record as an unsigned 16-bit value from bytes 0 and 1 and single
/// bytes at positions 2 and 3.
/// </summary>
internal sealed class RecordIndex2 : ChunkHeader4
{
   private int count;
   private System.Collections.Generic.List<byte[]> records;

   public RecordIndex2(IBufferedStream stream, int offset)
       : base(stream, offset)
   {
      records = new System.Collections.Generic.List<byte[]>(10);
      Load();
   }

   /// <summary>
   /// The static constructor sets the shared ChunkHeader4.cacx field, so the value changes for
   /// every ChunkHeader4 user once this type is first initialised.
   /// </summary>
   static RecordIndex2()
   {
      ChunkHeader4.cacx = 1668112752;
   }

   public int GetCount()
   {
      return count;
   }

   internal void Load()
   {
      // For a 12-byte range, count is 3 and the loop reads records at cadc, cadc+4 and cadc+8.
      count = (cadb - cadc) / 4;
      cacz.SetOffset(cadc);
      for (int position = cadc; position < cadb; position += 4)
      {
         byte[] record = new byte[4];
         cacz.Write(record, 0, 4);
         records.Add(record);
      }
   }

   /// <summary>
   /// The mask with 65535 gives 0 to 65535 rather than a sign-extended value. An index outside the
   /// list throws ArgumentOutOfRangeException from List.
   /// </summary>
   public int GetFirstValue(int index)
   {
      return RecordBase2.ReadInt16(records[index], 0) & 65535;
   }

   /// <summary>
   /// The byte is masked to 0 to 255 before the short cast, so it is never negative.
   /// </summary>
   public short GetSecondValue(int index)
   {
      return (short)(records[index][2] & 255);
   }

   public short GetThirdValue(int index)
   {
      return (short)(records[index][3] & 255);
   }

   /// <summary>
   /// Writes the count, then each record's three fields with labels from the resource table, and
   /// closes with ']'.
   /// </summary>
   public override string ToString()
   {
      System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865166374)).Append(ResourceStrings.GetString(-1865163501));
      builder.Append(ResourceStrings.GetString(-1865166786)).Append(System.Convert.ToString(count));
      System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)records.GetEnumerator();
      while (enumerator.MoveNext())
      {
         byte[] record = (byte[])enumerator.Current;
         builder.Append(ChunkHeader4.cacw).Append(ResourceStrings.GetString(-1865163501)).Append(ResourceStrings.GetString(-1865166804)).Append(System.Convert.ToString(GetFirstValue(record))).Append(ResourceStrings.GetString(-1865244128));
         builder.Append(ResourceStrings.GetString(-1865166832)).Append(System.Convert.ToString(GetSecondValue(record))).Append(ResourceStrings.GetString(-1865244128));
         builder.Append(ResourceStrings.GetString(-1865166845)).Append(System.Convert.ToString(GetThirdValue(record)));
      }
      builder.Append(']');
      return builder.ToString();
   }

   /// <summary>
   /// Private overloads decode a record array directly so ToString can read fields without an
   /// index.
   /// </summary>
   private int GetFirstValue(byte[] record)
   {
      return RecordBase2.ReadInt16(record, 0) & 65535;
   }

   private short GetSecondValue(byte[] record)
   {
      return (short)(record[2] & 255);
   }

   private short GetThirdValue(byte[] record)
   {
      return (short)(record[3] & 255);
   }
}
