/*
 * Base type for the nodes of a PDF content tree. Siblings form a circular doubly linked ring owned
 * by a collection, whose parent is the enclosing group or the root content. The root is the
 * element whose content field points at itself. Elements read their neighbours through this ring,
 * walk the whole tree in document order across group boundaries, and report property changes up to
 * the root content.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

namespace GemBox.Pdf.Content;

abstract class PdfContentElement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfContent content;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfContentElementCollection collection;

	/// <summary>
	/// On the head element this holds the last element, closing the ring; Previous hides that link.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfContentElement previousOrLast;

	/// <summary>
	/// On the last element this points back to the head, which Next hides by returning null.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfContentElement nextOrFirst;

	public abstract PdfContentElementType ElementType { get; }
	private protected abstract PdfContentElement CloneCore(PdfContentElementCollection collection, PdfCloneContext context);

	internal void SetContent(PdfContent value)
	{
		if (value == this.content)
			return;

		// Groups push the new content down through every nested element so the whole subtree stays
		// consistent.
		if (this.ElementType == PdfContentElementType.Group)
			SetContent(value, (PdfContentGroup)this);

		this.content = value;
	}

	static void SetContent(PdfContent value, PdfContentGroup group)
	{
		foreach (var element in group.Elements)
		{
			if (element.ElementType == PdfContentElementType.Group)
				SetContent(value, (PdfContentGroup)element);

			element.content = value;
		}
	}

	private protected PdfContentElement(PdfContentElementCollection collection)
	{
		// With no collection the element is itself the root content, so its content refers to
		// itself.
		this.content = collection != null ? collection.parent.content : (PdfContent)this; // Handle PdfContent.
		this.collection = collection;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual bool IsVisual => false;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool IsAttached => this.collection != null || this.content == this;
	public PdfContentElementCollection Collection => this.collection;

	public PdfContentElement Previous
	{
		get => this.previousOrLast is { } previous && this != this.collection.head ? previous : null;
	}

	public PdfContentElement Next
	{
		get => this.nextOrFirst is { } next && next != this.collection.head ? next : null;
	}

	internal void Invalidate()
	{
		this.collection = null;
		this.previousOrLast = this.nextOrFirst = null;
	}

	internal IEnumerable<PdfContentElement> GetAllPrevious()
	{
		var item = this.Previous;

		while (item != null)
		{
			if (item.ElementType != PdfContentElementType.Group)
			{
				yield return item;
			}
			else
			{
				// Groups are flattened: their descendants are yielded in reverse, but the group
				// element itself is not.
				foreach (var r in ((PdfContentGroup)item).Elements.GetReverseDescendants())
					yield return r;
			}

			// At the start of a collection, climb to the parent and continue with the parent's
			// previous sibling.
			while (item.Previous == null && item.collection != null)
				item = item.collection.parent;

			item = item.Previous;
		}
	}

	internal IEnumerable<PdfContentElement> GetAllNext()
	{
		var item = this.Next;

		while (item != null)
		{
			if (item.ElementType != PdfContentElementType.Group)
			{
				yield return item;
			}
			else
			{
				foreach (var r in ((PdfContentGroup)item).Elements.GetDescendants())
					yield return r;
			}

			while (item.Next == null && item.collection != null)
				item = item.collection.parent;

			item = item.Next;
		}
	}

	internal void Set<T>(ref T field, T value)
	{
		// Notifies only when the value really changes, using the default equality for T.
		if (!EqualityComparer<T>.Default.Equals(field, value))
		{
			field = value;
			this.OnChanged();
		}
	}

	internal void OnChanged()
	{
		var element = this;

		while (element.collection != null)
			element = element.collection.parent;

		var content = element.content;

		// Only a tree whose top element is its own content is notified; changes in a detached
		// subtree raise nothing.
		if (element == content)
			content.OnChanged();
	}

	internal PdfContentElement Clone(PdfContentElementCollection collection, PdfCloneContext context)
	{
		return this.CloneCore(collection, context);
	}
}
