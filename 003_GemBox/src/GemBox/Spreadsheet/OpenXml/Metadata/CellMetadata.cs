using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	// This class represents metadataTypes.cm complex type.
	internal class CellMetadata
	{
		/// <summary>
		/// The list of metadata blocks; it is settable, so it may be replaced or set to null.
		/// </summary>
		public IList<MetadataBlock> Bks { get; set; } = new List<MetadataBlock>();
	}
}
