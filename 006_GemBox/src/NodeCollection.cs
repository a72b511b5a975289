/*
 * Holds table items and adds helpers to read either end, walk nested items by type, and run an
 * action on each. Descendants tests each item against the requested type, then recurses into its
 * children when it is also a dje_zLKHBRAGZJNDT6TD9K8ARNS5F5CXN9WZSFXDEY67UJB9S5R2_ejd. Matches
 * therefore come out depth-first, each parent ahead of its children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class NodeCollection<T0> : Collection<T0> where T0 : ITableItem
{
	protected override void InsertItem(int index, T0 item)
	{
		base.InsertItem(index, item);
	}

	protected override void SetItem(int index, T0 item)
	{
		base.SetItem(index, item);
	}

	public T0 GetFirst()
	{
		if (base.Count <= 0)
		{
			// An empty collection gives default (null for reference types) rather than throwing.
			return default(T0);
		}
		return base[0];
	}

	public T0 GetLast()
	{
		if (base.Count <= 0)
		{
			return default(T0);
		}
		return base[base.Count - 1];
	}

	public IEnumerable<TDescendant> Descendants<TDescendant>() where TDescendant : ITableItem
	{
		return Descendants<TDescendant>(this);
	}

	public static IEnumerable<TDescendant> Descendants<TDescendant>(IEnumerable<T0> items) where TDescendant : ITableItem
	{
		foreach (T0 item in items)
		{
			// One item can both be yielded here and have its children searched below.
			if (item is TDescendant match)
			{
				yield return match;
			}

			if (item is dje_zLKHBRAGZJNDT6TD9K8ARNS5F5CXN9WZSFXDEY67UJB9S5R2_ejd parent)
			{
				foreach (TDescendant descendant in NodeCollection<ITableItem>.Descendants<TDescendant>(parent.GetChildren()))
				{
					yield return descendant;
				}
			}
		}
	}

	public void ForEachItem(Action<T0> action)
	{
		foreach (T0 item in this)
		{
			action(item);
		}
	}
}
