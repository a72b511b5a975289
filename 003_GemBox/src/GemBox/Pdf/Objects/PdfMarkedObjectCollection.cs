/*
 * Tracks a set of indirect objects, each tagged with this collection as its markedParent, so
 * membership is read from the object itself rather than found by searching the list. An object can
 * belong to only one such collection at a time. Dispose or Clear releases the tags so the objects
 * can be marked again elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;

#nullable enable

namespace GemBox.Pdf.Objects {

[DebuggerDisplay("Count = {Count}")]
[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PdfIndirectObject>))]
internal sealed class PdfMarkedObjectCollection : ICollection<PdfIndirectObject>, IDisposable {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<PdfIndirectObject> objects = new List<PdfIndirectObject>();

	internal Queue<PdfBasicContainer>? queue;

	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public int Count => this.objects.Count;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool ICollection<PdfIndirectObject>.IsReadOnly => false;

	internal PdfMarkedObjectCollection() {
	}

	/// <summary>
	/// Returns false when the object is already in this collection and true after adding a new one.
	/// An object held by a different collection throws InvalidOperationException.
	/// </summary>
	public bool Add(PdfIndirectObject obj) {

		if (obj.markedParent == this)
			return false;
		if (obj.markedParent == null) {
			obj.markedParent = this;
			this.objects.Add(obj);
			return true;
		}

		throw new InvalidOperationException();
	}

#nullable disable
	/// <summary>
	/// Checks membership in constant time through the back-reference; a null item gives false.
	/// </summary>
	public bool Contains(PdfIndirectObject item) => item?.markedParent == this;
#nullable enable

	void ICollection<PdfIndirectObject>.Add(PdfIndirectObject item) => this.Add(item);

	/// <summary>
	/// Only resets each object's back-reference; the list itself keeps its entries.
	/// </summary>
	public void Dispose() {

		foreach (var obj in this.objects)
			obj.markedParent = null;
	}

	bool ICollection<PdfIndirectObject>.Remove(PdfIndirectObject item) {

		if (item == null)
			return false;

		if (item.markedParent == this) {
			item.markedParent = null;
			this.objects.Remove(item);
			return true;
		}

		return false;
	}

	void ICollection<PdfIndirectObject>.Clear() {

		// The tags are released first, while the list still holds the objects to visit.
		this.Dispose();
		this.objects.Clear();
	}

	void ICollection<PdfIndirectObject>.CopyTo(PdfIndirectObject[] array, int arrayIndex) => this.objects.CopyTo(array, arrayIndex);

	internal ReadOnlyCollection<PdfIndirectObject> AsReadOnly() => this.objects.AsReadOnly();

	IEnumerator<PdfIndirectObject> IEnumerable<PdfIndirectObject>.GetEnumerator() => this.objects.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => this.objects.GetEnumerator();
}}
