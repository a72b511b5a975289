/*
 * Reads and writes the undercolor-removal entry of a graphics state. It applies a resource's
 * default value to a content stream, gets and sets the value on a content format's object format,
 * and compares and hashes values through the objects' own Equals and GetHashCode.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
internal sealed class ObjectHandler : ContentFormatHandler
{
	public PdfEntryDescriptor GetEntryKey()
	{
		return GraphicsStateResource.UndercolorRemovalDefaultKey;
	}

	public void ApplyValue(ContentStream stream, GraphicsStateResource resource)
	{
		GraphicsStateExtensions.SetUndercolorRemoval(stream, resource.UndercolorRemovalDefault(), true);
	}

	public PdfBasicObject CreateObject(PdfContentFormat format)
	{
		return format.GetObjectFormat().GetUndercolorRemoval();
	}

	public void SetValue(PdfContentFormat format, PdfBasicObject value)
	{
		format.GetObjectFormat().SetUndercolorRemoval(value);
	}

	public bool AreEqual(PdfBasicObject first, PdfBasicObject second)
	{
		// Calls Equals on the first argument, so a null first value throws.
		return first.Equals(second);
	}

	public int GetHash(PdfBasicObject value)
	{
		return value.GetHashCode();
	}
}
