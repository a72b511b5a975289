/*
 * Attaches optional drawing and VML drawing parts, a sheet id and a few sheet flags to the shared
 * relationship base.
 */
namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal class PreservedWorksheetPart : PreservedPartBase
	{
		public PreservedDrawingPart Drawing { get; set; }
		public PreservedVmlDrawingPart VmlDrawing { get; set; }

		public int SheetId { get; set; }

		public bool ZeroHeight { get; set; }
		public bool TransitionEvaluation { get; set; }
		public int? SheetViewColorId { get; set; }


	}
}
