using System;
using System.Runtime.InteropServices;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
namespace GemBox.Pdf;

/// <summary>
/// Represents a collection of page or hierarchical container.
/// </summary>
[ComVisible(false)]
public sealed class PdfPageObjectCollection : PdfCollection<PdfPageObject>
{
	private static readonly ArrayElementInfo pageObjectDescriptor;

	private readonly PdfPages owner;

	internal PdfPageObjectCollection(PdfPages owner) : base(pageObjectDescriptor)
	{
		this.owner = owner;
		// Attaches this collection to the kids array state, so the array and this wrapper stay
		// linked.
		owner.GetKidsArray().State = this;
	}

	static PdfPageObjectCollection()
	{
		pageObjectDescriptor = new ArrayElementInfo(PdfObjectType2.Dictionary, 84, PdfRequirement.RequiredIndirect, null);
	}

	internal override PdfBasicCollection Source => owner.GetKidsArray();

	internal override PdfArray GetPagesArray() => owner.GetKidsArray();

	internal override PdfDictionary? GetDictionary() => null;

	/// <summary>
	/// Creates a new page and adds it at the end of this collection.
	/// </summary>
	/// <returns>A <see cref="PdfPage"/> instance.</returns>
	public PdfPage AddPage()
	{
		return InsertPage(Count);
	}

	/// <summary>
	/// Creates a new page and inserts it at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index at which to insert the page.</param>
	/// <returns>A <see cref="PdfPage"/> instance.</returns>
	/// <exception cref="ArgumentOutOfRangeException">
	/// Cannot insert page: <paramref name="index"/> is out of range.
	/// </exception>
	public PdfPage InsertPage(int index)
	{
		// Index equal to Count is allowed and appends.
		if (index < 0 || index > Count)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898105549), index, FormatHelpers.FormatPairValues(0, Count));

		PdfPage page = PdfPage.CreateEmptyPage();
		InsertItem(index, page);
		return page;
	}

	/// <summary>
	/// Adds a new page collection at the end of this collection.
	/// </summary>
	/// <returns>A new <see cref="PdfPages"/> instance.</returns>
	public PdfPages AddPages()
	{
		return InsertPages(Count);
	}

	/// <summary>
	/// Inserts a new page collection at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index at which collection of pages should be inserted.</param>
	/// <returns>A new <see cref="PdfPages"/> instance.</returns>
	/// <exception cref="ArgumentOutOfRangeException">
	/// Cannot insert page: <paramref name="index"/> is out of range.
	/// </exception>
	public PdfPages InsertPages(int index)
	{
		if (index < 0 || index > Count)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898105536), index, FormatHelpers.FormatPairValues(0, Count));

		PdfPages pages = PdfPages.CreateEmptyPages();
		InsertItem(index, pages);
		return pages;
	}

	private protected override PdfPageObject GetPageAt(int index)
	{
		PdfBasicObject basicValue = GetPagesArray()[index];

		// A direct dictionary entry is wrapped through the page-object factory; a reference goes
		// through the base lookup, which resolves and reuses the page object.
		if (basicValue.IsDictionary())
			return CreatePageObject(basicValue);

		return base.GetPageAt(index);
	}

	/// <summary>
	/// Creates a new page or container underneath the specified source page or container and adds it at the end of this collection.
	/// The source page or container is cloned so all modifications made last time before adding will be copied as well.
	/// Note that this can also be used within the same document and the same collection of the source page or container.
	/// </summary>
	/// <param name="source">The parent page or container to create a new page, either <see cref="PdfPage"/> or <see cref="PdfPages"/>.</param>
	/// <returns>A new <see cref="PdfPage"/> or <see cref="PdfPages"/> instance.</returns>
	/// <exception cref="ArgumentNullException">
	/// Cannot insert page: <paramref name="source"/> cannot be <see langword="null" />.
	/// </exception>
	public PdfPageObject AddClone(PdfPageObject source)
	{
		return InsertClone(Count, source);
	}

	/// <summary>
	/// Creates a new page or container underneath the specified source page or container and inserts it at the specified index.
	/// The source page or container is cloned so all modifications made last time before adding will be copied as well.
	/// Note that this can also be used within the same document and the same collection of the source page or container.
	/// </summary>
	/// <param name="index">The zero-based index at which to insert the collection of pages or container.</param>
	/// <param name="source">The parent page or container to create a new page, either <see cref="PdfPage"/> or <see cref="PdfPages"/>.</param>
	/// <returns>A new <see cref="PdfPage"/> or <see cref="PdfPages"/> instance.</returns>
	/// <exception cref="ArgumentNullException">
	/// Cannot insert page: <paramref name="source"/> cannot be <see langword="null" />.
	/// </exception>
	/// <exception cref="ArgumentOutOfRangeException">
	/// Cannot insert page: <paramref name="index"/> is out of range.
	/// </exception>
	public PdfPageObject InsertClone(int index, PdfPageObject source)
	{
		Guard.ThrowIfNull(source, ResourceStrings.ResolveString(1898445531));
		PdfDocument? cloneDoc = source.Document;
		PdfDocument? newDoc = this.owner.Document;
		if (cloneDoc == null)
			throw new InvalidOperationException(MessageFormatter.FormatSymbol(ResourceStrings.ResolveString(1898105595)));
		if (newDoc == null)
			throw new InvalidOperationException(MessageFormatter.FormatSymbol(ResourceStrings.ResolveString(1898105571)));

		// The source document is prepared for cloning into this document before the new object is
		// created.
		newDoc.CloneDocument(cloneDoc);
		
		PdfPageObject newPage = source.CreateObj();

		// Fills the null placeholder left by PageCloner for this page, so references to the source
		// page point to the copy.
		if (source.GetState2() == PdfObjectType.Page)
		{
			PdfIndirectObject? indirect = source.GetDictionary().Indirect;
			if (indirect != null)
			{
				PdfIndirectObject? cloneRef = newDoc.pagesCloner?.FindMapping(indirect);
				if (cloneRef != null && PdfObjectExtensions3.IsNullOrEmpty(cloneRef))
					cloneRef.Value = newPage.GetDictionary();
			}
		}
		
		// Inserted before CopyFrom, so the new object already has a parent and document while its
		// data is copied.
		InsertItem(index, newPage);

		newPage.CopyFrom(source);

		return newPage;
	}

	private protected override PdfPageObject CreatePageObject(PdfBasicObject basicValue)
	{
		return PdfPageObject.Read((PdfDictionary)basicValue);
	}

	private protected override PdfBasicObject? ToBasicObject(PdfPageObject value)
	{
		if (value == null)
			return null;

		return value.GetDictionary();
	}

	private protected override void InsertItem(int index, PdfPageObject item)
	{
		Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));

		// An item that already has a parent is rejected, so a page object is never in two
		// collections at once; use InsertClone for copies.
		if (item.Parent != null)
			throw new ArgumentException(MessageFormatter.FormatBounds(ResourceStrings.ResolveString(1898105662), ResourceStrings.ResolveString(1898105644)), ResourceStrings.ResolveString(1898105635));

		base.InsertItem(index, item);
		SetParent(item);

		// Page counts up the tree grow by the item's depth, which is 1 for a page.
		owner.UpdateCounts(item.GetDepth());
	}

	private protected override void SetItem(int index, PdfPageObject item)
	{
		Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));

		if (item.Parent != null)
			throw new ArgumentException(MessageFormatter.FormatBounds(ResourceStrings.ResolveString(1898105662), ResourceStrings.ResolveString(1898105644)), ResourceStrings.ResolveString(1898105686));

		PdfPageObject oldPage = this[index];
		// The count change is the new depth minus the old, for example replacing a page with
		// another page gives 0.
		int pageOffset = -oldPage.GetDepth();
		RemoveSetParent(oldPage);

		base.SetItem(index, item);
		SetParent(item);

		pageOffset += item.GetDepth();
		owner.UpdateCounts(pageOffset);
	}

	private protected override void RemoveItem(int index)
	{
		PdfPageObject oldPage = this[index];
		int pageOffset = -oldPage.GetDepth();
		RemoveSetParent(oldPage);

		base.RemoveItem(index);

		owner.UpdateCounts(pageOffset);
	}

	private protected override bool ContainsItem(PdfPageObject value)
	{
		// Membership is checked by parent, so an object with this owner as its parent counts as
		// contained; null returns false.
		return value != null && ReferenceEquals(value.Parent, owner);
	}

	private protected override int IndexOfItem(PdfPageObject value)
	{
		if (value == null || !ReferenceEquals(value.Parent, owner))
			return -1;

		return base.IndexOfItem(value);
	}

	void SetParent(PdfPageObject page)
	{
		page.SetParent(owner);
		// Defaults are set for pages only, and their field annotations are registered in the
		// document form.
		if (page is PdfPage targetPage)
		{
			page.EnsureDefaults();
			PdfFieldCollection fields = targetPage.Document.Form.Fields;
			foreach (PdfAnnotation annotation in targetPage.Annotations)
			{
				if (annotation is PdfField field)
					fields.AddSetParent(field, field.Name);
			}
		}
	}

	void RemoveSetParent(PdfPageObject page)
	{
		if (page is PdfPage targetPage)
		{
			PdfFieldCollection fields = targetPage.Document.Form.Fields;
			foreach (PdfAnnotation annotation in targetPage.Annotations)
			{
				// Only fields still in the field tree are removed, so an already removed field
				// does not cause a second removal.
				if (annotation is PdfField field && field.FindParentNode() != null)
					fields.RemoveFieldFromTree(field);
			}
		}
		// Inherited attributes are copied onto the object before it is detached, so it keeps its
		// values without a parent.
		page.InheritAttributes();
		page.SetParent(null);
	}
}
