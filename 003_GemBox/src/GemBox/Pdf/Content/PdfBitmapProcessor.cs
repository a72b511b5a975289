/*
 * Supplies the BitmapProcessor used for PDF images, built from the base class's default
 * implementations and exposed as a shared Default instance.
 */
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Imaging.Impl;

namespace GemBox.Pdf.Content
{
    internal sealed class PdfBitmapProcessor : BitmapProcessor
    {
		internal PdfBitmapProcessor(BitmapProcessorImpl[] bitmapProcessorImpls) : base(bitmapProcessorImpls) { }

		new public static readonly BitmapProcessor Default = new PdfBitmapProcessor(DefaultImpls);
	}
}
