/*
 * Writes character styles as markup elements through MarkupWriter, recording which merged
 * character formats have already been given a style name in the ExportContext. Each public entry
 * point gathers a name, a base name and format sources, and ends in the element writer, whose body
 * callback runs ApplyDefaultStyle.
 */
using GemBox.Document;

internal static partial class StyleWriter
{
	public static void ApplyCharacterStyle(MarkupWriter converter, ExportContext data, CharacterStyle characterStyle)
	{
		CharacterStyle baseStyle = characterStyle.BaseStyle;
		WriteCharacterStyle(converter, data, characterStyle.Name, characterStyle?.BaseStyle?.Name, characterStyle.CharacterFormat.cjjs, baseStyle?.CharacterFormat.cjjs, null);
	}

	/// <summary>
	/// When checkContainsKey is false, an already-recorded format returns false and writes nothing.
	/// When it is true, the entry is overwritten and the style is written again; true is returned
	/// whenever something is written.
	/// </summary>
	public static bool ApplyCharacterFormat(MarkupWriter converter, ExportContext data, string name, CharacterFormat mergedCharacterFormat, ParagraphFormat paragraphFormat, bool checkContainsKey)
	{
		if (!checkContainsKey && data.bqfq().ContainsKey(mergedCharacterFormat))
		{
			return false;
		}
		data.bqfq()[mergedCharacterFormat] = data.bqgd(name);
		WriteCharacterStyle(converter, data, name, mergedCharacterFormat.Style?.Name, mergedCharacterFormat.cjjs, mergedCharacterFormat.Style?.CharacterFormat.cjjs, paragraphFormat == null ? null : paragraphFormat.cmbs);
		return true;
	}

	/// <summary>
	/// The element content is deferred to the delegate, so ApplyDefaultStyle runs only when the
	/// element writer invokes it.
	/// </summary>
	private static void WriteCharacterStyle(MarkupWriter converter, ExportContext data, string name, string baseName, IFormatSource<TextStyle> characterStyleData, IFormatSource<TextStyle> baseStyleCharacterStyleData, IFormatSource<ParagraphProperties> paragraphStyleData)
	{
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteElementWithActions(converter, data, name, baseName, ResourceStrings.GetString(-1865258864), delegate
		{
			ApplyDefaultStyle(converter, data, characterStyleData, baseStyleCharacterStyleData, paragraphStyleData);
		}, null);
	}

	/// <summary>
	/// The same data.bqet() source is passed as both the character and paragraph data, with no base
	/// style.
	/// </summary>
	public static void ApplyDefaultStyle(MarkupWriter converter, ExportContext data)
	{
		ApplyDefaultStyle(converter, data, data.bqet(), null, data.bqet());
	}
}
