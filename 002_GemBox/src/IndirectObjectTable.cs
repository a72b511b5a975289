/*
 * Keeps each indirect object of a cross-reference section in a dictionary keyed by identifier, and
 * creates objects lazily when a lookup misses but the section holds a usable entry. Register,
 * Remove and Clear keep the dictionary and each object's Xref link in step, and every object
 * registered while a trailer is set gets that trailer propagated to it. ResolveReferences loads
 * every object that has no content yet. Objects created while that runs are collected in a pending
 * list so they get loaded too.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class IndirectObjectTable : IEnumerable<PdfIndirectObject>
{
	readonly Dictionary<PdfIndirectObjectIdentifier, PdfIndirectObject> objects
		= new Dictionary<PdfIndirectObjectIdentifier, PdfIndirectObject>();

	XrefSection document;
	PdfDictionary trailer;
	/// <summary>
	/// Marked internal so that callers outside this class can read or change it directly.
	/// </summary>
	internal int counter;
	/// <summary>
	/// Not null only while ResolveReferences runs, and the indexer appends each object it newly
	/// creates to it.
	/// </summary>
	List<PdfIndirectObject> pending;


	internal IndirectObjectTable(XrefSection section, PdfDictionary trailerDictionary, bool isResolved)
	{
		Document = section;
		Trailer = trailerDictionary;
		SetResolved(isResolved);
	}

	internal IndirectObjectTable(XrefSection section)
		=> Document = section;


	public XrefSection Document
	{
		get => document;
		private set => document = value;
	}

	public PdfDictionary Trailer
	{
		get => trailer;
		private set => trailer = value;
	}


	internal bool IsResolved() => resolved;

	void SetResolved(bool value) => resolved = value;

	public int Count => objects.Count;


	/// <summary>
	/// On a miss, the entry comes from FindEntry. If the entry's own identifier differs from id but
	/// an object already sits under that identifier, that object is returned, so another generation
	/// number of the same object number resolves to the existing object. Null means no usable entry
	/// exists.
	/// </summary>
	internal PdfIndirectObject this[PdfIndirectObjectIdentifier id]
	{
		get
		{
			if (!objects.TryGetValue(id, out var obj))
			{
				var entry = FindEntry(id);
				bool added = true;
				if (entry != null)
				{
					// A new object is registered under the entry's identifier, not under id.
					if (entry.ToIdentifier() == id || !objects.TryGetValue(entry.ToIdentifier(), out obj))
						Register(obj = new PdfIndirectObject(), entry);
					else
						added = false;
				}
				else
				{
					return null;
				}

				if (added)
					pending?.Add(obj);
			}

			return obj;
		}
	}


	internal void SetDocument(XrefSection section) => Document = section;

	/// <summary>
	/// The new trailer is pushed to every object already in the table, not only to ones registered
	/// later.
	/// </summary>
	internal void SetTrailer(PdfDictionary trailerDictionary)
	{
		Trailer = trailerDictionary;
		foreach (var obj in this)
			Trailer.PropagateDictionary(obj);
	}


	/// <summary>
	/// Returns null for an object number that is missing or marked free in the section. A section
	/// without entries yields a fresh entry built from id, so every lookup succeeds there.
	/// </summary>
	private XrefEntry2 FindEntry(PdfIndirectObjectIdentifier id)
	{
		if (Document.HasEntries())
		{
			var entry = Document.Lookup(id.ObjectNumber);
			return (entry == null || entry.GetEntryType() == XrefEntryType.Free) ? null : entry;
		}
		else
			return new XrefEntry2(id);
	}

	internal PdfIndirectObject AddObject(PdfBasicObject value)
	{
		var obj = PdfIndirectObject.Create(value);
		Trailer.PropagateDictionary(obj);
		return obj;
	}

	internal void Register(PdfIndirectObject obj, int objectNumber)
		=> Register(obj, new XrefEntry2(new PdfIndirectObjectIdentifier(objectNumber, 0)));

	/// <summary>
	/// Dictionary.Add throws ArgumentException if an object with this identifier is already
	/// registered.
	/// </summary>
	internal void Register(PdfIndirectObject obj, XrefEntry2 entry)
	{
		objects.Add(entry.ToIdentifier(), obj);
		AttachEntry(obj, entry);
		Trailer?.PropagateDictionary(obj);
	}


	internal XrefEntry OpenAt(PdfIndirectObject obj, long offset)
	{
		obj.ClearCachedIndex();
		return obj.Xref.BecomeTableEntry(Document, offset);
	}

	internal XrefEntry OpenRange(PdfIndirectObject obj, int streamObjectNumber, int index)
	{
		obj.ClearCachedIndex();
		return obj.Xref.BecomeStreamEntry(Document, streamObjectNumber, index);
	}

	/// <summary>
	/// Meant for a using block, since disposing the returned lock clears the entry that OpenAt just
	/// set up.
	/// </summary>
	internal ObjectLock LockEntry(PdfIndirectObject obj, long offset)
	{
		OpenAt(obj, offset);
		return new ObjectLock(obj.Xref);
	}

	internal readonly struct ObjectLock : IDisposable
	{
		readonly XrefEntry2 entry;
		public ObjectLock(XrefEntry2 entry) => this.entry = entry;
		public void Dispose() => entry.Clear();
	}

	/// <summary>
	/// The source's entry is marked free and then registered with the target's own store, which may
	/// be a different table.
	/// </summary>
	internal void MoveObject(PdfIndirectObject source, PdfIndirectObject target)
	{
		var entry = source.Xref;
		Remove(source);
		entry.MarkFree();
		target.Store.Register(target, entry);
	}

	internal bool Remove(PdfIndirectObject obj)
	{
		if (!obj.HasNoXref())
		{
			objects.Remove(obj.Id);
			DetachEntry(obj);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Lazy: an object is removed only when the caller enumerates as far as it. Each identifier is
	/// read before its object is removed.
	/// </summary>
	internal IEnumerable<PdfIndirectObjectIdentifier> Remove(IEnumerable<PdfIndirectObject> items)
	{
		foreach (var obj in items)
		{
			var id = obj.Id;
			Remove(obj);
			yield return id;
		}
	}

	/// <summary>
	/// Xref links are cut while the dictionary is still filled, because enumerating this table
	/// walks its values.
	/// </summary>
	internal void Clear()
	{
		foreach (var obj in this)
			DetachEntry(obj);
		objects.Clear();
	}

	/// <summary>
	/// Plain values are returned as they are, and an indirect object maps to this table's object
	/// with the same identifier. A collection is cloned with each reference resolved through this
	/// table.
	/// </summary>
	internal PdfBasicObject CloneObject(PdfBasicObject value, bool resetRefCount)
	{
		if (value.IsValue())
			return value;
		else if (value.IsIndirect())
			return this[((PdfIndirectObject)value).Id];

		var collection = (PdfBasicCollection)value;
		if (resetRefCount)
			collection.ResetChildrenRefCount();

		return collection.Clone(ResolveReference);
	}

	internal int RemoveUnused()
	{
		int removed = 0;
		// A snapshot is taken because Remove changes the dictionary during the loop.
		foreach (var obj in this.ToArray())
		{
			if (obj.Xref.HasNoObject())
			{
				var entry = FindEntry(obj.Id);

				if (entry == null)
				{
					Remove(obj);
					removed++;
				}
				else
				{
					// Objects still backed by the section get their entry data copied from it
					// rather than being dropped.
					obj.Xref.CopyFrom(entry);
				}
			}
		}
		return removed;
	}

	internal void ResolveReferences()
	{
		if (IsResolved())
			return;

		pending = new List<PdfIndirectObject>();
		foreach (var obj in this)
			if (!obj.HasContent())
				pending.Add(obj);

		// Runs in waves. Each pass loads indexes start to end, and objects that loading adds go to
		// the end of the list. For example, 3 pending objects that add 2 new ones lead to a second
		// pass over indexes 3 and 4. The loop stops when a pass adds nothing.
		for (int i, start = 0, end = pending.Count; (end - start) > 0; start = end, end = pending.Count)
			for (i = start; i < end; i++)
				pending[i].EnsureLoaded();

		pending = null;
		SetResolved(true);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] bool resolved;

	static void AttachEntry(PdfIndirectObject obj, XrefEntry2 entry)
		=> obj.SetXref(entry);

	static void DetachEntry(PdfIndirectObject obj)
		=> obj.SetXref(null);


	public IEnumerator<PdfIndirectObject> GetEnumerator()
		=> objects.Values.GetEnumerator();

	PdfBasicObject ResolveReference(PdfIndirectObject obj)
		=> this[obj.Id];

	IEnumerator IEnumerable.GetEnumerator()
		=> GetEnumerator();
}
