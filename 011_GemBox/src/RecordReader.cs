/// <summary>
/// Parses a chunked stream into paired lists of entry offsets and lengths. Parse checks a
/// three-value header, then ReadHeaderBlock, then walks chunks by length and type, stepping to each
/// next chunk until one ends at GetPosition2() or has length zero. A 1785737832 chunk must come
/// before any 1785737827 chunk, whose entries AddEntry records; five other types are ignored and
/// unknown ones logged in hex. The offset getters need a successful Parse with HasValidHeader true,
/// since otherwise the lists stay null.
/// </summary>
internal sealed class RecordReader {
   IByteStream byteStream;
   System.Collections.Generic.List<int> offsets;
   System.Collections.Generic.List<int> lengths;
   /// <summary>
   /// Set true once the three header values match; false when the alternate -177 check accepts the
   /// stream instead.
   /// </summary>
   public bool HasValidHeader;

   public RecordReader(IByteStream reader) => byteStream = reader;

   public long[] GetOffsetArray() {
      var count = offsets.Count;
      var result = new long[count];
      for (var i = 0; i < count; ++i)
         result[i] = offsets[i];
      return result;
   }

   public int GetFirstOffset() => offsets[0];
   public int GetFirstLength() => lengths[0];

   public void Parse() {
      var skippedToValidPart = false;
      long filePosition = 0;
      bool firstChunk = false;

      try {
         // The three values must read 12, 1783636000 and 218793738 in that order; the first
         // mismatch short-circuits the rest.
         if (12 != byteStream.__nfb9370f8026afc5073e87bbf() ||
            1783636000 != byteStream.__nfb9370f8026afc5073e87bbf() ||
            218793738 != byteStream.__nfb9370f8026afc5073e87bbf()) {
            byteStream.SetPosition(0);
            // Rereads from position 0 with a different read method; only -177 is accepted, after
            // which the stream is rewound and Parse returns with no entries.
            if (-177 != byteStream.__n7957a957bd3e52adebf85fb9())
               throw new System.InvalidOperationException(StringTable.bvwc(-1060660773));
            HasValidHeader = false;
            byteStream.SetPosition(0);
            return;
         }

         HasValidHeader = true;

         if (!ReadHeaderBlock())
            throw new System.InvalidOperationException(StringTable.bvwc(-1060660969));

         while (skippedToValidPart == false) {
            var chunkOffset = byteStream.GetCount();
            var chunkLength = byteStream.__nfb9370f8026afc5073e87bbf();
            var chunkType = byteStream.__nfb9370f8026afc5073e87bbf();

            // A chunk ending exactly at GetPosition2() is the last one; it is still dispatched
            // before the loop ends.
            if (chunkOffset + chunkLength == byteStream.GetPosition2()) {
               skippedToValidPart = true;
            }

            if (chunkLength == 0) {
               skippedToValidPart = true;
               // Length zero also marks the last chunk, whose length becomes GetPosition2() minus
               // GetCount() at this point.
               chunkLength = (int)(byteStream.GetPosition2() - byteStream.GetCount());
            } else if (1 == chunkLength) {
               // Length 1 reads one more value into filePosition and then always throws
               // IOException.
               filePosition = byteStream.__ne857640b9210c3b7cc86014d();
               throw new System.IO.IOException(StringTable.bvwc(-1060660923));
            } else {
               filePosition = 0;
            }

            switch (chunkType) {
               case 1785737827:
                  if (!firstChunk)
                     throw new System.InvalidOperationException(StringTable.bvwc(-1060660910));
                  AddEntry(chunkOffset, chunkLength, filePosition);
                  break;

               case 1785737832:
                  if (firstChunk)
                     throw new System.InvalidOperationException(StringTable.bvwc(-1060660484));
                  BeginEntryGroup(chunkOffset, chunkLength, filePosition);
                  firstChunk = true;
                  break;

               case 1685074537:
                  SkipFirstChunk(chunkLength);
                  break;

               case 2020437024:
                  SkipSecondChunk(chunkLength);
                  break;

               case 1970628964:
                  SkipThirdChunk(chunkLength);
                  break;

               case 1969843814:
                  SkipFourthChunk(chunkLength);
                  break;

               case 1920099697:
                  SkipFifthChunk(chunkLength);
                  break;

               default:
                  DiagnosticsHost.buab().__n77ba920f0558f9c0c585fee0(2, StringTable.bvwc(-1060660693) + System.Convert.ToString(chunkType, 16));
                  break;
            }

            // Jumps to the next chunk from its recorded start, e.g. offset 100 with length 40
            // moves to 140.
            if (!skippedToValidPart)
               byteStream.SetPosition(chunkOffset + chunkLength);
         }
      } catch (System.IO.EndOfStreamException) {
         // Running out of data anywhere in the loop is reported as InvalidOperationException.
         throw new System.InvalidOperationException(StringTable.bvwc(-1060660722));
      }

      if (offsets == null || offsets.Count == 0)
         throw new System.InvalidOperationException(StringTable.bvwc(-1060660623));
   }

   public bool ReadHeaderBlock() {
      bool result = false;

      long listStart = byteStream.GetCount();
      int listLength = byteStream.__nfb9370f8026afc5073e87bbf();

      if (listLength == 0)
         throw new System.InvalidOperationException(StringTable.bvwc(-1060660293));

      int listType = byteStream.__nfb9370f8026afc5073e87bbf();
      if (listType != 1718909296)
         return false;

      if (listLength == 1) {
         long userEditID = byteStream.__ne857640b9210c3b7cc86014d();
         throw new System.IO.IOException(StringTable.bvwc(-1060660923));
      } else {
         int curUserAtom = byteStream.__nfb9370f8026afc5073e87bbf();
         int openCount = byteStream.__nfb9370f8026afc5073e87bbf();

         // Each value after the first 16 counts as 4, so a listLength of 24 gives (24 - 16) / 4 =
         // 2 tag reads; all are read even after a match is found.
         int count = (listLength - 16) / 4;

         for (int userTag = count; userTag > 0; userTag--) {
            if (byteStream.__nfb9370f8026afc5073e87bbf() == 1785737760) {
               result = true;
            }
         }
      }

      if (!result)
         return false;

      return true;
   }

   public bool BeginEntryGroup(long filePosition, int length, long userAtomPos) {
      if (length == 0)
         throw new System.InvalidOperationException(StringTable.bvwc(-1060660332));

      return true;
   }

   public bool AddEntry(long fileOffset, int length, long userAtomPos) {
      // Records GetCount() at call time, not the fileOffset argument; both lists are created
      // lazily and stay paired by index.
      int chunkPosition = byteStream.GetCount();

      if (offsets == null)
         offsets = new System.Collections.Generic.List<int>(10);
      offsets.Add(chunkPosition);
      if (lengths == null)
         lengths = new System.Collections.Generic.List<int>(10);
      lengths.Add(length);

      return true;
   }

   public void SkipFirstChunk(int length) { }
   public void SkipSecondChunk(int length) { }
   public void SkipThirdChunk(int length) { }
   public void SkipFourthChunk(int length) { }
   public void SkipFifthChunk(int length) { }
}
