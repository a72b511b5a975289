/*
 * Models a list box form field whose value is stored in the field dictionary as either one PDF
 * string or an array of PDF strings. Reading Value converts these back to a string or a string
 * array. Selection changes go through SelectIndex and DeselectIndex followed by
 * OnSelectionChanged. RefreshValueFromSelection rebuilds the stored value from the current
 * selection. Turning off MultipleSelection trims the selection to one item before the flag is
 * cleared. The first visible item is kept under a separate numeric dictionary key, and changes to
 * it or to the multi-select flag invalidate the appearance.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.ContentModel;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents <see cref="PdfChoiceField"/> extension for a <c>ListBox</c> type (list box field).
	/// </summary>
	public sealed class PdfListBoxField : PdfChoiceField
	{
		/// <summary>
		/// Describes the optional numeric dictionary entry that holds the top visible index.
		/// </summary>
		private static readonly PdfKeyInfo TopIndexInfo = new PdfKeyInfo(StringLookup.GetString(-1295202684), PdfDataType.Number, 453, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		/// <summary>
		/// Registering the factory lets the collection wrap matching dictionaries as
		/// PdfListBoxField instances.
		/// </summary>
		static PdfListBoxField()
		{
			PdfBasicCollection.RegisterFactory(TypeMapper.CreateEntry<PdfListBoxField>(dictionary => new PdfListBoxField(dictionary)));
		}

		internal PdfListBoxField(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// Starts from an empty dictionary, and the inherited Init sets it up for the given bounds.
		/// </summary>
		internal static PdfListBoxField Create(PdfRectangle bounds)
		{
			PdfListBoxField listBox = new PdfListBoxField(PdfDictionary.Create());
			listBox.Init(bounds);

			return listBox;
		}

		/// <inheritdoc />
		public override PdfFieldType FieldType
		{
			get { return PdfFieldType.ListBox; }
		}

		private protected override Object GetValueObject()
		{
			return this.Value;
		}

		private protected override void SetValueObject(Object value)
		{
			// Any object other than a String or String[], including null, clears the stored value.
			this.Value = value;
		}

		/// <summary>
		/// Gets or sets the currently selected value.
		/// </summary>
		public Object Value
		{
			get
			{
				// A PdfString yields a string and a PdfArray yields a string array built from each
				// item's ToString; any other stored object yields null.
				PdfBasicObject value = base.RawValue;

				if (value is PdfString valueAsPdfString)
					return valueAsPdfString.ToString();

				if (value is PdfArray valueAsPdfArray)
					return valueAsPdfArray.Select(item => item.ToString()).ToArray();

				return null;
			}
			set
			{
				// Writes the raw value first, so handlers of OnValueChanged see the new value.
				this.SetSelectedValues(value);
				this.OnValueChanged();
			}
		}

		internal override String GetSelectedValuesText()
		{
			// Joins the Value of every entry in Items with carriage returns; for example, items
			// "a" and "b" give "a\rb".
			StringBuilder text = StringBuilderHelper.Acquire(16);

			foreach (PdfChoiceFieldItem item in Items)
			{
				text.Append(item.Value).Append('\r');
			}
			if (text.Length > 0)
			{
				// Drops the trailing separator; with no items the text stays empty.
				--text.Length;
			}

			return StringBuilderHelper.ToStringAndRelease(text);
		}

		internal override void SetSelectedValuesText(String value)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether field allows for multiple selection.
		/// </summary>
		public Boolean MultipleSelection
		{
			get { return FieldFlagHelper.HasFlag(this.GetFieldFlags(), FieldFlags.MultiSelect); }
			set
			{
				if (this.MultipleSelection != value)
				{
					// Only a switch from on to off with more than one selection needs trimming,
					// and it runs before the flag is cleared.
					if (this.MultipleSelection && !value && GetSelectedCount() > 1)
					{
						// Keeps the entry at position 0 of the selection; if the selection is
						// indices 2 and 5 and 2 comes first, only 2 stays, and the value becomes a
						// single string.
						Int32 index = GetSelectedIndex(0);
						// Reset all selected items.
						DeselectAll();
						// Select the first selected item.
						SelectIndex(index);
						RefreshValueFromSelection();
					}
					this.SetFieldFlags(FieldFlagHelper.SetFlag(this.GetFieldFlags(), FieldFlags.MultiSelect, value));
					// The multi-select flag affects rendering, so the cached appearance is
					// rebuilt.
					this.Appearance.Invalidate();
				}
			}
		}

        /// <summary>
        /// Created on first access over Items and then reused, so every call returns the same
        /// instance.
        /// </summary>
        private SelectedIndexList? _selectedIndices;
        /// <summary>
		/// Gets indices of selected items.
		/// </summary>
		public ICollection<Int32> SelectedIndices
		{
			get
			{
				if (this._selectedIndices == null)
					this._selectedIndices = new SelectedIndexList(this.Items);

				return this._selectedIndices;
			}
		}

		private SelectedItemList? selectedItems;
		/// <summary>
		/// Gets selected items.
		/// </summary>
		public ICollection<PdfChoiceFieldItem> SelectedItems
		{
			get
			{
				if (this.selectedItems == null)
					this.selectedItems = new SelectedItemList(this.Items);

				return this.selectedItems;
			}
		}

		/// <summary>
		/// Gets or sets the index of the first visible item.
		/// </summary>
		public Int32 TopIndex
		{
			// A missing entry reads as 0.
			get { return ((PdfInteger)this.GetFieldValue(TopIndexInfo))?.Value ?? 0; }
			set
			{
				// Compared before writing, so the appearance is invalidated only when the index
				// actually changes.
				Boolean updateAppearance = this.TopIndex != value;

				PdfDictionary afDictionary = this.GetFieldDictionary();
				// Valid range is 0 to Items.Count − 1. With no items every value throws. The check
				// runs before the write, so a rejected value leaves the dictionary unchanged.
				if (value < 0 || value >= this.Items.Count)
					throw new ArgumentOutOfRangeException(StringLookup.GetString(-1295202673), (object)value, ArgumentFactory.GetRangeMessage((object)0, (object)(this.Items.Count - 1)));
				afDictionary.Set(TopIndexInfo, PdfInteger.Create(value));

				if (updateAppearance)
					this.Appearance.Invalidate();
			}
		}

		private protected override void SetItemSelected(Int32 index, Boolean selected)
		{
			// Selecting adds to the current selection; unlike the dropdown field, other selected
			// items are not deselected first.
			if (selected)
				SelectIndex(index);
			else
				DeselectIndex(index);

			OnSelectionChanged();
		}

		private protected override void ClearSelection()
		{
			DeselectAll();
			OnSelectionChanged();
		}

		/// <summary>
		/// No selection stores null and one selection stores a single string. More than one stores
		/// an array in selection order; for example, selected items with values "x" and "z" become
		/// the array ["x", "z"].
		/// </summary>
		private protected override void RefreshValueFromSelection() 
		{
			Int32 size = GetSelectedCount();

			switch (size)
			{
				case 0:
					SetSelectedValues(null);
					break;
				case 1:
					SetSelectedValues(GetItemValue(GetSelectedIndex(0)));
					break;
				default:
					String[] values = new String[size];

					for (Int32 i = 0; i < size; i++) 
						values[i] = GetItemValue(GetSelectedIndex(i));
					
					SetSelectedValues(values);
					break;
			}
		}

		/// <summary>
		/// Only a String or String[] is kept; every other input, including null, removes the value.
		/// </summary>
		internal void SetSelectedValues(Object value)
		{
			if (value is String valueAsString)
				base.RawValue = PdfString.Create(valueAsString);
			else if (value is String[] valueAsStringArray)
				base.RawValue = PdfArray.Create(valueAsStringArray.Select(item => PdfString.Create(item)));
			else
				base.RawValue = null;
		}

		/// <summary>
		/// Returns a new list box at the given bounds rather than reusing this field.
		/// </summary>
		internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds)
		{
			return Create(bounds);
		}
	}
}
