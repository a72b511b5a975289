/*
 * Writes one header or footer as a named element wrapping its blocks, with the name picked by its
 * type.
 */
using GemBox.Document;

internal static class HeaderFooterWriter
{
	public static void WriteHeaderFooter(MarkupWriter writer, ExportContext context, HeaderFooter headerFooter)
	{
		string text;
		switch (headerFooter.HeaderFooterType)
		{
		case HeaderFooterType.HeaderDefault:
			text = ResourceStrings.GetString(-1864979836);
			break;
		case HeaderFooterType.HeaderFirst:
			text = ResourceStrings.GetString(-1864979727);
			break;
		case HeaderFooterType.HeaderEven:
			text = ResourceStrings.GetString(-1864979736);
			break;
		case HeaderFooterType.FooterDefault:
			text = ResourceStrings.GetString(-1864979776);
			break;
		case HeaderFooterType.FooterFirst:
			text = ResourceStrings.GetString(-1864980163);
			break;
		case HeaderFooterType.FooterEven:
			text = ResourceStrings.GetString(-1864980204);
			break;
		// Any other type yields null, and nothing at all is written for it.
		default:
			text = null;
			break;
		}
		string elementName = text;
		if (elementName != null)
		{
			// The element is opened before the blocks are rendered and closed after them, so the
			// block output lands inside it.
			writer.afyb(elementName);
			BlockRenderer.bwjq(writer, context, headerFooter.Blocks);
			writer.afxz();
		}
	}
}
