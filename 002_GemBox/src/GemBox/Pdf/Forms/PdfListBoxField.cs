/*
 * Implements a list box choice field whose value object holds one string, an array of strings, or
 * nothing. Value and the selected indices are kept in step from either side. The Value setter
 * writes the value and then derives the selection, while SyncValueFromSelection rebuilds the value
 * from the selected indices. Changing MultipleSelection or TopIndex rebuilds the appearance.
 * Selecting, deselecting or clearing items refreshes the appearances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	public sealed class PdfListBoxField : PdfChoiceField
	{
		private static readonly PdfEntryDescriptor topIndexKey;

		static PdfListBoxField()
		{
			topIndexKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898146113), PdfObjectType2.Number, 453, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary(dictionary => new PdfListBoxField(dictionary)));
		}

		internal PdfListBoxField(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static PdfListBoxField CreateListBox(PdfRectangle bounds)
		{
			var listBoxField = new PdfListBoxField(PdfDictionary.Create());
			listBoxField.InitializeWidget(bounds);

			return listBoxField;
		}

		public override PdfFieldType FieldType => PdfFieldType.ListBox;

		private protected override object GetValueObject()
		{
			return Value;
		}

		private protected override void SetValueObject(object value)
		{
			Value = value;
		}

		public object Value
		{
			get
			{
				// A string value yields a string. An array yields a string[], casting every
				// element to PdfString. Anything else yields null.
				switch (base.ValueObject)
				{
					case PdfString textStr:
						return textStr.ToString();
					case PdfArray textArray:
						{
							return textArray.Select(item => ((PdfString)item).ToString()).ToArray();
						}
				}

				return null;
			}
			set
			{
				// The value is stored first so that the selection can be derived from it.
				SetSelectedValue(value);
				SyncSelectionFromValue();
			}
		}

		internal override string GetValueText()
		{
			var valueBuilder = new StringBuilder(16);
			// Joins every item's Value, selected or not, with carriage returns and then drops the
			// trailing one; items A and B give "A\rB", and no items give an empty string.
			foreach (var item in this.Items)
				valueBuilder.Append(item.Value).Append('\r');
			if (valueBuilder.Length > 0)
				--valueBuilder.Length;

			return valueBuilder.ToString();
		}

		internal override void SetValueText(string value)
		{
		}

		public bool MultipleSelection
		{
			get
			{
				return EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.MultiSelect);
			}
			set
			{
				if (MultipleSelection != value)
				{
					// Unselect all but first item when turning off multiple selection.
					if (MultipleSelection && !value && GetSelectedCount() > 1)
					{
						// Keeps only the first stored selected index; a selection of [2, 5]
						// becomes [2].
						var firstItemIndex = GetSelectedIndexAt(0);

						ClearSelectedIndices();
						InsertSelectedIndex(firstItemIndex);
						// The value is rebuilt while the selection holds one index, so it becomes
						// a single string rather than an array.
						SyncValueFromSelection();
					}

					SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.MultiSelect, value));

					Appearance.InitializeAppearance();
				}
			}
		}

		/// <summary>
		/// Created lazily over Items and cached for the life of this field object.
		/// </summary>
		ICollection<int> mSelectedIndicesCollection;
		public ICollection<int> SelectedIndices
		{
			get
			{
				if (mSelectedIndicesCollection == null)
					mSelectedIndicesCollection = new SelectedIndexCollection(Items);

				return mSelectedIndicesCollection;
			}
		}

		ICollection<PdfChoiceFieldItem> mSelectedItemsCollection;
		public ICollection<PdfChoiceFieldItem> SelectedItems
		{
			get
			{
				if (mSelectedItemsCollection == null)
					mSelectedItemsCollection = new SelectedItemCollection(Items);

				return mSelectedItemsCollection;
			}
		}

		public int TopIndex
		{
			get
			{
				// An absent entry reads as 0.
				return ((PdfInteger)FindEntry(topIndexKey))?.Value ?? 0;
			}
			set
			{
				// Compared before writing, so the appearance is rebuilt only on a real change,
				// though the entry is written either way. The valid range is 0 to Items.Count-1,
				// so with no items every value throws.
				bool valueChanged = TopIndex != value;

				PdfDictionary fieldDictionary = GetWritableDictionary();
				var schemaEntry = topIndexKey;
				if (value < 0 || value >= Items.Count)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898146170), value, FormatHelpers.FormatPairValues(0, Items.Count - 1));
				fieldDictionary.SetEntry(schemaEntry, PdfInteger.Create(value));

				if (valueChanged)
					Appearance.InitializeAppearance();
			}
		}

		private protected override void SetItemSelected(int index, bool selected)
		{
			if (selected)
				InsertSelectedIndex(index);
			else
				RemoveSelectedIndex(index);

			RefreshAppearances();
		}

		private protected override void ClearSelection2()
		{
			ClearSelectedIndices();

			RefreshAppearances();
		}

		private protected override void SyncValueFromSelection()
		{
			// With 0 selected the value is cleared, with 1 it is that item's export value, and
			// with more it is a string array in selection order. For example, indices [1, 3] give
			// the export values of items 1 and 3.
			var count = GetSelectedCount();

			switch (count)
			{
				case 0:
					SetSelectedValue(null);
					break;
				case 1:
					SetSelectedValue(GetItemExportValue(GetSelectedIndexAt(0)));
					break;
				default:
					var value = new string[count];
					for (int i = 0; i < count; i++)
					{
						value[i] = GetItemExportValue(GetSelectedIndexAt(i));
					}
					SetSelectedValue(value);
					break;
			}
		}

		/// <summary>
		/// A string becomes a PdfString and a string[] becomes an array of PdfStrings. Null and any
		/// other type clear the value object.
		/// </summary>
		internal void SetSelectedValue(object value)
		{
			switch (value)
			{
				case string textStr:
					{
						ValueObject = PdfString.Create(textStr);
						break;
					}
				case string[] textArray:
					{
						ValueObject = PdfArray.Create(textArray.Select(text => PdfString.Create(text)));
						break;
					}
				case null:
					{
						ValueObject = null;
						break;
					}
				default:
					ValueObject = null;
					break;
			}
		}

		internal override PdfAnnotation CreateWidget(PdfRectangle bounds)
		{
			return CreateListBox(bounds);
		}
	}
}
