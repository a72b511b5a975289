using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	/// <summary>
	/// Represents CT_FutureMetadataBlock element.
	/// </summary>
	internal class FutureMetadataBlock
	{
		/// <summary>
		/// Extensions kept in document order.
		/// </summary>
		public IList<Extension> Extensions { get; } = new List<Extension>();
	}
}
