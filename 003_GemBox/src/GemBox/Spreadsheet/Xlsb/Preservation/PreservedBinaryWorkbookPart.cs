/*
 * Adds binary-format data to the preserved workbook part: the extern sheet record, record lists
 * grouped by name, supporting links, names, and shared-string entries mapped to byte arrays.
 */
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb.Preservation
{
	internal class PreservedBinaryWorkbookPart : PreservedWorkbookPart
	{
		public BrtExternSheet PreservedExternSheet { get; set; }

		public PreservedBinaryRecords Records { get; set; } = new PreservedBinaryRecords();

		public IList<SupportingLink> PreservedSupportLinks { get; set; } = new List<SupportingLink>();

		public IList<BrtName> PreservedNames { get; set; } = new List<BrtName>();

		public Dictionary<SharedStringEntry, byte[]> PreservedSharedStrings { get; } = new Dictionary<SharedStringEntry, byte[]>();
	}
}
