/*
 * Exposes one shared FileFormatLimitations instance, built once at type initialization and
 * returned unchanged by every GetLimits call.
 */
namespace GemBox.Spreadsheet
{
	internal sealed class SpreadsheetLimits
	{
		internal static GemBox.Spreadsheet.FileFormatLimitations GetLimits()
		{
			return SpreadsheetLimits.limits;
		}

		private static readonly GemBox.Spreadsheet.FileFormatLimitations limits = new GemBox.Spreadsheet.FileFormatLimitations(1048576, 16384, 16000000, 64000);
	}
}
