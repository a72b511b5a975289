using System.Reflection;

namespace GemBox.Pdf.Content
{
	// Page 107-111
	// This is not the same in Windows API.
	[Obfuscation(Exclude = true)]
	internal enum PdfFontStretch
	{
		UltraCondensed = 1,

		ExtraCondensed = 2,

		Condensed = 3,

		SemiCondensed = 4,

		Normal = 5,

		SemiExpanded = 6,

		Expanded = 7,

		ExtraExpanded = 8,

		UltraExpanded = 9
	}
}
