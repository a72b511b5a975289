/*
 * Carries two flags and a list of preserved element strings that starts empty.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	internal class DynamicArrayProperties
	{
		public bool Dynamic { get; set; }

		public bool Collapsed { get; set; }

		public IList<string> PreservedElements { get; } = new List<string>();
	}
}
