/*
 * Holds a name plus block and preserved-element lists; both lists start empty and can only be
 * filled, not replaced.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	// This class represents CT_FutureMetadata element.
	internal class FutureMetadata
	{
		public string Name { get; set; }

		public IList<FutureMetadataBlock> Bks { get; } = new List<FutureMetadataBlock>();

		public IList<string> PreservedElements { get; } = new List<string>();
	}
}
