/*
 * Holds a table's id, style name, attribute name-value pairs and extension strings, plus a nested
 * column type with the same kind of data; the attribute lists start empty, while ExtLst starts
 * null.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class PreservedTablePart : PreservedPartBase
	{
		public int Id { get; set; }
		public string StyleName { get; set; }

		public List<KeyValuePair<string, string>> Attributes { get; }

		public List<String> ExtLst { get; set; }

		public PreservedTablePart()
		{
			this.Attributes = new List<KeyValuePair<String, String>>();
		}

		internal sealed class PreservedTableColumn
		{
			public List<KeyValuePair<String, String>> Attributes { get; }
			public String ExtLst { get; set; }
			public String XmlColumnPr { get; set; }
			public int Id { get; set; }

			public PreservedTableColumn()
			{
				this.Attributes = new List<KeyValuePair<string, string>>();
			}
		}
	}
}
