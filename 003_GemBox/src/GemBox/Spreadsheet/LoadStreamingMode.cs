/*
 * Holds two load streaming modes; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum LoadStreamingMode
	{
		None = 0,
		Read = 1,
	}
}
