/*
 * Links the stroke-adjustment entry of a graphics state resource to the IsAdjusted flag of a
 * content format. Read and Write convert between that flag and a PdfBoolean, and Apply sets the
 * value on a content stream.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class StrokeAdjustDescriptor : ContentFormatHandler
{
	[SpecialName]
	public PdfEntryDescriptor GetEntryDescriptor()
	{
		return GraphicsStateResource.StrokeAdjustmentKey;
	}

	public void Apply(ContentStream prepr, GraphicsStateResource oper)
	{
		// An unset value in the resource becomes false through GetValueOrDefault.
		GraphicsStateExtensions.SetStrokeAdjustment(prepr, oper.StrokeAdjustment().GetValueOrDefault(), true);
	}

	public PdfBasicObject Read(PdfContentFormat form)
	{
		if (!form.Stroke.IsAdjusted)
		{
			return PdfBoolean.False;
		}
		return PdfBoolean.True;
	}

	/// <summary>
	/// val must be a PdfBoolean, because any other object throws InvalidCastException. AreEqual and
	/// ComputeHash rely on the same cast.
	/// </summary>
	public void Write(PdfContentFormat form, PdfBasicObject val)
	{
		form.Stroke.IsAdjusted = ((PdfBoolean)val).Value;
	}

	public bool AreEqual(PdfBasicObject obj1, PdfBasicObject obj2)
	{
		return ((PdfBoolean)obj1).Value == ((PdfBoolean)obj2).Value;
	}

	public int ComputeHash(PdfBasicObject obj)
	{
		return ((PdfBoolean)obj).GetHashCode();
	}
}
