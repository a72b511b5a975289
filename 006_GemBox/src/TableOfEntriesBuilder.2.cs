/*
 * Lazily yields table-of-entries paragraphs built from the child elements of cudg. Only elements
 * that lie in a section are kept, and only those for which ExtractEntry returns inlines. Nothing
 * is yielded when cudg is null.
 */
using System.Collections.Generic;
using GemBox.Document;

internal sealed partial class TableOfEntriesBuilder
{
	private IEnumerable<Paragraph> GetEntryParagraphs()
	{
		if (this.cudg == null)
		{
			yield break;
		}
		// Paragraphs are searched when any of the three cudh checks holds, and fields are searched
		// when ryo() is non-null. The capacity of 2 covers both types.
		List<ElementType> elementTypes = new List<ElementType>(2);
		if (this.cudh.ryc() || this.cudh.rye() || this.cudh.ryg())
		{
			elementTypes.Add(ElementType.Paragraph);
		}
		if (this.cudh.ryo() != null)
		{
			elementTypes.Add(ElementType.Field);
		}
		foreach (Element element in this.cudg.GetChildElements(elementTypes.ToArray()))
		{
			if (TableOfEntriesBuilder.IsInSection(element))
			{
				OutlineLevel outlineLevel;
				bool isListParagraph;
				int listNumber;
				// ExtractEntry also returns the outline level, the list flag and the list number,
				// which CreateEntryParagraph needs to lay out the entry.
				List<Inline> list = this.ExtractEntry(element, out outlineLevel, out isListParagraph, out listNumber);
				if (list != null)
				{
					yield return this.CreateEntryParagraph(list, outlineLevel, isListParagraph, listNumber);
				}
			}
		}
	}
}
