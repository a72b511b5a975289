using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

internal abstract class PdfChoiceField : PdfVariableTextField
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo OptEntryInfo = new(
		"Opt", PdfValueTypes.Array, 453, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo IEntryInfo = new(
		"I", PdfValueTypes.Number | PdfValueTypes.Array, 453, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfArrayItemInfo IEntryItemInfo = new(
		PdfValueTypes.Number, 453, PdfValueOptions.Required);

	/// <summary>
	/// Created lazily by Items on first access and reused afterwards.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfChoiceFieldItemCollection? items;

	private protected abstract void SetSelectedCore(int index, bool value);

	private protected abstract void ClearSelectedCore();

	private protected abstract void UpdateValueAfterItemIndexesChange();

	private protected PdfChoiceField(PdfDictionary dictionary) : base(dictionary)
	{
	}

	private protected override void Initialize(PdfRectangle bounds)
	{
		base.Initialize(bounds);
		FieldObjectType = PdfFieldObjectType.Choice;
	}

	public PdfChoiceFieldItemCollection Items =>
		items ??= new(this, PdfChoiceFieldArrayProvider.Create(this, OptEntryInfo));

	/// <summary>
	/// Returns the lowest selected item index, or -1 when nothing is selected; each GetSelected
	/// call scans the index array.
	/// </summary>
	public int SelectedIndex
	{
		get
		{
			for (int itemIndex = 0; itemIndex < Items.Count; itemIndex++)
			{
				if (GetSelected(itemIndex))
					return itemIndex;
			}

			return -1;
		}
		// Setting -1 clears the selection, any other value outside 0..Count-1 throws, and a valid
		// index replaces the whole selection with that single item.
		set
		{
			if (value == -1)
			{
				ClearSelected();
			}
			else if (value < 0 || value >= Items.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(value), value, GemBox.Messages.ArgumentOutOfRange(0, Items.Count - 1));
			}
			else
			{
				ClearSelected();
				SetSelected(value, true);
			}
		}
	}

	public PdfChoiceFieldItem? SelectedItem
	{
		get
		{
			for (int itemIndex = 0; itemIndex < Items.Count; itemIndex++)
			{
				if (GetSelected(itemIndex))
					return Items[itemIndex];
			}

			return null;
		}
		set
		{
			if (value is null)
			{
				ClearSelected();
			}
			else
			{
				// IndexOf matches both the display value and the export value, so an item that is
				// not in the list leaves the current selection untouched instead of clearing it.
				int itemIndex = Items.IndexOf(value.Value);

				if (itemIndex >= 0)
				{
					ClearSelected();
					SetSelected(itemIndex, true);
				}
			}
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool SortItems
	{
		get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Sort);
		// Only an actual change rewrites the flags and invalidates the appearance.
		set
		{
			if (SortItems != value)
			{
				FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Sort, value);
				Appearance.OnChanged();
			}
		}
	}

	public bool CommitSelectedValueImmediately
	{
		get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.CommitOnSelChange);
		set
		{
			if (CommitSelectedValueImmediately != value)
				FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.CommitOnSelChange, value);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfArray? OptEntry
	{
		get => (PdfArray?)this.GetInheritableValue(OptEntryInfo);
		set => FieldDictionary[OptEntryInfo] = value?.AsSettable(false);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfArray? IEntry
	{
		get => this.GetInheritableValue(IEntryInfo) as PdfArray;
		set => FieldDictionary[IEntryInfo] = value?.AsSettable(false);
	}

	/// <summary>
	/// Replacing an item keeps its position, so the indexes stay valid. The value is recomputed
	/// only when the replaced position is selected, because its export value may differ.
	/// </summary>
	internal void UpdateItemIndexesAfterItemSet(int itemIndex)
	{
		bool valueChanged = false;

		PdfArray? indices = IEntry;

		if (indices is not null)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				if (((PdfInteger)indices[i, IEntryItemInfo])!.Value == itemIndex)
				{
					if (!valueChanged)
						valueChanged = true;
				}
			}
		}

		if (valueChanged)
			UpdateValueAfterItemIndexesChange();

		// List boxes refresh their appearance text after any item change, even when no selected
		// index is affected.
		if (FieldType == PdfFieldType.ListBox)
			UpdateAppearanceText();
	}

	/// <summary>
	/// Shifts every stored index at or after the insert position up by one and keeps the array's
	/// order, so [1, 3] with an insert at 3 becomes [1, 4].
	/// </summary>
	internal void UpdateItemIndexesAfterItemInsert(int itemIndex)
	{
		PdfArray? indices = IEntry;

		if (indices is not null)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				int oldItemIndex = ((PdfInteger)indices[i, IEntryItemInfo])!.Value;

				if (oldItemIndex >= itemIndex)
					indices[i, IEntryItemInfo] = PdfInteger.Create(++oldItemIndex);
			}
		}

		if (FieldType == PdfFieldType.ListBox)
			UpdateAppearanceText();
	}

	internal void UpdateItemIndexesAfterItemRemove(int itemIndex)
	{
		bool valueChanged = false;

		PdfArray? indices = IEntry;

		if (indices is not null)
		{
			// Walks backwards so that RemoveAt does not skip the following entry. The removed
			// item's index is dropped and later indexes move down, so [2, 5] after removing item 2
			// becomes [4].
			for (int i = indices.Count - 1; i >= 0; i--)
			{
				int oldItemIndex = ((PdfInteger)indices[i, IEntryItemInfo])!.Value;

				if (oldItemIndex == itemIndex)
				{
					indices.RemoveAt(i);

					if (!valueChanged)
						valueChanged = true;
				}
				else if (oldItemIndex > itemIndex)
				{
					indices[i, IEntryItemInfo] = PdfInteger.Create(--oldItemIndex);
				}
			}
		}

		if (valueChanged)
			UpdateValueAfterItemIndexesChange();

		if (FieldType == PdfFieldType.ListBox)
			UpdateAppearanceText();
	}

	internal IEnumerable<int> GetItemIndexes()
	{
		PdfArray? indices = IEntry;

		if (indices is not null)
		{
			for (int i = 0; i < indices.Count; i++)
				yield return ((PdfInteger)indices[i, IEntryItemInfo])!.Value;
		}
	}

	internal int GetItemIndex(int index) => ((PdfInteger)IEntry![index, IEntryItemInfo])!.Value;

	internal int GetItemIndexCount() => IEntry?.Count ?? 0;

	/// <summary>
	/// Inserts before the first larger index to keep the array ascending, so inserting 3 into [1,
	/// 4] gives [1, 3, 4]. An equal index is not rejected, so callers check first, as SetSelected
	/// does.
	/// </summary>
	internal void InsertItemIndex(int itemIndex)
	{
		PdfArray indices = IEntry ?? (IEntry = PdfArray.Create());
		int currentItemIndex = 0;

		for (; currentItemIndex < indices.Count; currentItemIndex++)
		{
			if (((PdfInteger)indices[currentItemIndex, IEntryItemInfo])!.Value > itemIndex)
				break;
		}

		indices.InsertValue(currentItemIndex, IEntryItemInfo, PdfInteger.Create(itemIndex));
	}

	internal void RemoveItemIndex(int itemIndex)
	{
		PdfArray indices = IEntry!;

		for (int i = 0; i < indices.Count; i++)
		{
			if (((PdfInteger)indices[i, IEntryItemInfo])!.Value == itemIndex)
			{
				indices.RemoveAt(i);
				break;
			}
		}

		// An emptied array is removed rather than kept as an empty entry.
		if (indices.Count == 0)
			IEntry = null;
	}

	internal void ClearItemIndexes() => IEntry = null;

	internal bool ContainsItemIndex(int itemIndex) => IndexOfItemIndex(itemIndex) >= 0;

	/// <summary>
	/// Relies on the ascending order to stop early: the loop ends once the last read index exceeds
	/// the target. Searching for 5 in [1, 4, 7] reads 7, finds no match and returns -1 without
	/// going further.
	/// </summary>
	internal int IndexOfItemIndex(int itemIndex)
	{
		PdfArray? indices = IEntry;

		if (indices is not null)
		{
			for (int i = 0, currentItemIndex = 0; i < indices.Count && currentItemIndex <= itemIndex; i++)
			{
				currentItemIndex = ((PdfInteger)indices[i, IEntryItemInfo])!.Value;

				if (currentItemIndex == itemIndex)
					return i;
			}
		}

		return -1;
	}

	internal bool GetSelected(int index) => ContainsItemIndex(index);

	/// <summary>
	/// Calls the core only when the state actually changes, then recomputes the field value from
	/// the new indexes.
	/// </summary>
	internal void SetSelected(int index, bool value)
	{
		if (value != GetSelected(index))
		{
			SetSelectedCore(index, value);
			UpdateValueAfterItemIndexesChange();
		}
	}

	internal void ClearSelected()
	{
		ClearSelectedCore();
		UpdateValueAfterItemIndexesChange();
	}

	/// <summary>
	/// The reverse of selection: a string value or string array is matched against item export
	/// values, and the index array is rebuilt from scratch. Values with no matching item, and
	/// values of any other type, select nothing.
	/// </summary>
	internal void UpdateItemIndexesAfterValueChange()
	{
		string[]? selectedExportValues = null;

		switch (Value)
		{
			case string exportValue:
				selectedExportValues = new[] { exportValue };
				break;

			case string[] exportValues:
				selectedExportValues = exportValues;
				break;
		}

		ClearItemIndexes();

		if (selectedExportValues is not null)
		{
			foreach (string exportValue in selectedExportValues)
			{
				int itemIndex = GetItemIndex(exportValue);

				if (itemIndex >= 0)
					InsertItemIndex(itemIndex);
			}
		}

		UpdateAppearanceText();
	}

	/// <summary>
	/// Linear search that returns the first item whose export value, or display value when it has
	/// none, equals the given string ordinally.
	/// </summary>
	private int GetItemIndex(string exportValue)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (string.Equals(GetItemExportValue(i), exportValue))
				return i;
		}

		return -1;
	}

	internal string GetItemExportValue(int index)
	{
		var item = Items[index];

		return item.ExportValue ?? item.Value;
	}

	private void CloneMembersBeforeInsert(PdfChoiceField source)
	{
		var sourceDocument = source.Document;

		PdfDocument document = Document!;

		// Within one document the arrays are shared as they are; across documents they are cloned
		// through the target document's clone context.
		if (document == sourceDocument)
		{
			OptEntry = source.OptEntry;
			IEntry = source.IEntry;
		}
		else
		{
			OptEntry = source.OptEntry?.Clone(document.cloneContext.GetOrClone);
			IEntry = source.IEntry?.Clone(document.cloneContext.GetOrClone);
		}
	}

	internal override void CloneMembersBeforeInsert(PdfField source)
	{
		base.CloneMembersBeforeInsert(source);
		CloneMembersBeforeInsert((PdfChoiceField)source);
	}

	private void CloneValueMembersBeforeInsert(PdfChoiceField source, PdfDocument document)
	{
		PdfBasicObject? value = source.VEntry;
		// Container values such as arrays are cloned into the target document; simple values are
		// reused directly.
		VEntry = value is not null && value.IsContainer ? ((PdfBasicContainer)value).Clone(document.cloneContext.GetOrClone) : value;

		value = source.DVEntry;
		DVEntry = value is not null && value.IsContainer ? ((PdfBasicContainer)value).Clone(document.cloneContext.GetOrClone) : value;
	}

	internal override void CloneValueMembersBeforeInsert(PdfField source)
	{
		var sourceDocument = source.Document;

		PdfDocument document = Document!;

		// Within one document the base handling is enough; only cross-document copies take the
		// cloning path above.
		if (document == sourceDocument)
			base.CloneValueMembersBeforeInsert(source);
		else
			CloneValueMembersBeforeInsert((PdfChoiceField)source, document);
	}

	/// <summary>
	/// Lets the item collection read the Opt array through the field's inheritable lookup while
	/// writing it to this field's own dictionary.
	/// </summary>
	private sealed class PdfChoiceFieldArrayProvider : IPdfArrayProvider
	{
		private readonly PdfChoiceField field;
		private readonly PdfDictionaryEntryInfo entryInfo;

		public static PdfChoiceFieldArrayProvider Create(PdfChoiceField field, PdfDictionaryEntryInfo entryInfo) => new(field, entryInfo);

		private PdfChoiceFieldArrayProvider(PdfChoiceField field, PdfDictionaryEntryInfo entryInfo)
		{
			this.field = field;
			this.entryInfo = entryInfo;
		}

		public PdfArray? Array
		{
			get => (PdfArray?)field.GetInheritableValue(entryInfo);
			set => field.FieldDictionary[entryInfo] = value;
		}
	}
}
