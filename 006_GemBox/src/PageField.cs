/*
 * Resolves a page-based field. ResolveValue copies the page number from the extent; a negative
 * number returns a resource message. When the settings carry a title, it asks FindFieldText for
 * the entry text. FindFieldText searches the layout items from cshf for an entry whose cbmz()
 * level lies closest below the requested sequence. FindContainingBlocks climbs the source chain
 * until it reaches a section's own block list.
 */
using System.Collections.Generic;

internal sealed partial class PageField : FieldResult
{
	public PageField()
	{
	}

	protected override string ResolveValue(bool flag, ExtentHolder extent, PageLayout layout, ref RenderSettings settings, ref string result, ref string fieldText, ref int pageNumber)
	{
		pageNumber = extent.arln;
		// A negative page number returns a message at once and leaves fieldText unchanged. A null
		// return means the value was resolved normally.
		if (pageNumber < 0)
		{
			return ResourceStrings.GetString(-1865414284);
		}
		if (settings != null && settings.GetTitle() != null)
		{
			fieldText = PageField.FindFieldText(this, settings.GetSequence(), base.asui());
		}
		return null;
	}

	internal static string FindFieldText(ContentBase content, int sequence, string format)
	{
		// A sequence of -1 means there is nothing to look up, so no text is produced.
		if (sequence == -1)
		{
			return null;
		}
		int level = 0;
		// Each pass enumerates cshf(content) again, looking for distance sequence - cbmz() equal
		// to level. With sequence 2, an item with cbmz() 2 wins first, then 1, then 0, so the
		// nearest level is formatted.
		while (level <= sequence)
		{
			IEnumerator<LayoutItem2> enumerator = PageField.cshf(content).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutItem2 item = enumerator.Current;
					if (item.GetContainer() != null && sequence - item.EnsureStyle().cbmz() == level)
					{
						return hyp.btsb(item.GetContainer().aerg()[item.GetContainer().aerk()], item.GetContainer().aeri(), format);
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			level++;
		}
		return null;
	}

	private static BlockSink FindContainingBlocks(ContentBase content, out int index)
	{
		ElementListBase list = content.GetSource();
		while (list != null)
		{
			SectionLayout2 section = list.GetEnumerator() as SectionLayout2;
			if (section != null && list == section.__n2733221af4f2660cc32054c8())
			{
				index = section.__n2733221af4f2660cc32054c8().IndexOf((ContainerNode)content);
				return section.__n2733221af4f2660cc32054c8();
			}
			content = list.GetEnumerator();
			list = content.GetSource();
		}
		index = -1;
		return null;
	}
}
