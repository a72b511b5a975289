/*
 * Loads and stores PdfPattern objects under the PdfCatalog.bemb entry, converting between a
 * pattern and the PDF object that holds it. A pattern may live in a stream or in a bare
 * dictionary, and both conversion and validation read the dictionary from whichever it is.
 * Validation rejects any other object type, and any dictionary whose type flag is missing or is
 * neither Null nor Pattern. It returns a formatted message that includes the index.
 */
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal sealed class PatternResourceHandler : ObjectLoaderBase<PdfPattern>
{
	internal PatternResourceHandler(PdfCatalog catalog) : base(catalog, PdfCatalog.bemb) { }

	protected override PdfEntryDescriptor __n5b30801840457ccaa741f2e0()
	{
		return PdfCatalog.bemb;
	}
	protected override string GetTypeName(PdfPattern pattern)
	{
		return ResourceStrings.ResolveString(1898417217);
	}
	private protected override PdfPattern FromObject(PdfBasicObject obj)
	{
		return PdfPattern.blhf(obj.ObjectType == PdfBasicObjectType.Stream ? ((PdfStream)obj).Dictionary : (PdfDictionary)obj);
	}
	private protected override PdfBasicObject ToObject(PdfPattern pattern)
	{
		return pattern.GetDictionary().GetContainer();
	}
	protected override string GetValidationError(PdfBasicObject obj, int index)
	{
		PdfBasicObjectType type = obj.ObjectType;
		if (type != PdfBasicObjectType.Dictionary && type != PdfBasicObjectType.Stream)
			return ContentFormatter.FormatQuad(index, __n5b30801840457ccaa741f2e0().GetPdfName(), PdfObjectExtensions3.GetTypeName(obj.ObjectType), PdfObjectExtensions3.GetTypeName(PdfObjectType2.Dictionary | PdfObjectType2.Stream));
		
		PdfObjectType? flag = PdfObjectExtensions.TryGetFlagValue(obj.ObjectType == PdfBasicObjectType.Stream ? ((PdfStream)obj).Dictionary : (PdfDictionary)obj, false, false, PdfObjectType.Pattern);
		// Returning null marks the object as valid.
		if (flag.HasValue && ((flag == PdfObjectType.Null) || (flag == PdfObjectType.Pattern)))
			return null;

		return ContentFormatter.FormatTriple3(index, __n5b30801840457ccaa741f2e0().GetPdfName(), PdfObjectType.Pattern);
	}
}
