/*
 * Handles the overprint mode entry of a graphics state. It applies the entry to a content stream
 * and converts the integer operand to and from a content format's object format. The operand
 * methods cast to PdfInteger, so any other object type throws InvalidCastException.
 */
using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfIntegerHandler : ContentFormatHandler
{
	public PdfIntegerHandler()
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PdfEntryDescriptor __n5b30801840457ccaa741f2e0()
	{
		return GraphicsStateResource.OverprintModeKey;
	}
	
	public void Apply(ContentStream writer, GraphicsStateResource value)
	{
		// A missing value from sdf() is applied as its type's default.
		GraphicsStateExtensions.SetOverprintMode(writer, value.sdf().GetValueOrDefault(), true);
	}
	
	public PdfBasicObject CreateOperand(PdfContentFormat format)
	{
		return PdfInteger.Create(format.GetObjectFormat().beby());
	}
	
	public void SetOperand(PdfContentFormat format, PdfBasicObject value)
	{
		format.GetObjectFormat().bebz(((PdfInteger)value).Value);
	}
	
	public Boolean __n7095addb43119fdeef8bcc39(PdfBasicObject value, PdfBasicObject obj)
	{
		return ((PdfInteger)value).Value == ((PdfInteger)obj).Value;
	}
	
	public Int32 GetIntValue(PdfBasicObject obj)
	{
		return ((PdfInteger)obj).Value;
	}
}
