/*
 * Keeps HTML elements in a last-in, first-out list, where Pop and Peek return null instead of
 * throwing when the list is empty. Remove takes out only the most recent occurrence of an element,
 * and ContainsName matches daxz() case-insensitively under ordinal rules.
 */
using System;
using System.Collections.Generic;

internal sealed class ItemStack
{
	private readonly List<HtmlElement> items;

	public ItemStack()
	{
		items = new List<HtmlElement>();
	}

	public void Push(HtmlElement element)
	{
		items.Add(element);
	}

	public HtmlElement Pop()
	{
		if (items.Count == 0)
		{
			return null;
		}
		HtmlElement result = items[items.Count - 1];
		items.RemoveAt(items.Count - 1);
		return result;
	}

	public bool Remove(HtmlElement element)
	{
		if (items.Count == 0)
		{
			return false;
		}
		int index = items.LastIndexOf(element);
		if (index < 0)
		{
			return false;
		}
		items.RemoveAt(index);
		return true;
	}

	public HtmlElement Peek()
	{
		if (items.Count <= 0)
		{
			return null;
		}
		return items[items.Count - 1];
	}

	public bool ContainsName(string name)
	{
		foreach (HtmlElement item in items)
		{
			if (string.Equals(name, item.daxz(), StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}
}
