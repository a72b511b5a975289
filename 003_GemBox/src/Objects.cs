/*
 * Supports page layout and compound-file copying. DependencyCache keeps a root clip region sized
 * from an image size, an active region, optional header and footer layers, margins, flags, a list
 * of draw items and a lazily created cache of shapes per page key. Its spatial queries run the
 * same GeometryHelper operation over itself and then over the header and footer layers.
 * DocumentCopier copies entries between POIFS directory trees, recursing into subdirectories and
 * streaming each document into the target.
 */
using External.NPOI.POIFS.FileSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DependencyCache : ISpatialQuery, INodeResolver
{
	/// <summary>
	/// Spans the whole image size given to the constructor and is never replaced; SetRootNode
	/// throws.
	/// </summary>
	private readonly ClipRegion rootNode;
	/// <summary>
	/// Decides whether non-absolute items are clipped vertically to the active node.
	/// </summary>
	private readonly bool clipToActiveNode;
	private List<DrawItem> entries;
	/// <summary>
	/// The active node passed to the constructor, kept after SetActiveNode changes the current one.
	/// </summary>
	private readonly ClipRegion sourceNode;
	private ClipRegion activeNode;
	private PageLayer headerLayer;
	private PageLayer footerLayer;
	private double marginLeft;
	private double marginTop;
	private double marginRight;
	private double marginBottom;
	private bool frozen;
	private bool hidden;

	public DependencyCache(ImageSize size, ClipRegion activeNode, bool clipToActiveNode)
	{
		rootNode = new ClipRegion(size);
		this.clipToActiveNode = clipToActiveNode;
		SetActiveNode(activeNode);
		sourceNode = activeNode;
	}

	public ClipRegion GetSourceNode()
	{
		return sourceNode;
	}

	public ClipRegion GetActiveNode()
	{
		return activeNode;
	}

	public void SetActiveNode(ClipRegion value)
	{
		activeNode = value;
	}

	public PageLayer GetHeaderLayer()
	{
		return headerLayer;
	}

	internal void SetHeaderLayer(PageLayer value)
	{
		headerLayer = value;
	}

	public PageLayer GetFooterLayer()
	{
		return footerLayer;
	}

	internal void SetFooterLayer(PageLayer value)
	{
		footerLayer = value;
	}

	public double GetMarginLeft()
	{
		return marginLeft;
	}

	public void SetMarginLeft(double value)
	{
		marginLeft = value;
	}

	public double GetMarginTop()
	{
		return marginTop;
	}

	public void SetMarginTop(double value)
	{
		marginTop = value;
	}

	public double GetMarginRight()
	{
		return marginRight;
	}

	public void SetMarginRight(double value)
	{
		marginRight = value;
	}

	public double GetMarginBottom()
	{
		return marginBottom;
	}

	public void SetMarginBottom(double value)
	{
		marginBottom = value;
	}

	public bool IsFrozen()
	{
		return frozen;
	}

	public void SetFrozen(bool value)
	{
		frozen = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public ClipRegion GetRootNode()
	{
		return rootNode;
	}

	public void SetRootNode(ClipRegion value)
	{
		throw new NotSupportedException();
	}

	public ImageSize GetContext()
	{
		return rootNode.GetSize();
	}

	public Dictionary<PageKey, Shape[]> GetPageCache()
	{
		// Created on first request, so RemoveEntries treats a null cache as having nothing to
		// remove.
		if (pageCache == null)
			pageCache = new Dictionary<PageKey, Shape[]>();

		return pageCache;
	}

	public bool HasActiveItem()
	{
		// False when no item list has been created yet.
		if (entries != null)
			return entries.FindIndex(item => item.IsActive()) >= 0;

		return false;
	}

	public void RemoveEntries(ContentGeometry geometry)
	{
		if (pageCache == null)
			return;

		// Only the page keys among the geometry's keys are removed.
		RemoveKeys(geometry.GetKeys().OfType<PageKey>().ToArray());
	}

	public void RemoveKeys(PageKey[] keys)
	{
		if (keys.Length == 0)
			return;

		// Records whether any key was actually present; if none was, the cache is left as it is.
		bool removed = false;
		foreach (PageKey key in keys)
			removed |= pageCache.Remove(key);

		if (!removed)
			return;

		// If the removals leave a single entry whose key has a particular table name, that entry
		// is dropped too, emptying the cache.
		if (pageCache.Count == 1 && pageCache.First().Key.GetName() == StringTable.GetLabel(-535805195))
			pageCache.Clear();
	}

	bool INodeResolver.IsResolvable(DrawItem item)
	{
		return item.IsResolvable();
	}

	ClipRegion INodeResolver.GetClipRegion(DrawItem item)
	{
		// Absolutely anchored items, or all items when clipping is off, get the full root region.
		// Others get the root's left and right edges with the active node's top and bottom.
		if (!clipToActiveNode || item.GetAnchor().IsAbsolute())
			return rootNode;

		return new ClipRegion(rootNode.GetLeft(), GetActiveNode().GetTop(), rootNode.GetRight(), GetActiveNode().GetBottom());
	}

	INodeResolver INodeResolver.GetResolver()
	{
		return this;
	}

	bool ISpatialQuery.IsEmpty()
	{
		return entries != null && entries.Count > 0;
	}

	List<DrawItem> ISpatialQuery.GetEntries()
	{
		if (entries == null)
			entries = new List<DrawItem>();

		return entries;
	}

	ClipRegion ISpatialQuery.Offset(in ClipRegion region, double amount)
	{
		// Each layer offsets the region produced by the previous one, so the result reflects the
		// page, then the header, then the footer.
		ClipRegion result = GeometryHelper.Offset(this, in region, amount);

		if (GetHeaderLayer() != null)
			result = GeometryHelper.Offset(GetHeaderLayer(), in result, amount);

		if (GetFooterLayer() != null)
			result = GeometryHelper.Offset(GetFooterLayer(), in result, amount);

		return result;
	}

	bool ISpatialQuery.TryHitTest(in ClipRegion region, bool strict, out double? distance, out bool found, out ClipRegion hitRegion)
	{
		// Stops at the first layer whose test fails. When all pass, the out values come from the
		// last layer tested, so a footer result replaces the header's and the page's.
		if (!GeometryHelper.TryHitTest(this, region, strict, out distance, out found, out hitRegion))
			return false;

		PageLayer header = GetHeaderLayer();
		if (header != null && !GeometryHelper.TryHitTest(header, region, strict, out distance, out found, out hitRegion))
			return false;

		PageLayer footer = GetFooterLayer();
		if (footer != null && !GeometryHelper.TryHitTest(footer, region, strict, out distance, out found, out hitRegion))
			return false;

		return true;
	}

	bool ISpatialQuery.TryIntersect(in ClipRegion region, bool strict, out double? distance, out bool found, out ClipRegion hitRegion)
	{
		// Same sequence as TryHitTest, with GeometryHelper.TryIntersect in place of the hit test.
		if (!GeometryHelper.TryIntersect(this, in region, strict, out distance, out found, out hitRegion))
			return false;

		PageLayer header = GetHeaderLayer();
		if (header != null && !GeometryHelper.TryIntersect(header, in region, strict, out distance, out found, out hitRegion))
			return false;

		PageLayer footer = GetFooterLayer();
		if (footer != null && !GeometryHelper.TryIntersect(footer, in region, strict, out distance, out found, out hitRegion))
			return false;

		return true;
	}
}

internal sealed class DocumentCopier
{
	public static void CopyEntry(Entry entry, IDirectoryEntry target)
	{
		if (entry.IsDirectoryEntry) {
			// A directory's children are copied into the target entry of the same name, recursing
			// to any depth.
			IDirectoryEntry directory = target.GetEntry(entry.Name);
			IEnumerator children = ((IDirectoryEntry)entry).EnumerateEntries();
			while (children.MoveNext())
				CopyEntry((Entry)children.Current, directory);
			return;
		}

		var document = (IIndexedEntry)entry;
		// Documents are streamed through a DocumentStream that is disposed once CreateDocument
		// returns.
		using (var stream = new DocumentStream(document))
			target.CreateDocument(document.Name, stream);
	}

	public static void CopyEntriesExcept(IDirectoryEntry source, IDirectoryEntry target, List<string> excludedNames)
	{
		IEnumerator children = source.EnumerateEntries();
		while (children.MoveNext()) {
			var entry = (Entry)children.Current;
			// Names are matched only at this top level; entries with excluded names deeper in the
			// tree are still copied by CopyEntry.
			if (!excludedNames.Contains(entry.Name))
				CopyEntry(entry, target);
		}
	}

	public static void CopyEntriesExcept(POIFSFileSystem source, POIFSFileSystem target, List<string> excludedNames)
	{
		CopyEntriesExcept((IDirectoryEntry)source.GetRoot(), (IDirectoryEntry)target.GetRoot(), excludedNames);
	}
}
