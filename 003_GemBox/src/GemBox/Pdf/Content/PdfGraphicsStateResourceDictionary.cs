/*
 * Converts the ExtGState entries of a resource dictionary to and from PdfGraphicsState objects. It
 * also checks each raw entry before conversion and returns an error message when the entry is
 * rejected.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

// ISO 32000-2:2020, 7.8.2 Resource dictionaries, 8.4.5 Graphics state parameter dictionaries.
internal sealed class PdfGraphicsStateResourceDictionary(PdfContentResources resources)
	: PdfContentResourceDictionary<PdfGraphicsState>(resources, PdfContentResources.ExtGStateEntryInfo)
{
	protected override PdfDictionaryEntryInfo EntryInfo => PdfContentResources.ExtGStateEntryInfo;

	/// <summary>
	/// Generated resource names for graphics states start with this prefix.
	/// </summary>
	protected override string GetNamePrefix(PdfGraphicsState item) => "GS";

	/// <summary>
	/// The cast assumes ValidateItemSource already accepted a dictionary. An attached object is
	/// reused, so converting the same dictionary twice gives one PdfGraphicsState.
	/// </summary>
	private protected override PdfGraphicsState ConvertItem(PdfBasicObject value) => ((PdfDictionary) value).GetOrCreateAttachedObject<PdfGraphicsState>();

	private protected override PdfBasicObject ConvertBackItem(PdfGraphicsState item) => item.Dictionary;

	protected override string? ValidateItemSource(PdfBasicObject value, int operandIndex)
	{
		if (value.ObjectType != PdfBasicObjectType.Dictionary)
		{
			return Messages.InvalidOperandResourceType(operandIndex, EntryInfo.Key, value.ObjectType.ToPdfString(), PdfBasicObjectType.Dictionary.ToPdfString());
		}

		// A Type result of None or ExtGState passes, and any other Type value yields the
		// type-entry message.
		if (((PdfDictionary) value).GetTypeValue(PdfObjectType.ExtGState) is PdfObjectType.None or PdfObjectType.ExtGState)
		{
			return null;
		}

		return Messages.InvalidOperandResourceTypeEntry(operandIndex, EntryInfo.Key, PdfObjectType.ExtGState);
	}
}
