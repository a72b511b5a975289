/*
 * Parses a chunk whose body is a 16-bit entry count followed by 6-byte records of three 16-bit
 * values, and keeps each record in a dictionary keyed by its first value. Reading happens once in
 * the constructor, after the base class has set up the stream and header offset. Lookups go either
 * forward by first value (GetSecond, GetThird) or backward by third value (ResolveKey).
 */
using System;
using System.Collections.Generic;
using System.Text;

sealed class LookupTable2 : ChunkHeader
{
   #region Properties

   private int entryCount;

   private Dictionary<int, int[]> entries = new();
   #endregion

   #region Methods

   /// <summary>
   /// The signature is set on the shared base field by the static constructor, before any instance
   /// is created.
   /// </summary>
   static LookupTable2() => SignatureValue = 0x63646566;
   public LookupTable2(ByteReader strm, int position) : base(strm, position) => ReadEntries();
   public int GetEntryCount() => entryCount;

   private void ReadEntries()
   {
      var bytes = new byte[8];

      m_chunk_strm.Seek(m_headerOffset);
      m_chunk_strm.Read(bytes, 0, 2);

      // Masking with 0xFFFF puts the count in 0 to 65535 whatever sign ReadInt16 gives, so it can
      // never be negative.
      entryCount = BoxBase.ReadInt16(bytes, 0) & 0xFFFF;
      int cpos = m_headerOffset + 2;
      m_chunk_strm.Seek(cpos);

      // Records are read back to back starting at offset + 2. A later record with the same first
      // value replaces the earlier one.
      for (int k = 0; k < entryCount; k++)
      {
         m_chunk_strm.Read(bytes, 0, 6);
         BoxBase.ReadInt16(bytes, 0);
         var tt = new int[3];
         tt[0] = ReadFirst(bytes);
         tt[1] = ReadSecond(bytes);
         tt[2] = ReadThird(bytes);
         entries[tt[0]] = tt;
      }
   }

   public int ResolveKey(int fi)
   {
      // Linear search over all records for one whose third value matches, returning its first
      // value, or the input unchanged when none matches. If several match, the one reached first
      // in dictionary enumeration wins.
      var kyenum = entries.Keys.GetEnumerator();
      while (kyenum.MoveNext())
      {
         int[] tt = entries[kyenum.Current];
         if (fi == GetThird(tt))
            return GetFirst(tt);
      }

      return fi;
   }

   public int GetSecond(int fi)
   {
      // The dictionary indexer throws KeyNotFoundException when no record has this first value;
      // GetThird behaves the same.
      var tt = entries[fi];
      return GetSecond(tt);
   }

   public int GetThird(int fi)
   {
      var tt = entries[fi];
      return GetThird(tt);
   }

   public override string ToString()
   {
      // The text lists the entry count, then the three values of each record.
      var bf = new StringBuilder(StringResources.GetString(1104308606)).Append(Indent).Append(StringResources.GetString(1104307869));
      bf.Append(StringResources.GetString(1104307844)).Append(Convert.ToString(entryCount));
      var kyenum = entries.Keys.GetEnumerator();

      while (kyenum.MoveNext())
      {
         int[] tt = entries[kyenum.Current];

         bf.Append(Indent)
             .Append(StringResources.GetString(1104307869))
             .Append(StringResources.GetString(1104307850))
             .Append(Convert.ToString(GetFirst(tt)))
             .Append(StringResources.GetString(1104334798))
             .Append(StringResources.GetString(1104307903))
             .Append(Convert.ToString(GetSecond(tt)))
             .Append(StringResources.GetString(1104334798))
             .Append(StringResources.GetString(1104307875))
             .Append(Convert.ToString(GetThird(tt)));
      }

      bf.Append(']');

      return bf.ToString();
   }

   private int ReadFirst(byte[] b)
   {
      return BoxBase.ReadInt16(b, 0);
   }

   private int ReadSecond(byte[] b)
   {
      return BoxBase.ReadInt16(b, 2);
   }

   private int ReadThird(byte[] b)
   {
      return BoxBase.ReadInt16(b, 4);
   }

   private int GetFirst(int[] tt)
   {
      return tt[0];
   }

   private int GetSecond(int[] tt)
   {
      return tt[1];
   }

   private int GetThird(int[] tt)
   {
      return tt[2];
   }
   #endregion
}
