/*
 * Extends the worksheet part with xlsx-specific data: a worksheet fragment, per-cell phonetic
 * flags and metadata indexes, threaded comment strings, a controls string and table XML strings.
 * The table list is created only on the first AddTable call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GemBox.OpenXml;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class PreservedXlsxWorksheetPart : PreservedWorksheetPart
	{
		private List<string> tables;


		public Dictionary<ExcelCell, bool> ShowPhonetics { get; } = new Dictionary<ExcelCell, bool>();

		public PreservedOpenXmlFragment Worksheet { get; private set; }

		public string Controls { get; set; }

		// Holds indices in Metadata.xml file.
		public Dictionary<ExcelCell, int> CellMetadataIndexes { get; } = new Dictionary<ExcelCell, int>();

		// Holds all threaded comments of the start Cell ExcelCell => List<ThreadedCommment XML>
		public IDictionary<ExcelCell, IList<string>> ThreadedComments { get; set; } = new Dictionary<ExcelCell, IList<string>>();

		public PreservedXlsxWorksheetPart()
		{
			this.Worksheet = new PreservedOpenXmlFragment();
		}

		public ReadOnlyCollection<string> Tables
		{
			get
			{
				IList<string> list = this.tables;
				// Before any AddTable call this returns an empty collection rather than null.
				return new ReadOnlyCollection<string>(list ?? new string[] { });
			}
		}

		public void AddTable(string tableXml)
		{
			if (this.tables == null)
				this.tables = new List<String>();

			this.tables.Add(tableXml);
		}
	}
}
