/*
 * Typed list of PdfName items stored in a PdfArray2, with ToItem and ToNode converting between
 * stored values and items. The static constructor sets the default descriptor and registers a
 * factory that wraps an existing PdfArray2, and FromList either reuses an existing instance or
 * copies a list into a new array.
 */
using System;
using System.Collections.Generic;

internal sealed class ItemCollection6 : CollectionBase<PdfName>
{
	public static ItemCollection6 FromList(System.Collections.Generic.IList<PdfName> list)
	{
		// Null gives null, and an input that already is an ItemCollection6 is returned itself, not
		// copied.
		if (list == null)
			return null;

		if (list is ItemCollection6 result)
			return result;

		var source = PdfArray2.bxjh(list.Count);
		for (var i = 0; i < list.Count; i++)
			source.Add(list[i]);
		return new ItemCollection6(source);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly ClassDescriptor DefaultDescriptor;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly PdfArray2 Items;

	internal sealed override ObjectCollectionBase Source
	{
		get
		{
			return Items;
		}
	}

	static ItemCollection6()
	{
		DefaultDescriptor = new ClassDescriptor(ObjectType.Name, 0, PdfRequirement.Required);
		ObjectCollectionBase.RegisterHelper(ControlFactories.shy<ItemCollection6>((PdfArray2 items) => new ItemCollection6(items)));
	}

	private ItemCollection6(PdfArray2 items, ClassDescriptor descriptor = null) : base(descriptor ?? DefaultDescriptor)
	{
		Items = items;
		Items.Parent = this;
	}

	public ItemCollection6() : this(PdfArray2.bxjh())
	{
	}

	internal sealed override PdfArray2 GetItems()
	{
		return Items;
	}

	private protected sealed override PdfName ToItem(Value2 value)
	{
		return (PdfName)value;
	}

	private protected sealed override Value2 ToNode(PdfName item)
	{
		return item;
	}
}
