using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

// ISO 32000-2:2020, 7.8.2 Resource dictionaries, 8.4 Graphics state, 8.7.5 Group XObjects, 8.8 External objects.
internal sealed class PdfExternalObjectResourceDictionary(PdfContentResources resources)
	: PdfContentResourceDictionary<PdfExternalObject>(resources, PdfContentResources.XObjectEntryInfo)
{
	protected override PdfDictionaryEntryInfo EntryInfo => PdfContentResources.XObjectEntryInfo;

	protected override string GetNamePrefix(PdfExternalObject item) => item.ResourceNamePrefix;

	// ISO 32000-2:2020, Table 95 Standard entries in an XObject dictionary.
	private protected override PdfExternalObject ConvertItem(PdfBasicObject value) => PdfExternalObject.FromDictionary(((PdfStream) value).Dictionary);

	/// <summary>
	/// Hands back the owning stream, the same object ConvertItem read the dictionary from.
	/// </summary>
	private protected override PdfBasicObject ConvertBackItem(PdfExternalObject item) => item.Dictionary.ParentStream!;

	/// <summary>
	/// Returns null when the value is usable, else a message naming the operand index and resource
	/// key; checks run in order and the first failure wins.
	/// </summary>
	protected override string? ValidateItemSource(PdfBasicObject value, int operandIndex)
	{
		// Only a stream is accepted, because ConvertItem casts to PdfStream without checking.
		if (value.ObjectType != PdfBasicObjectType.Stream)
		{
			return Messages.InvalidOperandResourceType(operandIndex, EntryInfo.Key, value.ObjectType.ToPdfString(), PdfBasicObjectType.Stream.ToPdfString());
		}

		var dictionary = ((PdfStream) value).Dictionary;

		// ISO 32000-2:2020, Table 95 Standard entries in an XObject dictionary, 8.8 External objects, ANNEX E Deprecated features (PDF 1.3 and earlier).
		// If present, Must be XObject.
		if (dictionary.GetTypeValue(PdfObjectType.XObject) is not (null or PdfObjectType.None or PdfObjectType.XObject))
		{
			return Messages.InvalidOperandResourceTypeEntry(operandIndex, EntryInfo.Key, PdfObjectType.XObject);
		}

		// Required, One of Form or Image.
		if (dictionary.GetSubtypeValue(PdfExternalObject.expectedSubtypes) is null or PdfObjectType.None)
		{
			return Messages.InvalidOperandResourceSubtypeEntry(operandIndex, EntryInfo.Key, "none", PdfExternalObject.expectedSubtypes);
		}

		return null;
	}
}
