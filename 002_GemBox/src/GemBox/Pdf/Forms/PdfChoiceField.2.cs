using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System.Collections.Generic;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a base class for a PDF interactive form field that consists of a list of choices.
	/// </summary>
	public abstract partial class PdfChoiceField : PdfVariableTextField
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfChoiceFieldItemCollection? items;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfChoiceField"/> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		private protected PdfChoiceField(PdfDictionary dictionary) : base(dictionary)
		{
		}

		#region override PdfFormField

		private protected override void OnCreate(PdfRectangle rect)
		{
			// The base setup runs first, and then the field is marked as a choice field.
			base.OnCreate(rect);
			this.SetFlag(PdfFieldFlag.Choice);
		}

		#endregion

		private protected abstract void OnItemSelectedChanged(int index, bool selected);
		private protected abstract void OnClearItemsSelected();
		private protected abstract void OnItemsSelectedChanged();

		#region public

		/// <summary>
		/// Gets the items.
		/// </summary>
		/// <value>The items.</value>
		public PdfChoiceFieldItemCollection Items
		{
			get
			{
				// The wrapper is built once and cached, so every caller shares one collection over
				// the Opt entries.
				if (items == null)
					items = new PdfChoiceFieldItemCollection(this, OptObjectsCollection.Create(this, choiceFieldOptDescriptor));
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the index of the selected item.
		/// </summary>
		/// <value>The index of the selected item.</value>
		public int SelectedIndex
		{
			get
			{
				// Returns the lowest selected index. With I = [1, 3] the result is 1.
				int count = this.Items.Count;
				for (int i = 0; i < count; i++)
				{
					if (this.IsItemSelected(i))
						return i;
				}
				return -1;
			}
			set
			{
				// A value of -1 clears the selection instead of failing the range check below.
				if (value == -1)
				{
					this.ClearItemsSelected();
				}
				else
				{
					// The range is checked before anything is cleared, so an out-of-range value
					// leaves the current selection unchanged.
					if (value < 0 || value >= this.Items.Count)
						throw new System.ArgumentOutOfRangeException(nameof(value), value, ValueRangeMessage(0, this.Items.Count - 1));
					this.ClearItemsSelected();
					this.SetItemSelected(value, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected item.
		/// </summary>
		/// <value>The selected item.</value>
		public PdfChoiceFieldItem? SelectedItem
		{
			get
			{
				int count = this.Items.Count;
				for (int i = 0; i < count; i++)
				{
					if (this.IsItemSelected(i))
						return this.Items[i];
				}
				return null;
			}
			set
			{
				// An item that is not in Items is ignored and changes nothing. A null value clears
				// the selection.
				if (value is PdfChoiceFieldItem item)
				{
					int index = this.Items.IndexOf(item);
					if (index >= 0)
					{
						this.ClearItemsSelected();
						this.SetItemSelected(index, true);
					}
				}
				else
				{
					this.ClearItemsSelected();
				}
			}
		}

		internal bool IsSort() => FieldFlag.Sort.IsSet(this.Flags);

		internal void SetIsSort(bool value)
		{
			// The flag is written and the appearance invalidated only when the value actually
			// changes.
			if (this.IsSort() != value)
			{
				this.Flags = FieldFlag.Sort.Set(this.Flags, value);
				Appearance.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether selected value is commit immediately.
		/// </summary>
		/// <value><c>true</c> if selected value is commit immediately; otherwise, <c>false</c>.</value>
		public bool CommitSelectedValueImmediately
		{
			get
			{
				return FieldFlag.CommitOnSelChange.IsSet(this.Flags);
			}

			set
			{
				if (this.CommitSelectedValueImmediately != value)
					this.Flags = FieldFlag.CommitOnSelChange.Set(this.Flags, value);
			}
		}

		#endregion

		internal PdfArray? GetOptArray()
		{
			return (PdfArray?)Kids.Get(choiceFieldOptDescriptor);
		}
		internal void SetOptArray(PdfArray? array)
		{
			Kids.Set(choiceFieldOptDescriptor, array?.CloneForWritingAndSetIsDefault(false));
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfObjectModelDescriptor
		choiceFieldOptDescriptor = new PdfObjectModelDescriptor(
			PdfKey.Opt,
			PdfKeyType.Array,
			453,
			PdfVersion.PDF_1_0,
			PdfRequirement.Optional);


		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfArray? TopIndex
		{
			get => Kids.Get(choiceFieldTopIndexDescriptor) as PdfArray;
			set => Kids.Set(choiceFieldTopIndexDescriptor, value?.CloneForWritingAndSetIsDefault(false));
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfObjectModelDescriptor
		choiceFieldTopIndexDescriptor = new PdfObjectModelDescriptor(
			PdfKey.I,
			PdfKeyType.Array,
			453,
			PdfVersion.PDF_1_4,
			PdfRequirement.Optional);


		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfObjectModelDescriptor choiceFieldOptItemDescriptor =
			new PdfObjectModelDescriptor(
				PdfKeyType.Number,
				453,
				PdfRequirement.Required);


		#region public

		internal void AddSelected(int index)
		{
			var wasFound = false;

			// Raises the change notification only when the set index already appears in I. The
			// array itself is not modified here.
			if (this.TopIndex is PdfArray array)
			{
				for (int i = 0; i < array.Count; i++)
				{
					if (((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value == index)
					{
						if (!wasFound)
							wasFound = true;
					}
				}
			}

			if (wasFound)
				this.OnItemsSelectedChanged();

			if (this.FieldType == PdfFieldType.ListBox)
				this.UpdateAppearances();
		}

		/// <summary>
		/// Called after an insert. Every selected index at or after the insertion point moves up by
		/// one, so I = [0, 2, 5] with an insert at 2 becomes [0, 3, 6].
		/// </summary>
		internal void ShiftSelected(int index)
		{
			if (this.TopIndex is PdfArray array)
			{
				for (int i = 0; i < array.Count; i++)
				{
					var value = ((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value;

					if (value >= index)
						array.Set(i, choiceFieldOptItemDescriptor, PdfInteger.Create(++value));
				}
			}

			if (this.FieldType == PdfFieldType.ListBox)
				this.UpdateAppearances();
		}

		internal void AddNotSelected(int index)
		{
			var wasFound = false;

			if (this.TopIndex is PdfArray array)
			{
				// The loop walks backwards so RemoveAt does not skip entries. For I = [1, 3, 4]
				// with item 3 removed, 4 becomes 3 and the old 3 is dropped, giving [1, 3].
				for (int i = array.Count - 1; i >= 0; i--)
				{
					var value = ((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value;

					if (value == index)
					{
						array.RemoveAt(i);

						if (!wasFound)
							wasFound = true;
					}
					else if (value > index)
						array.Set(i, choiceFieldOptItemDescriptor, PdfInteger.Create(--value));
				}
			}

			if (wasFound)
				this.OnItemsSelectedChanged();

			if (this.FieldType == PdfFieldType.ListBox)
				this.UpdateAppearances();
		}

		internal IEnumerable<int> GetValues()
		{
			if (this.TopIndex is PdfArray array)
			{
				for (int i = 0; i < array.Count; i++)
				{
					yield return ((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value;
				}
			}
		}

		internal int GetOptionValue(int index) =>
			((PdfInteger)this.TopIndex!.Get(index, choiceFieldOptItemDescriptor)).Value;

		internal int GetOptionCount() => this.TopIndex?.Count ?? 0;

		internal void AddValue(int index)
		{
			PdfArray array;
			if (this.TopIndex is PdfArray tmpArray)
				array = tmpArray;
			else
				this.TopIndex = array = PdfArray.Create();

			var i = 0;
			for (; i < array.Count; i++)
			{
				var value = ((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value;
				if (value > index)
					break;
			}

			array.Insert(i, choiceFieldOptItemDescriptor, PdfInteger.Create(index));
		}

		internal void RemoveValue(int index)
		{
			var array = this.TopIndex!;
			for (int i = 0; i < array.Count; i++)
			{
				if (((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value == index)
				{
					array.RemoveAt(i);
					break;
				}
			}
			if (array.Count == 0)
				this.TopIndex = null;
		}

		internal void ClearValues()
		{
			this.TopIndex = null;
		}

		internal bool IsItemSelected(int index) => this.GetOptionIndex(index) >= 0;

		/// <summary>
		/// Returns the position of index within I, or -1. The search relies on ascending order and
		/// stops once an entry exceeds index. On [1, 3, 4], index 3 returns 1, while index 2 stops
		/// at 3 and returns -1.
		/// </summary>
		internal int GetOptionIndex(int index)
		{
			if (this.TopIndex is PdfArray array)
			{
				var i = 0;
				var value = 0;
				for (; i < array.Count && value <= index; i++)
				{
					value = ((PdfInteger)array.Get(i, choiceFieldOptItemDescriptor)).Value;

					if (value == index)
						return i;
				}
			}

			return -1;
		}

		internal bool IsItemSelected2(int index) => this.IsItemSelected(index);

		/// <summary>
		/// Setting an item to the state it already has does nothing. Otherwise the subclass hook
		/// applies the change and the general notification follows.
		/// </summary>
		internal void SetItemSelected(int index, bool value)
		{
			if (value == this.IsItemSelected2(index))
				return;

			this.OnItemSelectedChanged(index, value);
			this.OnItemsSelectedChanged();
		}

		/// <summary>
		/// Subclass hooks do the clearing, so what gets cleared depends on the concrete field type.
		/// </summary>
		internal void ClearItemsSelected()
		{
			this.OnClearItemsSelected();
			this.OnItemsSelectedChanged();
		}

		internal void UpdateSelectionFromValue()
		{
			string[]? values = null;
			// Value may hold one string or a string array. Any other value leaves values null, and
			// the selection ends up empty.
			switch (this.Value)
			{
				case string value:
					values = new string[] { value };
					break;

				case string[] array:
					values = array;
					break;
			}

			// The selection is rebuilt from scratch. Values that match no item are skipped, and
			// the appearances are refreshed even when nothing matches.
			this.ClearValues();
			if (values != null)
			{
				foreach (var value in values)
				{
					var index = this.IndexOf(value);
					if (index >= 0)
						this.AddValue(index);
				}
			}
			this.UpdateAppearances();
		}

		private int IndexOf(string? value)
		{
			for (int i = 0; i < this.Items.Count; i++)
			{
				// Matching uses the export value when present and otherwise the display value, as
				// GetItemValue supplies.
				if (this.GetItemValue(i) == value)
					return i;
			}
			return -1;
		}

		internal string GetItemValue(int index)
		{
			PdfChoiceFieldItem item = this.Items[index];
			// An item without an export value is identified by its display value.
			return item.ExportValue ?? item.Value;
		}

		#endregion

		#region override PdfObject

		private void CopyFrom(PdfChoiceField source)
		{
			var targetDocument = this.Document;

			// Within the same document the source arrays go straight to the setters. Across
			// documents they are cloned through the target document's cloner first.
			if (targetDocument == source.Document)
			{
				this.SetOptArray(source.GetOptArray());
				this.TopIndex = source.TopIndex;
				return;
			}

			this.SetOptArray(source.GetOptArray()?.Clone(targetDocument.Cloner.Clone));
			this.TopIndex = source.TopIndex?.Clone(targetDocument.Cloner.Clone);
		}

		internal override void CopyFrom(PdfField source)
		{
			base.CopyFrom(source);
			this.CopyFrom((PdfChoiceField)source);
		}

		#endregion

		private sealed partial class OptObjectsCollection : ObjectsCollection
		{
			private readonly PdfChoiceField field;
			private readonly PdfObjectModelDescriptor descriptor;

			private OptObjectsCollection(PdfChoiceField field, PdfObjectModelDescriptor descriptor)
			{
				this.field = field;
				this.descriptor = descriptor;
			}
		}
	}
}
