/*
 * Wraps the dictionary of an ElementNode and exposes it as a form field with descendant fields,
 * child items and a parent reference, each read or written through a static key descriptor. Every
 * dictionary access goes back to the owner, so this object keeps no dictionary of its own. The two
 * child collections are built on first request and cached, and each one converts its entries to
 * their dictionaries before storing them in the underlying array. Any change to either collection
 * may clear the owner's field list through SetFieldList(null): a change to the kids always does,
 * and a change to the items does only when no kids remain.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents a form field with its child fields and items.
/// </summary>
internal sealed class AcroFormFieldList : CidSystemInfoBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ElementNode owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ChildFieldCollection kids;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ChildItemCollection items;

	internal AcroFormFieldList(ElementNode owner)
	{
		this.owner = owner;
		// The owner must already be able to return its dictionary at this point, because the
		// dictionary is attached during construction.
		AnnotationExtensions.AttachDictionary(this, this.owner.GetDictionary());
	}

	/// <summary>
	/// An array of the field dictionaries that are descendants of this field.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor KidsInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708565), PdfObjectType2.Array, 236, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	/// <summary>
	/// The parent of this field.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ParentInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223779), PdfObjectType2.Dictionary, 237, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	/// <summary>
	/// An array of the items that are children of this field.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ItemsInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708601), PdfObjectType2.Array, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	internal override ElementNode Owner => owner;

	internal override PdfDictionary GetDictionary()
	{
		return owner.GetDictionary();
	}

	internal override DataSource2 Source => owner.GetDictionary();

	/// <summary>
	/// Both entries are marked Required, so each one starts as an empty array or an empty
	/// dictionary.
	/// </summary>
	internal override void InitializeRequiredEntries()
	{
		GetDictionary().SetInheritableValue(KidsInfo, PdfArray.Create());
		GetDictionary().SetInheritableValue(ParentInfo, PdfDictionary.Create());
	}

	/// <summary>
	/// Returns true only when the dictionary is non-null, contains the Kids key, and holds an array
	/// with at least one element there; a Kids value of [] returns false, and so does a non-array
	/// value.
	/// </summary>
	internal static bool HasNonEmptyKids(PdfDictionary dictionary)
	{
		if (dictionary != null && dictionary.ContainsKey(KidsInfo.GetKey()))
		{
			PdfArray kidsArray = dictionary.GetInheritableValue(KidsInfo) as PdfArray;
			if (kidsArray != null)
				return kidsArray.Count > 0;
		}
		return false;
	}

	/// <summary>
	/// Gets the fields that are descendants of this field.
	/// </summary>
	public EntryCollectionBase<PdfFormObject> Kids()
	{
		if (kids == null)
			kids = new ChildFieldCollection(this, Resolver.GetList(this, KidsInfo));
		return kids;
	}

	internal bool HasParentEntry()
	{
		// A null from EnsureDictionary gives false rather than an exception.
		return AnnotationExtensions.EnsureDictionary(this)?.ContainsKey(ParentInfo.GetKey()) ?? false;
	}

	public PdfFormItem Parent
	{
		[param: DisallowNull]
		set
		{
			// The null check runs before anything is written, so a rejected value leaves the
			// Parent entry as it was.
			if (value == null)
				throw new ArgumentNullException(ResourceStrings.GetString(-1864708599));
			// The entry stores the reference taken from the parent's dictionary, not the
			// dictionary itself.
			AnnotationExtensions.SetDictionaryEntry(this, ParentInfo, value.GetDictionary().GetReference(false));
		}
	}

	/// <summary>
	/// Gets the items that are children of this field.
	/// </summary>
	public EntryCollectionBase<PdfFormItem> Items()
	{
		if (items == null)
			items = new ChildItemCollection(this, Resolver.GetList(this, ItemsInfo));
		return items;
	}

	public override string ToString()
	{
		// Calling Kids() and Items() here builds and caches both collections as a side effect, and
		// the parent value is read only when the key exists.
		return string.Format((IFormatProvider)null, ResourceStrings.GetString(-1864708482), Kids().Count, HasParentEntry() ? GetDictionary().GetInheritableValue(ParentInfo) : null, Items().Count);
	}

	private sealed class ChildItemCollection : OwnedEntryCollection<PdfFormItem>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AcroFormFieldList owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ListAdapterBase list;

		internal ChildItemCollection(AcroFormFieldList owner, ListAdapterBase list)
			: base(list, ChildItemsMetadata)
		{
			this.owner = owner;
			this.list = list;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly RequirementWrapper ChildItemsMetadata = new RequirementWrapper(PdfObjectType2.Dictionary, 236, PdfRequirement.Required, default(PdfRequirement?));

		private protected override Operand ToOperand(PdfFormItem item)
		{
			return item.GetDictionary();
		}

		private protected override void ValidateItem(int index, PdfFormItem item, bool replacing)
		{
			ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));
		}

		/// <summary>
		/// Reading Kids() here can create the kids collection, and the field list is cleared only
		/// when that collection is empty.
		/// </summary>
		private protected override void OnChanged()
		{
			if (owner.Kids().Count == 0)
				owner.Owner.SetFieldList(null);
		}
	}

	private sealed class ChildFieldCollection : OwnedEntryCollection<PdfFormObject>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AcroFormFieldList owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ListAdapterBase list;

		internal ChildFieldCollection(AcroFormFieldList owner, ListAdapterBase list)
			: base(list, ChildFieldsMetadata)
		{
			this.owner = owner;
			this.list = list;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly RequirementWrapper ChildFieldsMetadata = new RequirementWrapper(PdfObjectType2.Dictionary, 236, PdfRequirement.Conditional, default(PdfRequirement?));

		private protected override Operand ToOperand(PdfFormObject item)
		{
			return item.GetDictionary();
		}

		private protected override void ValidateItem(int index, PdfFormObject item, bool replacing)
		{
			ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));
		}

		private protected override void OnChanged()
		{
			// Clears the owner's field list after every change, whatever the kid count.
			owner.Owner.SetFieldList(null);
		}
	}
}
