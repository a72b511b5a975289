/// <summary>
/// Keeps a table's bytes unparsed: ReadTable looks the table up by tag and copies exactly the
/// length recorded in its entry into a byte array.
/// </summary>
internal sealed class RawTableData : TableBase {
	private readonly byte[] data;
	public RawTableData(byte[] data) {
		this.data = data;
	}

	public byte[] GetData() {
		return data;
	}

	public static RawTableData ReadTable(OpenTypeReader reader) {
		ByteReader tableReader;
		ItemBase2 entry;
		if (!reader.TryGetTableReader(StringTable.GetLabel(-535594469), out tableReader, out entry)) {
			return null;
		}

		using (tableReader) {
			// The byte count comes from the table entry, not from the reader, and the reader is
			// disposed after the copy.
			return ReadTable(tableReader, entry.GetLength());
		}
	}

	public static RawTableData ReadTable(ByteReader reader, uint length) {
		return new RawTableData(reader.ReadBytes((int)length));
	}
}
