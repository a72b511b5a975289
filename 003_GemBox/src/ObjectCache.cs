/*
 * Caches cross-reference entries of one document by object number, loading each one on its first
 * lookup through the indexer. A lookup may be forwarded to the cache of the document that owns the
 * object's cross-reference. When ValidateObjectStreams is set, only streams whose flag matches
 * ObjStm yield an entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(EnumerableDebugView<PdfCrossReferenceEntry>))]
internal sealed class ObjectCache : IEnumerable<PdfCrossReferenceEntry>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EmfStreamPartBase document;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<int, PdfCrossReferenceEntry> entries = new Dictionary<int, PdfCrossReferenceEntry>();

	internal ObjectCache(EmfStreamPartBase document)
	{
		this.document = document;
	}

	public EmfStreamPartBase GetDocument()
	{
		return document;
	}

	public int Count
	{
		get { return entries.Count; }
	}

	internal void AddToCache(PdfCrossReferenceEntry entry)
	{
		// Keyed by the entry's own object number; Dictionary.Add throws if that number is already
		// cached, including by an earlier lookup.
		entries.Add(entry.GetDictionary().GetReference().GetIdentifier().Number.ToInt32(), entry);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfCrossReferenceEntry this[int objectNumber]
	{
		get
		{
			PdfCrossReferenceEntry entry;
			if (!entries.TryGetValue(objectNumber, out entry))
			{
				entry = LoadEntry(objectNumber);
				// Null results are stored too, so a missing object is not looked up again.
				entries.Add(objectNumber, entry);
			}
			return entry;
		}
	}

	private PdfCrossReferenceEntry LoadEntry(int objectNumber)
	{
		PdfCrossReference crossReference = GetDocument().GetCrossReference(objectNumber);
		if (crossReference == null)
			return null;

		if ((object)crossReference.Document != (object)GetDocument())
			return crossReference.Document.GetObjectCache()[objectNumber];

		if (GetDocument().GetContext().GetOwner().GetOptions().ValidateObjectStreams)
		{
			// Only generation 0 of the object is looked up.
			Value2 value = GetDocument().Objects.GetEntries()[new ObjectKey(objectNumber, 0)].Resolve();
			if (value.GetUnderlying() == PdfObjectType.Stream)
			{
				PdfDictionary2 dictionary = ((ExpressionBase)(object)value).GetDictionary();
				if (PdfObjectExtensions.ReadDictionaryFlag(dictionary, true, false, CryptParams.ObjStm).GetValueOrDefault() == CryptParams.ObjStm)
					return new PdfCrossReferenceEntry(dictionary);
			}
			return null;
		}

		return new PdfCrossReferenceEntry(((ExpressionBase)(object)GetDocument().Objects.GetEntries()[new ObjectKey(objectNumber, 0)].Resolve()).GetDictionary());
	}

	public IEnumerator<PdfCrossReferenceEntry> GetEnumerator()
	{
		// Enumerates only what is cached so far, which can include null entries.
		return entries.Values.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
