/*
 * Parses a chunk header at a given offset of a buffered stream. The constructor positions the
 * source, takes eight header bytes, decodes Size from the start of them, and derives DataOffset
 * (offset + 8) and EndOffset (offset + Size). Names come from a static key-to-name table built
 * once. GetName() looks up the static NameKey, so every instance reports the same name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;

internal abstract class ChunkHeader4
{
	public readonly static String NewLine = Environment.NewLine;
	/// <summary>
	/// Static, so it is shared by all instances and subclasses rather than stored per chunk.
	/// </summary>
	public static Int32 NameKey;
	public Int32 Size;
	protected internal IBufferedStream Source;
	protected internal Int32 Offset;
	protected internal Int32 EndOffset;
	protected internal Int32 DataOffset;

	public ChunkHeader4(IBufferedStream buffer, Int32 index)
	{
		Byte[] length = new Byte[16];

		this.Source = buffer;
		this.Offset = index;

		this.Source.SetOffset(this.Offset);
		this.Source.Write(length, 0, 8);
		// Data begins right after the eight header bytes: for a chunk at offset 100, DataOffset is
		// 108, and with Size 40, EndOffset is 140.
		this.DataOffset = index + 8;

		this.Size = RecordBase2.ReadInt32(length, 0);
		this.EndOffset = index + this.Size;

		// A Size of exactly 1 is rejected with DecodeException after the offsets are already set.
		if (this.Size == 1)
			throw new DecodeException(ResourceStrings.GetString(-1865165092));
	}

	public static String GetName(Int32 index)
	{
		return ChunkNameTable.Lookup(index);
	}

	public virtual String GetName()
	{
		return ChunkNameTable.Lookup(NameKey);
	}

	protected internal sealed class ChunkNameTable: Dictionary<Int32, String>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static Dictionary<Int32, String> names;

		static ChunkNameTable()
		{
			ChunkNameTable.names = new Dictionary<Int32, String>();

			Register(1651532643, ResourceStrings.GetString(-1865165035));
			Register(1919251299, ResourceStrings.GetString(-1865165048));
			Register(1667523942, ResourceStrings.GetString(-1865164949));
			Register(1668246642, ResourceStrings.GetString(-1865164978));
			Register(1668112752, ResourceStrings.GetString(-1865164881));
			Register(1785737827, ResourceStrings.GetString(-1865164925));
			Register(1919251300, ResourceStrings.GetString(-1865164829));
			Register(1718909296, ResourceStrings.GetString(-1865164850));

			Register(1768449138, ResourceStrings.GetString(-1865165254));
			Register(1685074537, ResourceStrings.GetString(-1865165293));
			Register(1785737832, ResourceStrings.GetString(-1865165197));
			Register(1783636000, ResourceStrings.GetString(-1865165202));
			Register(1885564018, ResourceStrings.GetString(-1865165242));
			Register(1919251232, ResourceStrings.GetString(-1865165132));
			Register(1970433056, ResourceStrings.GetString(-1865165137));
			Register(1970628964, ResourceStrings.GetString(-1865165167));
			Register(1969843814, ResourceStrings.GetString(-1865165182));
			Register(1969451892, ResourceStrings.GetString(-1865165058));
			Register(2020437024, ResourceStrings.GetString(-1865165078));
		}

		/// <summary>
		/// Registering the same key twice keeps the later name.
		/// </summary>
		private static void Register(Int32 key, String name)
		{
			ChunkNameTable.names[key] = name;
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException for any key the static constructor did not
		/// register.
		/// </summary>
		public static String Lookup(Int32 key)
		{
			return ChunkNameTable.names[key];
		}

		public ChunkNameTable() { }
	}
}
