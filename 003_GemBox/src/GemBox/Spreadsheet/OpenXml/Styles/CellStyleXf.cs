/*
 * Extends Xf with optional cell-style attributes such as name, built-in id and hidden flag, and
 * reports IsCellStyle as true.
 */
namespace GemBox.Spreadsheet.OpenXml.Styles
{
	internal sealed class CellStyleXf : Xf
	{
		public int? CellStyleXfId { get; set; }

		public int? BuiltInId { get; set; }

		public int? ILevel { get; set; }

		public bool? CustomBuiltIn { get; set; }

		public string? Name { get; set; }

		public bool? Hidden { get; set; }

		public override bool IsCellStyle => true;
	}
}
