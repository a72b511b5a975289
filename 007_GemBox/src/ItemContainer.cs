/*
 * Owns one list of Item objects and hands it out directly for in-place edits.
 */
using System.Collections.Generic;

internal sealed class ItemContainer
{
	private readonly IList<Item> items = new List<Item>();

	public ItemContainer()
	{
	}

	public IList<Item> GetItems() => items;
}
