/*
 * Lazily builds inline group entries from the source's child paragraphs, fields or both, as the
 * options choose. Paragraphs are taken when heading, style or outline levels are used, and fields
 * when an entry field identifier is set.
 */
using System.Collections.Generic;
using GemBox.Document;

internal sealed partial class ParagraphInlineCollector
{
	internal IEnumerable<InlineGroupEntry> CollectEntries()
	{
		if (source == null)
		{
			yield break;
		}
		List<ElementType> elementTypes = new List<ElementType>(2);
		if (options.UsesHeadingLevels() || options.UsesStyleLevels() || options.UsesOutlineLevels())
		{
			elementTypes.Add(ElementType.Paragraph);
		}
		if (options.GetEntryFieldIdentifier() != null)
		{
			elementTypes.Add(ElementType.Field);
		}
		foreach (Element element in source.GetChildElements(elementTypes.ToArray()))
		{
			if (!IsEntryCandidate(element))
			{
				continue;
			}
			OutlineLevel outlineLevel;
			bool isFieldEntry;
			int level;
			List<Inline> inlines = CollectInlines(element, out outlineLevel, out isFieldEntry, out level);
			// A candidate whose inlines come back null yields no entry.
			if (inlines == null)
			{
				continue;
			}
			yield return CreateEntry(inlines, outlineLevel, isFieldEntry, level);
		}
	}
}
