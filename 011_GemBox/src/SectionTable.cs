/// <summary>
/// Seeks the reader to offset, reads a ushort count, then constructs that many Section2 entries in
/// order from the same reader.
/// </summary>
internal sealed class SectionTable {
	readonly Section2[] sections;
	
	public SectionTable(BinaryStreamReader reader, ushort flags, long offset) {
		reader.bkpr(offset, System.IO.SeekOrigin.Begin);
		ushort count = reader.bkqc();
		sections = new Section2[(int)count];

		for (int i = 0; i < count; i++)
			GetSections()[i] = new Section2(reader, flags, offset);
	}

	public Section2[] GetSections() {
		return sections;
	}
}
