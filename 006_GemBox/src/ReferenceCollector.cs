/*
 * Holds the state used while gathering references over a set of nodes. The constructor sizes one
 * counter per switch, records whether any item is the shared default factory, and collects the
 * lzi() name of every LinkItem into a set, so duplicate names are stored once.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ReferenceCollector
{
	private ICollection<INode2> items;
	private readonly int[] counts;
	private bool flagged;
	private readonly bool hasAnyMatch;
	private ICollection<string> names;
	public ReferenceCollector(ICollection<INode2> fldFormat, int switches)
	{
		SetItems(fldFormat);
		counts = new int[switches];
		// This is a reference comparison against ClusterBuilder.defaultFactory, not an equality
		// check.
		hasAnyMatch = fldFormat.Any((INode2 f) => (object)f == ClusterBuilder.defaultFactory);
		SetFlagged(false);
		SetNames(new HashSet<string>());
		foreach (INode2 item in fldFormat)
		{
			if (item is LinkItem linkItem)
			{
				GetNames().Add(linkItem.lzi());
			}
		}
	}

	public ICollection<INode2> GetItems()
	{
		return items;
	}

	public void SetItems(ICollection<INode2> value)
	{
		items = value;
	}

	public int[] GetCounts()
	{
		return counts;
	}

	public bool GetFlagged()
	{
		return flagged;
	}

	public void SetFlagged(bool value)
	{
		flagged = value;
	}

	public bool HasAnyMatch()
	{
		return hasAnyMatch;
	}

	public ICollection<string> GetNames()
	{
		return names;
	}

	public void SetNames(ICollection<string> value)
	{
		names = value;
	}
}
