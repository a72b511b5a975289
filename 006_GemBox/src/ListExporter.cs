/*
 * Writes runs of list paragraphs as nested markup elements. WriteList opens an element for the
 * list at blocks[position], and WriteListItem writes each item. A deeper level recurses into
 * WriteList with levelIndex + 1. The shared position ref advances through blocks and, on return,
 * points at the last block consumed.
 */
using System.Collections.Generic;
using GemBox.Document;

internal static class ListExporter
{
	public static void WriteList(MarkupWriter outputWriter, ExportContext convContext, IList<Block> blocks, ref int position, int levelIndex, bool start)
	{
		if (blocks[position] is not Paragraph paragraph)
		{
			return;
		}
		if (paragraph.ListFormat?.IsList != true)
		{
			return;
		}
		ListStyle style = paragraph.ListFormat.Style;
		if (start)
		{
			// Only the outermost call records the style in cyvg; nested calls pass start false.
			convContext.cyvg = style;
		}
		string text = convContext.bqfs()[style];
		outputWriter.afyb(ResourceStrings.GetString(-1864972835)).afyc(ResourceStrings.GetString(-1864973187), text, start).afyc(ResourceStrings.GetString(-1864988495), ResourceStrings.GetString(-1865187463));
		WriteListItem(outputWriter, convContext, style, blocks, ref position, levelIndex);
		// The loop stops at a non-paragraph, a non-list paragraph, a shallower level, or a
		// paragraph in another list style.
		while (blocks.Count > position + 1)
		{
			if (!(blocks[position + 1] is Paragraph paragraph2) || !paragraph2.ListFormat.IsList)
			{
				break;
			}
			int level = paragraph2.ListFormat.ListLevelFormat.Level;
			if (levelIndex > level)
			{
				break;
			}
			position++;
			if (!WriteListItem(outputWriter, convContext, style, blocks, ref position, levelIndex))
			{
				break;
			}
			levelIndex = level;
		}
		outputWriter.afxz();
	}

	private static bool WriteListItem(MarkupWriter outputWriter, ExportContext convContext, ListStyle listStyle, IList<Block> blocks, ref int position, int levelIndex)
	{
		Paragraph paragraph = blocks[position] as Paragraph;
		if (paragraph.ListFormat.Style != listStyle)
		{
			// A style change steps position back, so the caller's next look-ahead sees this
			// paragraph again.
			position--;
			return false;
		}
		outputWriter.afyb(ResourceStrings.GetString(-1864988563));
		int level = paragraph.ListFormat.ListLevelFormat.Level;
		if (level > levelIndex)
		{
			WriteList(outputWriter, convContext, blocks, ref position, levelIndex + 1, start: false);
		}
		else if (paragraph.ParagraphFormat.OutlineLevel != 0)
		{
			BlockRenderer.bwjr(outputWriter, convContext, paragraph);
		}
		else
		{
			BlockRenderer.bwjm(outputWriter, convContext, paragraph);
			// A deeper paragraph right after this one is nested inside the current item rather
			// than becoming a sibling.
			if (blocks.Count > position + 1 && blocks[position + 1] is Paragraph paragraph2 && paragraph2.ListFormat.IsList && paragraph2.ListFormat.ListLevelFormat.Level > level)
			{
				position++;
				WriteList(outputWriter, convContext, blocks, ref position, levelIndex + 1, start: false);
			}
		}
		outputWriter.afxz();
		return true;
	}
}
