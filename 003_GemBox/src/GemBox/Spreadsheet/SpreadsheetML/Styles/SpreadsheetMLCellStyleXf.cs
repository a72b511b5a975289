/*
 * Describes a cell style format record that always reports IsCellStyle as true and carries
 * nullable CellStyleXfId, BuiltInId, ILevel, CustomBuiltIn and Hidden values along with a Name.
 */
using GemBox.OpenXml.Xml;

namespace GemBox.Spreadsheet.SpreadsheetML.Styles {
    internal sealed class SpreadsheetMLCellStyleXf : SpreadsheetMLXf
    {
        public int? CellStyleXfId { get; set; }

        public int? BuiltInId { get; set; }

        public int? ILevel { get; set; }

        public bool? CustomBuiltIn { get; set; }

		public string Name { get; set; }

		public bool? Hidden { get; set; }

        public override bool IsCellStyle { get { return true; } }

    }
}
