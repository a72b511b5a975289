internal static partial class LayoutFactory
{
	/// <summary>
	/// Populates the table set from metadata before fetching its mapping, then records the byte
	/// order and the classic or BigTiff format on that mapping.
	/// </summary>
	public static HuffmanTableSet CreateLayout(ByteOrder byteOrder, bool bigTiff, MetadataBlock metadata)
	{
		HuffmanTableSet tables = new HuffmanTableSet();
		Populate(tables, metadata);
		ContentMapping mapping = TableWriter.GetMapping(tables);
		mapping.SetSourceObject(byteOrder);
		mapping.SetTargetObject(bigTiff ? TiffFormat.BigTiff : TiffFormat.Classic);
		return tables;
	}
}
