/*
 * Lists three worksheet view types; Normal at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum ViewType
	{
		Normal = 0,
		PageBreakPreview = 1,
		PageLayout = 2,
	}
}
