/*
 * Links a graphics-state boolean to a content format in both directions. Writing sets the alpha
 * source from the resource's alpha-is-shape value, using false when it is unset. Reading and
 * applying go through the format's DeviceIndependent flag. Equality and hashing cast their
 * operands to PdfBoolean, so any other object type throws.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfBooleanHandler : ContentFormatHandler
{
	public PdfEntryDescriptor GetEntryDescriptor() => GraphicsStateResource.AlphaIsShapeKey;

	public void WriteValue(ContentStream target, GraphicsStateResource value)
	{
		GraphicsStateExtensions.SetAlphaSource(target, value.AlphaIsShape().GetValueOrDefault(), true);
	}

	public PdfBasicObject ReadValue(PdfContentFormat format)
	{
		if (!format.DeviceIndependent.GetValue())
			return PdfBoolean.False;
		else
			return PdfBoolean.True;
	}

	public void ApplyValue(PdfContentFormat format, PdfBasicObject value)
	{
		format.DeviceIndependent.SetValue(((PdfBoolean)value).Value);
	}

	public bool AreValuesEqual(PdfBasicObject a, PdfBasicObject b) => ((PdfBoolean)a).Value == ((PdfBoolean)b).Value;

	public int GetValueHash(PdfBasicObject obj) => ((PdfBoolean)obj).GetHashCode();
}
