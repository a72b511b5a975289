/*
 * Converts between the integer and byte codes read from XLSB records and the library's view, pane
 * and error-value types. Each mapping falls back to a default for any code it does not list.
 */
namespace GemBox.Spreadsheet.Xlsb
{
	internal class BinaryValueConvert
	{
		public static ViewType ToViewType(int viewType)
		{
			switch (viewType)
			{
				case 1: return ViewType.PageBreakPreview;
				case 2: return ViewType.PageLayout;
				// Any code other than 1 or 2, including 0, reads as Normal, and FromViewType
				// writes Normal back as 0.
				default: return ViewType.Normal;
			}
		}

		public static int FromViewType(ViewType viewType)
		{
			switch (viewType)
			{
				case ViewType.PageBreakPreview: return 1;
				case ViewType.PageLayout: return 2;
				default: return 0;
			}
		}

		public static PanePosition ToPanePosition(int value)
		{
			switch (value)
			{
				case 1: return PanePosition.TopRight;
				case 2: return PanePosition.BottomLeft;
				case 3: return PanePosition.TopLeft;
				// There are no other possible values. Consider return value as a BottomRight.
				default: return PanePosition.BottomRight;
			}
		}

		public static int FromPanePosition(PanePosition value)
		{
			switch (value)
			{
				case PanePosition.TopRight: return 1;
				case PanePosition.BottomLeft: return 2;
				case PanePosition.TopLeft: return 3;
				// There are no other possible values. Consider return value as a BottomRight.
				default: return 0;
			}
		}

		public static string ToError(byte code)
		{
			switch (code)
			{
				case 0: return "#NULL!";
				case 7: return "#DIV/0!";
				case 15: return "#VALUE!";
				case 23: return "#REF!";
				case 29: return "#NAME?";
				case 36: return "#NUM!";
				case 42: return "#N/A";
				case 43: return "#GETTING_DATA";
				// A code without a case, such as 1, yields the generic #ERROR! text instead of
				// throwing.
				default: return "#ERROR!";
			}
		}
	}
}
