/*
 * Holds one metadataType element's attributes by name, kept unchanged for writing back.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata;

internal class MetadataType {

	#region Properties (Read)

	public IDictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

	#endregion
}
