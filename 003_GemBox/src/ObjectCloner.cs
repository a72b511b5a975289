/*
 * Copies OrderSnapshot, FontHandle and jil values and remembers each copy. Repeated requests
 * return one shared copy, and nested parts are copied through the same caches.
 */
#pragma warning disable
using System.Collections.Generic;

internal sealed class ObjectCloner
{
	private readonly Dictionary<OrderSnapshot, OrderSnapshot> snapshots = new Dictionary<OrderSnapshot, OrderSnapshot>();

	private readonly Dictionary<FontHandle, FontHandle> fonts = new Dictionary<FontHandle, FontHandle>();

	private readonly Dictionary<jil, jil> entries = new Dictionary<jil, jil>();

	public ObjectCloner()
	{
	}

	internal OrderSnapshot Clone(OrderSnapshot range)
	{
		OrderSnapshot clone;
		// The lookup key is the source, but the copy is stored under itself. A later call finds it
		// only when the source equals the copy under the type's Equals and GetHashCode.
		if (!this.snapshots.TryGetValue(range, out clone))
		{
			clone = new OrderSnapshot(this.Clone(range.Info()), range.Account(), range.Venue(), range.Status());
			this.snapshots.Add(clone, clone);
		}
		return clone;
	}

	internal FontHandle Clone(FontHandle writer)
	{
		FontHandle clone;
		if (!this.fonts.TryGetValue(writer, out clone))
		{
			clone = new FontHandle(this.Clone(writer.ceai()), writer.ceak());
			this.fonts.Add(clone, clone);
		}
		return clone;
	}

	internal jil Clone(jil boundCache)
	{
		jil clone;
		if (!this.entries.TryGetValue(boundCache, out clone))
		{
			clone = new jil(boundCache.cadr(), boundCache.cadt(), boundCache.cadv());
			this.entries.Add(clone, clone);
		}
		return clone;
	}

	internal void ReleaseAll()
	{
		foreach (FontHandle font in this.fonts.Keys)
		{
			font.ceas();
		}
	}
}
