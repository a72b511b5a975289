/*
 * Handles the stroke-alpha entry of graphics-state resources. It applies the value to a content
 * stream, moves it between a PDF number and the content format's stroke opacity, and compares or
 * hashes values by their numeric value.
 */
using System;
using GemBox.Pdf.Objects;

internal sealed class StrokeOpacityHandler : ContentFormatHandler
{
	public StrokeOpacityHandler()
	{
		return;
	}

	public PdfEntryDescriptor GetKey() => GraphicsStateResource.StrokeAlphaKey;

	/// <summary>
	/// When the resource has no stroke alpha, the default of its value type is applied.
	/// </summary>
	public void Apply(ContentStream stream, GraphicsStateResource resource) => GraphicsStateExtensions.SetStrokeAlpha(stream, resource.StrokeAlpha() ?? default, true);

	public PdfBasicObject ReadOpacity(GemBox.Pdf.Content.PdfContentFormat format) => PdfNumber.Create(format.Stroke.Opacity);

	public void WriteOpacity(GemBox.Pdf.Content.PdfContentFormat format, PdfBasicObject value) => format.Stroke.Opacity = ((PdfNumber) value).Value;

	/// <summary>
	/// Both values must be PDF numbers, or the casts throw.
	/// </summary>
	public bool ValuesEqual(PdfBasicObject first, PdfBasicObject second) => Comparers.Comparer2.Equals(((PdfNumber) first).Value, ((PdfNumber) second).Value);

	public int GetValueHash(PdfBasicObject value) => Comparers.Comparer2.GetHashCode(((PdfNumber) value).Value);
}
