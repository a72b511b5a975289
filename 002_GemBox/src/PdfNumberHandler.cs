/*
 * Links the flatness entry of a graphics state resource to the object format of a
 * PdfContentFormat, converting between it and a PdfNumber.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfNumberHandler : ContentFormatHandler
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public PdfEntryDescriptor GetEntryDescriptor()
	{
		return GraphicsStateResource.FlatnessKey;
	}

	public void ApplyValue(ContentStream a, GraphicsStateResource b)
	{
		// A missing flatness is applied as the default value of its type.
		GraphicsStateExtensions.SetFlatness(a, b.Flatness().GetValueOrDefault(), true);
	}

	public PdfBasicObject CreateObject(PdfContentFormat a)
	{
		return PdfNumber.Create(a.GetObjectFormat().GetFlatness());
	}

	public void SetValue(PdfContentFormat a, PdfBasicObject b)
	{
		a.GetObjectFormat().SetFlatness(((PdfNumber)b).Value);
	}

	/// <summary>
	/// Equality and hashing use the same comparer, so values that compare equal also hash equal;
	/// both casts throw if either object is not a PdfNumber.
	/// </summary>
	public bool ValueEquals(PdfBasicObject a, PdfBasicObject b)
	{
		return Comparers.Comparer2.Equals(((PdfNumber)a).Value, ((PdfNumber)b).Value);
	}

	public int GetHash(PdfBasicObject a)
	{
		return Comparers.Comparer2.GetHashCode(((PdfNumber)a).Value);
	}
}
