/*
 * Exposes the choice field's Opt array as a list of items, converting each array element to an
 * item and back. Each insert, replace or remove is first applied to the array by the base
 * collection and then reported to the parent field, so its selected indexes follow the items.
 * Display values must be unique within the collection.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

internal sealed class PdfChoiceFieldItemCollection : PdfOptionalCollection<PdfChoiceFieldItem>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfArrayItemInfo ItemInfo = new(
		PdfValueTypes.String | PdfValueTypes.Array, 453, PdfValueOptions.Required);

	internal PdfChoiceFieldItemCollection(PdfChoiceField parentField, IPdfArrayProvider arrayProvider)
		: base(arrayProvider, ItemInfo)
	{
		ParentField = parentField;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfChoiceField ParentField { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfChoiceFieldItem? this[string value]
	{
		get
		{
			// Linear search by display value only, returning the first match or null.
			foreach (PdfChoiceFieldItem item in this)
			{
				if (string.Equals(item.Value, value))
					return item;
			}

			return null;
		}
	}

	public PdfChoiceFieldItem Add(string value)
	{
		// Both Add overloads refuse null or empty strings and append at the end, so no stored
		// selection index has to shift.
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException("Argument cannot be null or empty.", nameof(value));

		var item = new PdfChoiceFieldItem(value, null);
		InsertItem(ItemCount, item);

		return item;
	}

	public PdfChoiceFieldItem Add(string value, string exportValue)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException("Argument cannot be null or empty.", nameof(value));

		if (string.IsNullOrEmpty(exportValue))
			throw new ArgumentException("Argument cannot be null or empty.", nameof(exportValue));

		var item = new PdfChoiceFieldItem(value, exportValue);
		InsertItem(ItemCount, item);

		return item;
	}

	private protected override PdfChoiceFieldItem ConvertItem(PdfBasicObject? value)
	{
		// A plain string is an item without an export value; a two-element array holds the export
		// value first and the display value second.
		if (value is PdfString stringValue)
			return new(stringValue.ToString(), null);

		if (value is PdfArray arrayValue)
			return new(((PdfString)arrayValue[1]!).ToString(), ((PdfString)arrayValue[0]!).ToString());

		throw new InvalidOperationException("Invalid field item object type.");
	}

	private protected override PdfBasicObject ConvertBackItem(PdfChoiceFieldItem item)
	{
		// The inverse of ConvertItem: an item with a null or empty export value is stored as a
		// bare string.
		return string.IsNullOrEmpty(item.ExportValue)
			? PdfString.Create(item.Value)!
			: PdfArray.Create(PdfString.Create(item.ExportValue)!, PdfString.Create(item.Value)!);
	}

	private protected override void SetItem(int index, PdfChoiceFieldItem item)
	{
		// The array is updated before the parent recomputes its indexes and value, because that
		// recomputation reads the items again.
		base.SetItem(index, item);
		ParentField.UpdateItemIndexesAfterItemSet(index);
	}

	private protected override void InsertItem(int index, PdfChoiceFieldItem item)
	{
		base.InsertItem(index, item);
		ParentField.UpdateItemIndexesAfterItemInsert(index);
	}

	private protected override void RemoveItem(int index)
	{
		base.RemoveItem(index);
		ParentField.UpdateItemIndexesAfterItemRemove(index);
	}

	private protected override int IndexOfItem(PdfChoiceFieldItem item)
	{
		for (int i = 0, count = Count; i < count; i++)
		{
			if (item.Equals(this[i]))
				return i;
		}

		return -1;
	}

	private protected override void VerifyItem(int index, PdfChoiceFieldItem item, bool replace)
	{
		// A duplicate display value is rejected unless the item replaces the one at the same index
		// with the same display value. Replacing item 2 "A" with ("A", "x") passes, while adding
		// another "A" throws.
		if (this[item.Value] is not null && (!replace || !string.Equals(this[index].Value, item.Value)))
			throw new InvalidOperationException("Item with the same value already exists in the collection.");
	}
}
