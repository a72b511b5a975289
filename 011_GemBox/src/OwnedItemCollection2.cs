/*
 * Holds IBindingSource items read from PDF dictionaries and ties each item to the collection by
 * setting its binding, which the membership checks, inserts and releases all test. The owner
 * supplies either a field or a parent group, and FindCollection climbs through parent groups until
 * one of them yields a field.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class OwnedItemCollection2 : ItemCollectionBase<IBindingSource>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ItemOwner owner;

	/// <summary>
	/// Shared by every instance: entries are PDF dictionaries with the Required and Inheritable
	/// reference flags.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry entryType = new TypedEntry(PdfObjectType.Dictionary, 440, ReferenceFlags.Required | ReferenceFlags.Inheritable, default(ReferenceFlags?));

	internal OwnedItemCollection2(ItemOwner owner, IGeometryHolder holder)
		: base(holder, entryType)
	{
		this.owner = owner;
	}

	internal ParentGroup GetOwnerGroup()
	{
		return owner.GetParentGroup();
	}

	/// <summary>
	/// Each step up calls FindCollection on the parent group's collection, so the search stops at
	/// the first owner that has a field, or returns null where a group or its collection is
	/// missing.
	/// </summary>
	internal AcroFormField FindCollection()
	{
		AcroFormField field = owner.GetField();
		if (field == null)
		{
			ParentGroup group = owner.GetParentGroup();
			if (group == null)
			{
				return null;
			}
			OwnedItemCollection2 collection = group.GetCollection();
			if (collection == null)
			{
				return null;
			}
			field = collection.FindCollection();
		}
		return field;
	}

	[IndexerName("ItemByKey")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public IBindingSource this[string key]
	{
		// Linear search in enumeration order; the first item whose key matches is returned, and
		// null means no match.
		get
		{
			using (EnumerableView<IBindingSource>.ShapeNodeEnumerator enumerator = GetItemEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IBindingSource current = enumerator.Current;
					if (current.GetKey() == key)
					{
						return current;
					}
				}
			}
			return null;
		}
	}

	private protected override IBindingSource CreateItemFromKey(PdfValue value)
	{
		if (!(value is PdfDictionary dictionary))
		{
			return null;
		}
		return CreateItem(dictionary);
	}

	private protected override PdfValue GetItemKey(IBindingSource item)
	{
		return item.GetPdfValue();
	}

	private protected override bool ContainsItem(IBindingSource item)
	{
		// A null item, or one bound to another collection, is reported absent without asking the
		// base class.
		if (item?.GetBinding() != this)
		{
			return false;
		}
		return base.ContainsItem(item);
	}

	private protected override int IndexOfItem(IBindingSource item)
	{
		if (GetOwnerGroup() != null && item?.GetBinding() != this)
		{
			return -1;
		}
		return base.IndexOfItem(item);
	}

	private protected override bool IsOwnedItem(IBindingSource item)
	{
		// Under a parent group, binding to this collection alone proves ownership; otherwise the
		// base class decides.
		if (GetOwnerGroup() != null && item != null && item.GetBinding() == this)
		{
			return true;
		}
		return base.IsOwnedItem(item);
	}

	private protected override void ValidateInsert(int index, IBindingSource item, bool replace)
	{
		Guard2.NotNull(item, StringTable.GetString(-1060848248));
		// An item still bound to any collection, this one included, is rejected and must be
		// released first.
		if (item.GetBinding() != null)
		{
			throw new System.InvalidOperationException(MessageFormatter2.Format(StringTable.GetString(-1061104786), StringTable.GetString(-1061104780)));
		}
	}

	private protected override void SetItemOwner(IBindingSource item)
	{
		item.SetBinding(this);
	}

	private protected override void ReleaseItem(IBindingSource item)
	{
		// Enabled items are detached as FieldSnapshot before the binding is cleared; an enabled
		// item of any other type fails the cast.
		if (item.IsEnabled())
		{
			((FieldSnapshot)item).Detach();
		}
		item.SetBinding(null);
	}

	private protected override void DetachOwner()
	{
		// A parent group takes precedence and is removed from its own collection; only an owner
		// without a group clears the items of its field's dictionary.
		if (owner.GetParentGroup() != null)
		{
			owner.GetParentGroup().GetCollection()?.Remove(owner.GetParentGroup());
		}
		else if (owner.GetField() != null)
		{
			owner.GetField().Dictionary.SetItems(null);
		}
	}
}
