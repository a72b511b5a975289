/// <summary>
/// Holds the FillSource records taken from a Bundle when it is built, and gives their count and
/// indexed access; a bad index throws. Load returns null when the font lacks the table, and it
/// disposes the reader it opened.
/// </summary>
internal sealed class GlyphRecordList : ResourceBase, IRecordCollection {
	private readonly FillSource[] records;
	
	public GlyphRecordList(Bundle bundle) {
		records = bundle.GetItems();
	}
	
	public int GetCount() {
		return records.Length;
	}
	
	public FillSource GetRecord(int index) {
		return records[index];
	}
	
	public static GlyphRecordList Load(FontReader fontReader) {
		BigEndianReader reader;
		if (!fontReader.TryOpenTable(StringResources.GetString(1104345720), out reader)) return null;
		using (reader) {
			return LoadFromReader(reader);
		}
	}
	
	public static GlyphRecordList LoadFromReader(BigEndianReader reader) {
		throw new System.NotSupportedException(StringResources.GetString(1104345709));
	}
}
