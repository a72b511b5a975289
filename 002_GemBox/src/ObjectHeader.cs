/*
 * Reads an 8-byte header at a given offset of an IByteStream, decodes Length with
 * BinaryRecordBase.alaa, and records where the header, payload and record end lie for subclasses.
 * A static MessageTable maps integer codes to resource strings, looked up by an explicit code or
 * by the shared DefaultMessageCode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

abstract class ObjectHeader
{
   /// <summary>
   /// This field is static and shared by every instance. It has to hold a registered code before
   /// the parameterless GetMessage runs.
   /// </summary>
   public static int DefaultMessageCode;

   public int Length;
   protected internal IByteStream stream;
   protected internal int startOffset;
   protected internal int endOffset;
   protected internal int dataOffset;

   public ObjectHeader(IByteStream reader, int offset)
   {
      // Only the first 8 bytes of the 16-byte buffer are used. Length includes the header: at
      // offset 100 with Length 24, the payload starts at 108 and the record ends at 124.
      byte[] buffer = new byte[16];

      stream = reader;
      startOffset = offset;
      stream.SetPosition(startOffset);
      stream.Write(buffer, 0, 8);
      dataOffset = offset + 8;
      Length = BinaryRecordBase.alaa(buffer, 0);
      endOffset = offset + Length;

      if (Length == 1)
      {
         throw new CustomDataException(ResourceStrings.ResolveString(1898384547));
      }
   }

   public static readonly string NewLine = Environment.NewLine;

   public static string GetMessage(int subBoxType) => MessageTable.Lookup(subBoxType);

   public virtual string GetMessage() => MessageTable.Lookup(DefaultMessageCode);

   /// <summary>
   /// Entries live in the static messages field, not in the instance's own dictionary contents.
   /// </summary>
   protected internal sealed class MessageTable : Dictionary<int, string>
   {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      static Dictionary<int, string> messages = new Dictionary<int, string>();

      static MessageTable()
      {
         Register(1651532643, ResourceStrings.ResolveString(1898385130));
         Register(1919251299, ResourceStrings.ResolveString(1898385167));
         Register(1667523942, ResourceStrings.ResolveString(1898385196));
         Register(1668246642, ResourceStrings.ResolveString(1898385233));
         Register(1668112752, ResourceStrings.ResolveString(1898385264));
         Register(1785737827, ResourceStrings.ResolveString(1898385300));
         Register(1919251300, ResourceStrings.ResolveString(1898385332));
         Register(1718909296, ResourceStrings.ResolveString(1898385361));
         Register(1768449138, ResourceStrings.ResolveString(1898385405));
         Register(1685074537, ResourceStrings.ResolveString(1898385380));
         Register(1785737832, ResourceStrings.ResolveString(1898384388));
         Register(1783636000, ResourceStrings.ResolveString(1898384433));
         Register(1885564018, ResourceStrings.ResolveString(1898384473));
         Register(1919251232, ResourceStrings.ResolveString(1898384459));
         Register(1970433056, ResourceStrings.ResolveString(1898384496));
         Register(1970628964, ResourceStrings.ResolveString(1898384486));
         Register(1969843814, ResourceStrings.ResolveString(1898384533));
         Register(1969451892, ResourceStrings.ResolveString(1898384513));
         Register(2020437024, ResourceStrings.ResolveString(1898384557));
      }

      private static void Register(int value, string name)
      {
         messages[value] = name;
      }

      /// <summary>
      /// An unregistered code throws KeyNotFoundException from the indexer. Register overwrites, so
      /// a repeated code keeps its last string.
      /// </summary>
      public static string Lookup(int value)
      {
         return messages[value];
      }
   }
}
