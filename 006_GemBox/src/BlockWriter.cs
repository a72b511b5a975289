/*
 * Writes a header or footer's block content: AppendHeaderFooter writes the blocks through the
 * writer first, then emits the collection as its own part named partName. CollectItems supplies
 * the base class with FontKey4 items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GemBox.Document;

internal sealed class BlockWriter : DocumentWriterBase
{
	public BlockWriter(DocxWriteContext context) : base(context, new List<FontKey4>(), int.MaxValue)
	{
	}

	public void AppendHeaderFooter(XmlContentWriter writer, BlockCollection collection, string partName)
	{
		WriteBlocks(writer, collection, null);
		WriteBlockPart(partName, collection);
	}

	protected override ReadOnlyCollection<FontKey4> CollectItems(ElementCollection collection)
	{
		// Returns null unless the collection's ckrn() is a HeaderFooter whose czdy is an
		// ItemList2; only then are that list's items returned.
		var header = collection.ckrn() as HeaderFooter;
		if (header != null)
		{
			var itemList = header.czdy as ItemList2;
			if (itemList != null)
				return itemList.GetItems();
		}

		return null;
	}
}
