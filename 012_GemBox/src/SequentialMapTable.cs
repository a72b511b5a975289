/// <summary>
/// Maps code points to glyph IDs through groups, each mapping an inclusive code point range
/// linearly onto consecutive glyphs. ReadSubtables is an iterator, so nothing is read until its
/// result is first enumerated, and the reader must still be open and positioned then. It skips a
/// 16-bit and a 32-bit value, reads the language and a group count, and then reads that many groups
/// of three big-endian 32-bit values. It yields one table per entry, and all of them share one
/// groups array. TryGetGlyph scans the groups in order, and the first group whose range holds the
/// code point wins. With StartCode 0x41, EndCode 0x5A and StartGlyph 10, code point 0x43 gives
/// glyph 12. A miss gives glyph 0 and false. GetCodePoints expands each group into its range, so
/// overlapping groups repeat values.
/// </summary>
internal sealed class SequentialMapTable : CmapSubtableBase {
	private readonly SequentialMapGroup[] groups;
	private readonly uint language;
	
	public SequentialMapTable(uint language, FontHeader header, ushort encodingId, SequentialMapGroup[] groups) : base(header, encodingId, 4) {
		this.language = language;
		this.groups = groups;
	}
	
	public SequentialMapGroup[] GetGroups() {
		return groups;
	}
	
	public uint GetLanguage() {
		return language;
	}
	
	public override bool TryGetGlyph(CodePointSource source, out ushort glyph) {
		var codePoint = source.GetCodePoint();
		for (var i = 0; i < GetGroups().Length; ++i) {
			ref var group = ref GetGroups()[i];
			
			if (codePoint >= group.StartCode && codePoint <= group.EndCode) {
				glyph = (ushort) (codePoint - group.StartCode + group.StartGlyph);
				return true;
			}
		}
		
		glyph = 0;
		return false;
	}
	
	public override System.Collections.Generic.IEnumerable<int> GetCodePoints() {
		return System.Linq.Enumerable.SelectMany(GetGroups(), group => {
			var start = (int)group.StartCode;
			var end = (int)group.EndCode;
			return System.Linq.Enumerable.Range(start, end - start + 1);
		});
	}
	
	internal readonly struct SequentialMapGroup {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly uint StartCode;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly uint EndCode;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly uint StartGlyph;
		
		public SequentialMapGroup(uint startCode, uint endCode, uint startGlyph) {
			StartCode = startCode;
			EndCode = endCode;
			StartGlyph = startGlyph;
		}
		
		public static SequentialMapGroup Read(BigEndianReader reader) {
			var startCode = reader.ReadUInt32();
			var endCode = reader.ReadUInt32();
			var startGlyph = reader.ReadUInt32();
			return new SequentialMapGroup(startCode, endCode, startGlyph);
		}
	}
	
	public static System.Collections.Generic.IEnumerable<SequentialMapTable> ReadSubtables(System.Collections.Generic.IEnumerable<SourceEntry> entries, BigEndianReader reader) {
		reader.ReadUInt16();
		reader.ReadUInt32();
		var language = reader.ReadUInt32();
		var count = reader.ReadUInt32();
		var groupList = new System.Collections.Generic.List<SequentialMapGroup>();
		for (var i = 0L; i < count; ++i) groupList.Add(SequentialMapGroup.Read(reader));
		var groups = groupList.ToArray();
		
		foreach (var entry in entries)
			yield return new SequentialMapTable(language, entry.GetHeader(), entry.GetEncodingId(), groups);
	}
}
