/*
 * Converts Shading resource entries, which may be plain dictionaries or streams, to PdfShading
 * objects and back. Validation only checks the object kind.
 */
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

// ISO 32000-2:2020, 7.8.2 Resource dictionaries, 8.7.4.3 Shading dictionaries, 8.7.4.5 Shading types.
internal sealed class PdfShadingResourceDictionary(PdfContentResources resources)
	: PdfContentResourceDictionary<PdfShading>(resources, PdfContentResources.ShadingEntryInfo)
{
	protected override PdfDictionaryEntryInfo EntryInfo => PdfContentResources.ShadingEntryInfo;

	protected override string GetNamePrefix(PdfShading item) => "Sh";

	/// <summary>
	/// A plain dictionary is used directly, and any other value is treated as a stream and its
	/// dictionary is taken. This matches the two kinds that ValidateItemSource accepts.
	/// </summary>
	private protected override PdfShading ConvertItem(PdfBasicObject value) =>
		PdfShading.FromDictionaryInternal(value.ObjectType == PdfBasicObjectType.Dictionary ? (PdfDictionary) value : ((PdfStream) value).Dictionary);

	/// <summary>
	/// StreamOrSelf returns the owning stream for stream-based shadings, so the stored object keeps
	/// its original kind.
	/// </summary>
	private protected override PdfBasicObject ConvertBackItem(PdfShading item) => item.Dictionary.StreamOrSelf;

	protected override string? ValidateItemSource(PdfBasicObject value, int operandIndex)
	{
		// Unlike the pattern and graphics-state checks, no Type entry is inspected here.
		if (value.ObjectType is PdfBasicObjectType.Dictionary or PdfBasicObjectType.Stream)
		{
			return null;
		}

		return Messages.InvalidOperandResourceType(operandIndex, EntryInfo.Key, value.ObjectType.ToPdfString(), (PdfValueTypes.Dictionary | PdfValueTypes.Stream).ToPdfString());
	}
}
