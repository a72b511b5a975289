/*
 * Wraps a collection of graph nodes together with a zeroed count array of caller-chosen length, a
 * change flag, a flag recording whether ItemKind.aexm is among the items, and the names of the
 * NamedItem elements. The flags and names are derived once, in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemSet
{
	private ICollection<GraphNode> items;
	private readonly int[] counts;
	private bool hasChanges;
	private readonly bool hasSpecialItem;
	private ICollection<string> names;

	public ItemSet(ICollection<GraphNode> items, int count)
	{
		SetItems(items);
		counts = new int[count];
		// Checked by reference identity at construction only, so a later SetItems call leaves this
		// flag unchanged.
		hasSpecialItem = items.Any(o => ReferenceEquals(o, ItemKind.aexm));
		SetHasChanges(false);
		// A HashSet is used, so duplicate names from several items are kept once.
		SetNames(new HashSet<string>());

		foreach (var item in items)
		{
			if (item is NamedItem named)
				GetNames().Add(named.amjt());
		}
	}

	public ICollection<GraphNode> GetItems() => items;

	public void SetItems(ICollection<GraphNode> value) => items = value;

	public int[] GetCounts() => counts;

	public bool HasChanges() => hasChanges;

	public void SetHasChanges(bool value) => hasChanges = value;

	public bool HasSpecialItem() => hasSpecialItem;

	public ICollection<string> GetNames() => names;

	public void SetNames(ICollection<string> value) => names = value;
}
