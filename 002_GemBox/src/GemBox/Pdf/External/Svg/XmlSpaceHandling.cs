/*
 * Whitespace handling modes; @default escapes the C# keyword, so the member reads as default.
 */
namespace GemBox.Pdf.External.Svg
{
	internal enum XmlSpaceHandling
    {
		@default, 
		inherit,
        preserve,
	}
}
