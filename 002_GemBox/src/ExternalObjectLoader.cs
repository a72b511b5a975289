/*
 * Loads and stores external-object resources of a PDF catalog through the shared ObjectLoaderBase
 * logic, bound to the PdfCatalog.bemd entry descriptor. Raw objects are checked by ValidateObject,
 * turned into PdfExternalObject from their stream dictionary and named by their resource name. On
 * the way back, each object is written out as its dictionary's stream form.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents the data structure for managing external objects in the PDF file format.
/// </summary>
internal sealed class ExternalObjectLoader : ObjectLoaderBase<PdfExternalObject>
{
	internal ExternalObjectLoader(PdfCatalog document) : base(document, PdfCatalog.bemd) { }

	protected override PdfEntryDescriptor __n5b30801840457ccaa741f2e0() => PdfCatalog.bemd;

	protected override string GetObjectName(PdfExternalObject o) => o.GetResourceName();

	private protected override PdfExternalObject CreateFromBasic(PdfBasicObject o) => PdfExternalObject.blxy(((PdfStream)o).Dictionary);

	private protected override PdfBasicObject ToBasic(PdfExternalObject o) => o.GetDictionary().AsStream();

	/// <summary>
	/// Returns null when the object is acceptable. Otherwise it returns a formatted message with
	/// the object index and entry name, after checks made in order: stream kind, then Type, then
	/// Subtype.
	/// </summary>
	protected override string ValidateObject(PdfBasicObject o, int objectIndex)
	{
		// Must be a stream.
		if (o.ObjectType != PdfBasicObjectType.Stream)
			return ContentFormatter.FormatQuad(objectIndex, __n5b30801840457ccaa741f2e0().GetPdfName(), PdfObjectExtensions3.GetTypeName(o.ObjectType), PdfObjectExtensions3.GetTypeName(PdfBasicObjectType.Stream));

		// Must contain type if its existing type is different.
		var dictionary = ((PdfStream)o).Dictionary;
		var typeResult = PdfObjectExtensions.TryGetFlagValue(dictionary, false, false, PdfObjectType.XObject);

		// A missing Type or a Type of None passes; only an explicit different type fails.
		var isTypeCorrect = typeResult == null || typeResult == PdfObjectType.None || typeResult == PdfObjectType.XObject;
		if (!isTypeCorrect)
			return ContentFormatter.FormatTriple3(objectIndex, __n5b30801840457ccaa741f2e0().GetPdfName(), PdfObjectType.XObject);

		// Must contain correct subtype.
		var subtypeResult = PdfObjectExtensions.TryGetOptionalFlagValue(dictionary, true, false, false, PdfExternalObject.supportedKinds);

		// The subtype must be present, must be one of PdfExternalObject.supportedKinds and must
		// not be the default value.
		var isSubtypeCorrect = subtypeResult != null && subtypeResult != default(PdfObjectType);
		if (!isSubtypeCorrect)
			return ContentFormatter.FormatSequence(objectIndex, __n5b30801840457ccaa741f2e0().GetPdfName(), ResourceStrings.ResolveString(1898373461), PdfExternalObject.supportedKinds);

		return null;
	}
}
