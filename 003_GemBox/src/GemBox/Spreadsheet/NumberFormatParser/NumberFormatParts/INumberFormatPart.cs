// One part of a parsed number format (text, placeholders, general number, fill column), in the shape the parts implement.
namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
	internal interface INumberFormatPart
	{
		string Format(object value);
	}
}
