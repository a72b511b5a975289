/*
 * Holds package entries keyed by their name, with keys compared ordinally and ignoring case.
 * CreateItem asks the owner to create the entry and then adds it, so two names that differ only in
 * case collide as the same key.
 */
using System;
using System.Diagnostics;

// Package entries keyed by name, ignoring case.
internal sealed class NamedItemCollection : KeyedItemCollection<string, PackageEntry>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Disposable owner;

	internal NamedItemCollection(Disposable owner) : base(StringComparer.OrdinalIgnoreCase)
	{
		this.owner = owner;
	}

	private Disposable GetOwner()
	{
		return owner;
	}

	public PackageEntry CreateItem(string name, string contentType)
	{
		PackageEntry entry = GetOwner().CreateEntry(name, contentType);
		AddItem(entry);
		return entry;
	}

	protected override string GetKeyForItem(PackageEntry item)
	{
		return item.GetName();
	}
}
