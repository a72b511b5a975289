/*
 * Declares an internal sealed class with no members in the OpenDocument namespace.
 */
namespace GemBox.Spreadsheet.OpenDocument
{
	internal sealed class OdsSheetPreservationData
	{
	}
}
