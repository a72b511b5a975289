using System;

namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	/// <summary>
	/// Represents CT_Extension element.
	/// </summary>
	internal class Extension
	{
		public string Uri { get; set; }

		/// <summary>
		/// Typed as object, so callers must check the runtime type of the content.
		/// </summary>
		public object Content { get; set; }
	}
}
