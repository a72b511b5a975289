/*
 * Collects font key records until the list is marked complete; GetItems wraps the live list, so
 * later additions appear in earlier views.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class ItemList2 : FinishableBase
{
	private readonly List<FontKey4> records = new List<FontKey4>();

	public ItemList2()
	{
	}

	public ReadOnlyCollection<FontKey4> GetItems()
	{
		return new ReadOnlyCollection<FontKey4>(this.records);
	}

	public void AddItem(FontKey4 item)
	{
		this.ThrowIfCompleted();
		this.records.Add(item);
	}
}
