/*
 * Keeps the raw font program stream that subclasses read from; the stream is stored as given,
 * without copying or validating it.
 */
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen;
using GemBox.IO;
using System.IO;
using static GemBox.Pdf.Text.PdfEncodingExtensions;

namespace GemBox.Pdf.Content.Text.FontPrograms
{
	internal abstract class PdfFontProgram
	{
		protected Stream Data { get; }

		internal PdfFontProgram(Stream data)
		{
			this.Data = data;
		}
	}
}
