/*
 * Holds two integer indexes, a type index and a value index.
 */
namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	internal class CellMetadataRecord
	{
		public int TypeIndex { get; set; }

		public int ValueIndex { get; set; }
	}
}
