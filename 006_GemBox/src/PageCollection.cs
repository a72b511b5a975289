/*
 * Keeps the children of a bsn node (pages and nested page trees) over the array that node owns. It
 * keeps the node's leaf count and a per-document table of form fields in step with that array.
 * Inserts, replacements and removals reject items that already have a parent (cynf), then attach
 * or detach the item and pass the change in GetLeafCount to owner.afdx. AttachItem and DetachItem
 * add or remove a page's FormFieldBase annotations in the table reached through
 * cyne.ctsc().buty().
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
internal sealed class PageCollection : EntryCollectionBase<PageBase>
	{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly bsn owner;

	internal PageCollection(bsn owner) : base(PageCollection.requirement)
	{
		this.owner = owner;
		// Stores this collection on the owner's array through cyty.
		owner.afdu().cyty = this;
	}

/// <summary>
/// Passed to the base constructor before this declaration appears in the file; static initializers
/// run before any instance exists, so it is already set.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static readonly RequirementWrapper requirement = new RequirementWrapper(PdfObjectType2.Dictionary, 84, (PdfRequirement)5, default(PdfRequirement?));
	internal override DataSource2 Source
	{
		get
		{
			return owner.afdu();
		}
	}

	internal override PdfArray GetChildList()
	{
		return owner.afdu();
	}

	internal override PdfDictionary GetUnderlyingObject()
	{
		// Returns null: the collection has no dictionary of its own, and its items live in the
		// array from GetChildList.
		return default;
	}

	public PdfPage AddPage()
	{
		return this.InsertPage(this.Count);
	}

	public PdfPage InsertPage(int index)
	{
		// An index equal to Count means append. With Count 3, indexes 0 to 3 are valid and
		// anything else throws ArgumentOutOfRangeException.
		if (index < 0 || index > this.Count)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737553), index, StringFormatter.amem((object)(0), (object)(this.Count)));
		}

		var wrapper = PdfPage.Create();
		this.InsertItemCore(index, wrapper);
		return wrapper;
	}

	public bsn AddPageTree()
	{
		return this.InsertPageTree(this.Count);
	}

	public bsn InsertPageTree(int index)
	{
		if (index < 0 || index > this.Count)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737580), index, StringFormatter.amem((object)(0), (object)(this.Count)));
		}

		var wrapper = bsn.afds();
		this.InsertItemCore(index, wrapper);
		return wrapper;
	}

	private protected override PageBase GetItem(int index)
	{
		var item = this.GetChildList()[index];

		// Container entries in the array are wrapped through WrapObject; other entries fall to the
		// base lookup.
		if (item.IsContainer())
		{
			return this.WrapObject(item);
		}

		return base.GetItem(index);
	}

	public PageBase AppendItem(PageBase item)
	{
		return this.InsertItem(this.Count, item);
	}

	public PageBase InsertItem(int index, PageBase item)
	{
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865252223));

		// Both the item and the owner must have cyne, or InvalidOperationException is thrown. The
		// method calls ownerParag.cttt, then inserts a new empty item from CreateEmpty and fills
		// it from the argument. The returned item is that new one, not the argument.
		var itemParag = item.cyne;
		var ownerParag = owner.cyne;

		if (itemParag == null)
		{
			throw new InvalidOperationException(ErrorMessages2.cemv(ResourceStrings.GetString(-1864737575)));
		}

		if (ownerParag == null)
		{
			throw new InvalidOperationException(ErrorMessages2.cemv(ResourceStrings.GetString(-1864740047)));
		}

		ownerParag.cttt(itemParag);

		var cell = item.CreateEmpty();

		// For a page, if the source dictionary has czfj and the owner's ctqq maps it to an entry
		// that ArrayAccessor.cxvz accepts, that entry is set to the new page's dictionary.
		if (item.GetPageKind() == AccessFlags.Page)
		{
			var pagination = item.__n40a31f4507e2f97af99c23f0().czfj;

			if (pagination != null)
			{
				var ps = ownerParag.ctqq?.cfia(pagination);

				if (ps != null && ArrayAccessor.cxvz(ps))
				{
					ps.SetValue(cell.__n40a31f4507e2f97af99c23f0());
				}
			}
		}

		// The empty item is inserted first and filled from the source afterwards.
		this.InsertItemCore(index, cell);
		cell.__n09ce89b55775920efe72dbdc(item);
		return cell;
	}

	private protected override PageBase WrapObject(Operand blockItem)
	{
		return PageBase.assd((PdfDictionary)blockItem);
	}

	private protected override Operand UnwrapObject(PageBase item)
	{
		if (item == null)
		{
			return default;
		}

		return item.__n40a31f4507e2f97af99c23f0();
	}

	private protected override void InsertItemCore(int index, PageBase item)
	{
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));

		// An item that already has a parent is rejected with ArgumentException.
		if (item.cynf != null)
		{
			throw new ArgumentException(ErrorMessages2.cemq(ResourceStrings.GetString(-1864740066), ResourceStrings.GetString(-1864740096)), ResourceStrings.GetString(-1864739983));
		}

		base.InsertItemCore(index, item);
		this.AttachItem(item);

		// The owner's leaf count rises by the leaves the item brings; for example, a nested tree
		// holding 3 pages adds 3.
		owner.afdx(item.GetLeafCount());
	}

	private protected override void SetItemCore(int index, PageBase item)
	{
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));

		if (item.cynf != null)
		{
			throw new ArgumentException(ErrorMessages2.cemq(ResourceStrings.GetString(-1864740066), ResourceStrings.GetString(-1864740096)), ResourceStrings.GetString(-1864739994));
		}

		var itemOld = this[index];
		// The delta is new minus old. Replacing a 1-leaf page with a 4-leaf tree passes -1 + 4 =
		// +3 to afdx.
		var charCount = -itemOld.GetLeafCount();
		this.DetachItem(itemOld);

		base.SetItemCore(index, item);
		this.AttachItem(item);

		charCount += item.GetLeafCount();
		owner.afdx(charCount);
	}

	private protected override void RemoveItemCore(int index)
	{
		var item = this[index];
		// The leaf count is read before detaching and applied as a negative delta after the
		// removal.
		var charCount = -item.GetLeafCount();
		this.DetachItem(item);

		base.RemoveItemCore(index);
		owner.afdx(charCount);
	}

	private protected override bool ContainsCore(PageBase item)
	{
		// Membership is decided by the parent link (cynf == owner) rather than by scanning the
		// array.
		return item != null && item.cynf == owner;
	}

	private protected override int IndexOfCore(PageBase item)
	{
		if (item == null || item.cynf != owner)
		{
			return -1;
		}

		return base.IndexOfCore(item);
	}

	private void AttachItem(PageBase item)
	{
		// The parent is set first. For a page, astg is called and each FormFieldBase annotation is
		// registered under GetFullName.
		item.astf(owner);
		var wrapper = item as PdfPage;

		if (wrapper != null)
		{
			item.astg();
			var vertMerges = wrapper.cyne.ctsc().buty();

			using (var paraRippleEnum = wrapper.GetAnnotations().bltl())
			{
				while (paraRippleEnum.MoveNext())
				{
					if (paraRippleEnum.Current is FormFieldBase para)
					{
						vertMerges.cvch(para, para.GetFullName());
					}
				}
			}
		}
	}

	private void DetachItem(PageBase item)
	{
		var wrapper = item as PdfPage;

		if (wrapper != null)
		{
			var vertMerges = wrapper.cyne.ctsc().buty();

			using (var paraRippleEnum = wrapper.GetAnnotations().bltl())
			{
				while (paraRippleEnum.MoveNext())
				{
					// Only fields whose ResolveParent() is non-null are removed from the table.
					if (paraRippleEnum.Current is FormFieldBase para && para.ResolveParent() != null)
					{
						vertMerges.cvci(para);
					}
				}
			}
		}

		// asth runs and the parent is cleared last, after the page's fields are removed.
		item.asth();
		item.astf(null);
	}
}
