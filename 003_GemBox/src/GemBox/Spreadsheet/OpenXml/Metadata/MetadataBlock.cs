/*
 * Groups the cell metadata records of one bk element, in document order.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata;

internal class MetadataBlock {

	#region Properties (Read)

	public IList<CellMetadataRecord> MetadataRecords { get; } = new List<CellMetadataRecord>();

	#endregion
}
