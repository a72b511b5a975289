/*
 * Maps two-byte character codes to big-endian UTF-16 text, with a chain of parent maps behind each
 * map. Build turns a Unicode-to-code map into entries. For each code, it keeps the lowest code
 * point that maps to it. MappingEnumerable walks the chain back the other way and yields
 * Unicode-to-code pairs. An entry in a child map shadows a parent entry that has the same key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

#pragma warning disable 612, 618
internal sealed class ByteCodeMap : ChainedLookup2<ByteSegment>
{
	private readonly ByteCodeMap parent;

	public ByteCodeMap(ByteCodeMap parent, ByteRange[] ranges, IDictionary<ByteSegment, ByteSegment> mappings) : base(ranges, mappings)
	{
		this.parent = parent;
	}
	public ByteCodeMap ParentMap() => parent;
	internal IEnumerable<KeyValuePair<int, int>> Enumerate(Encoding2 encoding, CodeTable codeTable) => new MappingEnumerable(this, encoding, codeTable);
	/// <summary>
	/// Returns null for an empty map. codeRemap may replace a code before it is split. Only the low
	/// 16 bits survive, so code 0x8140 becomes the key bytes 81 40.
	/// </summary>
	internal static ByteCodeMap Build(IIntegerMap map, Dictionary<int, int> codeRemap)
	{
		int count = map.Count;
		if (count == 0)
			return null;
		var lowestCodes = new Dictionary<int, int>(count);
		foreach (KeyValuePair<int, int> entry in map)
		{
			int unicode = entry.Key;
			int code = entry.Value;
			if (!lowestCodes.TryGetValue(code, out int existing))
				lowestCodes.Add(code, unicode);
			else if (unicode < existing)
				lowestCodes[code] = unicode;
		}
		var result = new ByteCodeMap(null, FeatureSets.aqgf(), new Dictionary<ByteSegment, ByteSegment>(count));
		var options = new EncodingOptions(4 * count);
		var chars = new hdq<char>();
		foreach (KeyValuePair<int, int> entry in lowestCodes)
		{
			int code = entry.Key;
			int unicode = entry.Value;
			int mappedCode;
			if (codeRemap == null || !codeRemap.TryGetValue(code, out mappedCode))
				mappedCode = code;
			byte high = (byte)(mappedCode >> 8);
			byte low = (byte)mappedCode;
			ItemList<char> text;
			// When askp accepts the code point, it is stored as one char. Otherwise askq splits it
			// into a surrogate pair. The ItemList view always starts at index 0 of chars, and bmss
			// runs after each entry.
			if (CharacterClassBase.askp(unicode))
			{
				chars.bmsn((char)unicode);
				text = new ItemList<char>(chars, 0, 1);
			}
			else
			{
				CharacterClassBase.askq(unicode, out char highSurrogate, out char lowSurrogate);
				chars.bmsn(highSurrogate);
				chars.bmsn(lowSurrogate);
				text = new ItemList<char>(chars, 0, 2);
			}
			result.AddMapping(high, low, text, options);
			chars.bmss();
		}
		return result;
	}
	[SpecialName]
	protected override ChainedLookup2<ByteSegment> CreateParent() => ParentMap();
	internal void AddSingleByteMapping(byte code, ItemList<char> text, EncodingOptions options)
	{
		if (text.Count > 0)
		{
			options.agxe(code);
			ByteSegment key = options.agxg().ToByteSlice();
			for (int index = 0, length = text.Count; index < length; index++)
			{
				char character = text[index];
				options.agxe((byte)(character >> 8));
				options.agxe((byte)character);
			}
			ByteSegment value = options.agxg().ToByteSlice();
			items.Add(key, value);
		}
	}
	/// <summary>
	/// agxg is taken once after the two code bytes and once after the character bytes, which splits
	/// the key from the value. Each char is written high byte first, so 'é' becomes 00 E9.
	/// </summary>
	internal void AddMapping(byte high, byte low, ItemList<char> text, EncodingOptions options)
	{
		options.agxe(high);
		options.agxe(low);
		ByteSegment key = options.agxg().ToByteSlice();
		for (int index = 0, length = text.Count; index < length; index++)
		{
			char character = text[index];
			options.agxe((byte)(character >> 8));
			options.agxe((byte)character);
		}
		ByteSegment value = options.agxg().ToByteSlice();
		items.Add(key, value);
	}
	/// <summary>
	/// Unlike AddMapping, this overwrites an existing key through the indexer, and it always
	/// returns true.
	/// </summary>
	internal bool SetMapping(byte high, byte low, ItemList<char> text, EncodingOptions options)
	{
		options.agxe(high);
		options.agxe(low);
		ByteSegment key = options.agxg().ToByteSlice();
		for (int index = 0, length = text.Count; index < length; index++)
		{
			char character = text[index];
			options.agxe((byte)(character >> 8));
			options.agxe((byte)character);
		}
		ByteSegment value = options.agxg().ToByteSlice();
		items[key] = value;
		return true;
	}

	private sealed class MappingEnumerable : IEquatable<MappingEnumerable>, IEnumerable<KeyValuePair<int, int>>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteCodeMap map;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Encoding2 encoding;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CodeTable codeTable;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Dictionary<int, int> mappings;

		public MappingEnumerable(ByteCodeMap map, Encoding2 encoding, CodeTable codeTable)
		{
			this.map = map;
			this.encoding = encoding;
			this.codeTable = codeTable ?? CodeTable.Identity;
		}
		/// <summary>
		/// The result is built on first use and then cached. Later changes to the maps do not show
		/// in it.
		/// </summary>
		private Dictionary<int, int> GetMappings() => mappings ?? (mappings = BuildMappings());
		private Dictionary<int, int> BuildMappings()
		{
			var result = new Dictionary<int, int>();
			StringBuilder builder = null;
			var seen = new HashSet<ByteSegment>();
			for (var current = map; current != null; current = current.ParentMap())
			{
				foreach (KeyValuePair<ByteSegment, ByteSegment> entry in current.items)
				{
					ByteSegment key = entry.Key;
					// A key already seen in a map nearer the start of the chain hides the same key
					// in its parents.
					if (!seen.Add(key))
						continue;
					ByteSegment value = entry.Value;
					int unicode;
					// The case depends on zqb(). Two bytes 00 E9 give 0xE9. Four bytes decode as
					// big-endian UTF-16 and count only if they form a surrogate pair. Any other
					// case yields -1, and the entry is skipped.
					switch (value.zqb())
					{
						case 2:
							unicode = value[0] << 8 | value[1];
							break;
						case 1:
							unicode = value[0];
							break;
						case 4:
							if (builder == null)
								builder = new StringBuilder();
							BigEndianUnicodeEncoding.AppendUnicodeChars(builder, value);
							char high = builder[0];
							char low = builder[1];
							if (char.IsHighSurrogate(high) && char.IsLowSurrogate(low))
								unicode = char.ConvertToUtf32(high, low);
							else
								unicode = -1;
							builder.Length = 0;
							break;
						default:
							unicode = -1;
							break;
					}
					// The first code point found wins. The pair is added only when the encoding
					// finds an index for the key and codeTable resolves that index.
					if (unicode >= 0 && !result.ContainsKey(unicode) && encoding.TryGetNextIndex(key, out int index) && codeTable.TryResolve(index, out int code))
						result.Add(unicode, code);
				}
			}
			return result;
		}
		public bool Equals(MappingEnumerable other)
		{
			return other != null && ReferenceEquals(map, other.map) && ReferenceEquals(encoding, other.encoding) && ReferenceEquals(codeTable, other.codeTable);
		}
		public override bool Equals(object obj) => Equals(obj as MappingEnumerable);
		public override int GetHashCode() => HashBuilder.Combine(map, encoding, codeTable);
		public IEnumerator<KeyValuePair<int, int>> GetEnumerator() => GetMappings().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
#pragma warning restore 612, 618
