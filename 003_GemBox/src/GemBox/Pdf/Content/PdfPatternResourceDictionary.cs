using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

// ISO 32000-2:2020, 8.7.2 Patterns, 8.7.3 Pattern dictionaries, 8.7.4 Tiling patterns.
internal sealed class PdfPatternResourceDictionary(PdfContentResources resources)
	: PdfContentResourceDictionary<PdfPattern>(resources, PdfContentResources.PatternEntryInfo)
{
	protected override PdfDictionaryEntryInfo EntryInfo => PdfContentResources.PatternEntryInfo;

	protected override string GetNamePrefix(PdfPattern item) => "P";

	/// <summary>
	/// Tiling patterns are streams and shading patterns are plain dictionaries, so both forms are
	/// unwrapped to their dictionary.
	/// </summary>
	private protected override PdfPattern ConvertItem(PdfBasicObject value) => PdfPattern.FromDictionary(value.ObjectType == PdfBasicObjectType.Stream ? ((PdfStream) value).Dictionary : (PdfDictionary) value);

	/// <summary>
	/// Returns the stream for a tiling pattern and the dictionary for a shading pattern, keeping
	/// the stored form.
	/// </summary>
	private protected override PdfBasicObject ConvertBackItem(PdfPattern item) => item.Dictionary.StreamOrSelf;

	protected override string? ValidateItemSource(PdfBasicObject value, int operandIndex)
	{
		// Both forms are valid because a pattern may be a stream or a dictionary; anything else
		// would make ConvertItem's cast fail.
		if (value.ObjectType is not (PdfBasicObjectType.Dictionary or PdfBasicObjectType.Stream))
		{
			return Messages.InvalidOperandResourceType(operandIndex, EntryInfo.Key, value.ObjectType.ToPdfString(), (PdfValueTypes.Dictionary | PdfValueTypes.Stream).ToPdfString());
		}

		var dictionary = value.ObjectType == PdfBasicObjectType.Stream ? ((PdfStream) value).Dictionary : (PdfDictionary) value;

		// ISO 32000-2:2020, Table 74 — Entries in a pattern dictionary, Table 76 — Additional entries specific to a shading pattern dictionary.
		// Required in both shading and tiling patterns, Must be Pattern.
		if (dictionary.GetTypeValue(PdfObjectType.Pattern) is PdfObjectType.None or PdfObjectType.Pattern)
		{
			return null;
		}

		return Messages.InvalidOperandResourceTypeEntry(operandIndex, EntryInfo.Key, PdfObjectType.Pattern);
	}
}
