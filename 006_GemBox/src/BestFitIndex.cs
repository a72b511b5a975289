/*
 * Keeps one CachedResource per key, where the key is the resource's DataKey cast to TKey. When two
 * resources share a key, the one with the larger product of its two numeric members wins; on a tie
 * the earlier one stays. For example, a stored resource scoring 3×4 = 12 is replaced by a new one
 * scoring 2×7 = 14. Clone copies the dictionary itself, so later additions to either index do not
 * show in the other.
 */
using System.Collections.Generic;

internal sealed class BestFitIndex<TKey> : IndexBase
{
	/// <summary>
	/// Created on the first add, so it stays null for an index built with no resources.
	/// </summary>
	private Dictionary<TKey, CachedResource> items;
	
	public BestFitIndex(IEnumerable<CachedResource> collection = null)
	{
		if (collection != null)
			foreach (var resource in collection)
				__n63f151f6a2e5bd43e2182db5(resource);
	}
	
	[System.Runtime.CompilerServices.IndexerName("Item")]
	public CachedResource this[TKey key] => items[key];
	
	public override sealed void __n63f151f6a2e5bd43e2182db5(CachedResource resource)
	{
		var key = GetKey(resource);
		
		if (items == null) {
			items = new Dictionary<TKey, CachedResource> {
				{ key, resource }
			};
		} else {
			if (!items.TryGetValue(key, out var temp))
				items.Add(key, resource);
			else if (resource.__n340ff2d6081c18e10392f956() * resource.__n1436947845479ea5a069846f() >
			         temp.__n340ff2d6081c18e10392f956() * temp.__n1436947845479ea5a069846f())
				items[key] = resource;
		}
	}

	protected TKey GetKey(CachedResource resource) => (TKey)resource.DataKey;

	protected BestFitIndex<TKey> CreateEmpty() => new BestFitIndex<TKey>();

	public BestFitIndex<TKey> Clone() {
		var other = CreateEmpty();
		other.items = items == null ? null : new Dictionary<TKey, CachedResource>(items);
		return other;
	}
}
