/*
 * Exposes the current content format as separate groups: fill, stroke, text, clipping, and
 * device-independent and device-dependent settings. Each group has a write-only setter that takes
 * its whole data object, plus get/set properties for single values, and many of these mirror
 * ExtGState dictionary entries. The text font is read through TextFont or TextGetFont and written
 * only through TextSetFont, which pairs the font with its size.
 */
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content
{
	// ExtGState dictionary: Page 219-220  
	internal interface IPdfContentFormatProvider : IPdfContentFormatDataProvider, IPdfDocumentProvider
	{
		/// <summary>
		/// Write-only, so it replaces all format data at once, next to the FormatData property
		/// inherited from the base interface.
		/// </summary>
		PdfContentFormatData ContentFormatData { set; }

		PdfFillFormatData FillData { set; }

		bool FillIsApplied { get; set; }

		PdfColor FillColor { get; set; }

		double FillOpacity { get; set; }

		PdfFillRule FillRule { get; set; }

		PdfStrokeFormatData StrokeData { set; }

		bool StrokeIsApplied { get; set; }

		PdfColor StrokeColor { get; set; }

		double StrokeOpacity { get; set; }

		double StrokeWidth { get; set; }

		PdfLineCap StrokeLineCap { get; set; }

		PdfLineJoin StrokeLineJoin { get; set; }

		double StrokeMiterLimit { get; set; }

		PdfLineDashPattern StrokeDashPattern { get; set; }

		bool StrokeIsAdjusted { get; set; }

		PdfTextFormatData TextData { set; }

		bool TextIsFilled { get; set; }

		bool TextIsStroked { get; set; }

		bool TextIsClipped { get; set; }

		PdfFont TextFont { get; }

		/// <summary>
		/// Returns the font and hands back its size through the out parameter, matching what
		/// TextSetFont stores.
		/// </summary>
		PdfBasicFont TextGetFont(out double size);

		void TextSetFont(PdfBasicFont font, double size);

		double TextCharacterSpacing { get; set; }

		double TextWordSpacing { get; set; }

		double TextHorizontalScaling { get; set; }

		double TextLeading { get; set; }

		double TextRise { get; set; }

		/// <summary>
		/// Corresponds to the ExtGState text knockout boolean.
		/// </summary>
		bool TextKnockout { get; set; }

		bool ClipIsApplied { get; set; }

		PdfFillRule ClipRule { get; set; }

		PdfDeviceIndependentFormatData DeviceIndependentData { set; }

		PdfColorRenderingIntent DeviceIndependentRenderingIntent { get; set; }

		/// <summary>
		/// The blend mode and soft mask are kept as raw PDF objects because ExtGState allows more
		/// than one value type for each of them.
		/// </summary>
		PdfBasicObject DeviceIndependentBlendMode { get; set; }

		PdfBasicObject DeviceIndependentSoftMask { get; set; }

		bool DeviceIndependentAlphaSource { get; set; }

		PdfName DeviceIndependentBlackPointCompensation { get; set; }

		PdfDeviceDependentFormatData DeviceDependentData { set; }

		bool DeviceDependentOverprintFill { get; set; }

		bool DeviceDependentOverprintStroke { get; set; }

		/// <summary>
		/// Overprint mode is an integer in ExtGState, and PDF defines the values 0 and 1.
		/// </summary>
		int DeviceDependentOverprintMode { get; set; }

		PdfBasicObject DeviceDependentBlackGeneration { get; set; }

		PdfBasicObject DeviceDependentUndercolorRemoval { get; set; }

		PdfBasicObject DeviceDependentTransfer { get; set; }

		PdfBasicObject DeviceDependentHalftone { get; set; }

		PdfPoint? DeviceDependentHalftoneOrigin { get; set; }

		double DeviceDependentFlatness { get; set; }

		double DeviceDependentSmoothness { get; set; }
	}
}
