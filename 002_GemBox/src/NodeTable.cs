/*
 * Builds a name-to-node table from a map of named indices and a list of copied items, resolving
 * named references inside items into copies of the nodes they name. Indices are added first, each
 * as an IndexHolder placeholder. Items are then processed in list order, so a reference resolves
 * against whatever node is registered under that name at that moment: an earlier item or an index
 * placeholder.
 */
using System;
using System.Collections.Generic;

internal sealed class NodeTable
{
	/// <summary>
	/// Counts additions, not distinct names: a name added twice is overwritten in the dictionaries
	/// but counted twice.
	/// </summary>
	private int entryCount;
	private Dictionary<string, IRegion> nodes = new Dictionary<string, IRegion>();
	private Dictionary<string, int> indices = new Dictionary<string, int>();

	public NodeTable(IList<CopyResult> items, Dictionary<string, int> indexMap)
	{
		SetEntryCount(0);
		AddIndices(indexMap);
		AddItems(items);
	}

	public Dictionary<string, IRegion> GetNodes()
	{
		return nodes;
	}

	public void SetNodes(Dictionary<string, IRegion> value)
	{
		nodes = value;
	}

	public Dictionary<string, int> GetIndices()
	{
		return indices;
	}

	public void SetIndices(Dictionary<string, int> value)
	{
		indices = value;
	}

	public int GetEntryCount()
	{
		return entryCount;
	}

	public void SetEntryCount(int value)
	{
		entryCount = value;
	}

	/// <summary>
	/// Looks up the root under a fixed resource-string key and throws InvalidOperationException
	/// when no such entry was added.
	/// </summary>
	public IRegion GetRootNode()
	{
		if (!GetNodes().TryGetValue(ResourceStrings.ResolveString(1898389353), out IRegion root))
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898389404));
		}
		return root;
	}

	private void AddIndices(Dictionary<string, int> indexMap)
	{
		foreach (string key in indexMap.Keys)
		{
			int index = indexMap[key];
			GetNodes()[key] = new IndexHolder(index);
			GetIndices()[key] = index;
			int count = GetEntryCount();
			SetEntryCount(count + 1);
		}
	}

	private void AddItems(IList<CopyResult> items)
	{
		foreach (CopyResult item in items)
		{
			// Only ItemPair entries are registered. The resolved second element must be an
			// IRegion, or the cast throws.
			if (item is ItemPair pair)
			{
				GetNodes()[pair.GetFirst().GetName()] = (IRegion)ResolveReferences(pair.GetSecond());
				if (pair.GetSecond() is IndexHolder holder)
				{
					GetIndices()[pair.GetFirst().GetName()] = holder.GetValue();
					int count = GetEntryCount();
					SetEntryCount(count + 1);
				}
			}
		}
	}

	/// <summary>
	/// Replaces children depth first, then replaces a ContentNode by a resolved clone of the node
	/// registered under its name. A name that is not registered throws KeyNotFoundException.
	/// </summary>
	private CopyResult ResolveReferences(CopyResult item)
	{
		for (int i = 0; i < item.GetChildCount(); i++)
		{
			item[i] = ResolveReferences(item[i]);
		}
		if (item is ContentNode node)
		{
			IRegion target = GetNodes()[node.GetName()];
			item = ResolveReferences(target.Clone());
		}
		return item;
	}
}
