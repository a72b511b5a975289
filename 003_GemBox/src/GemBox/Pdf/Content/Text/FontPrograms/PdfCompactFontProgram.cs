/*
 * Holds a font program stream by passing it unchanged to the base class, with nothing added.
 */
using System.IO;

namespace GemBox.Pdf.Content.Text.FontPrograms
{
	internal sealed class PdfCompactFontProgram : PdfFontProgram
	{
		internal PdfCompactFontProgram(Stream data)
			: base(data)
		{
		}
	}
}
