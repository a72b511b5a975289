/*
 * Models a list box form field whose selection is kept in two forms: a list of selected item
 * indexes and the stored value, which is a single string or an array of strings. Setting Value
 * rewrites the stored value and then rebuilds the indexes. Changing the selection rebuilds the
 * value from the selected items' export values. Turning off MultipleSelection cuts the selection
 * down to one index. MultipleSelection and TopIndex call Appearance.OnChanged when they change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Serialization;
using GemBox.Pdf.Utils;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a form field whose annotations contain mutually exclusive options in a fixed-width, scrollable list box on a page.
	/// </summary>
	[SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class PdfListBoxField : PdfChoiceField
	{
		#region Static members

		/// <summary>
		/// TI stores the top visible item index and may be inherited from a parent field.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo TIEntryInfo = new("TI", PdfValueTypes.Number, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Optional);

		internal static PdfListBoxField Create(PdfRectangle bounds)
		{
			var result = new PdfListBoxField(PdfDictionary.Create());

			result.Initialize(bounds);

			return result;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Registers a factory so that a field dictionary can be wrapped as a PdfListBoxField.
		/// </summary>
		static PdfListBoxField()
		{
			RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfListBoxField(dictionary)));
		}

		internal PdfListBoxField(PdfDictionary dictionary)
			: base(dictionary)
		{ }

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override PdfFieldType FieldType => PdfFieldType.ListBox;

		/// <inheritdoc cref="PdfTextField.ValueCore"/>
		private protected override object? ValueCore
		{
			// Routes the base value through Value, so reads and writes get the string conversion
			// and index syncing below.
			get => Value;
			set => Value = value;
		}

		/// <summary>
		/// Gets or sets the value of the list box field.
		/// </summary>
		public object? Value
		{
			get
			{
				// One selection is stored as a PdfString and returned as a string, while several
				// are stored as a PdfArray and returned as a string array.
				if (base.ValueCore is PdfString valueString)
					return valueString.ToString();

				if (base.ValueCore is PdfArray valueArray)
					return valueArray.Select(item => ((PdfString)item).ToString()).ToArray();

				return null;
			}
			set
			{
				SetValue(value);
				// Runs after SetValue so that the item indexes are rebuilt from the value just
				// stored.
				UpdateItemIndexesAfterValueChange();
			}
		}
		/// <inheritdoc cref="PdfTextField.Text"/>
		internal override string Text
		{
			get
			{
				// Joins the item values with carriage returns and drops the trailing one, so items
				// "A" and "B" give "A\rB".
				var builder = StringBuilderCache.Acquire(16);

				foreach (var item in Items)
					builder.Append(item.Value).Append('\r');

				if (builder.Length > 0)
					--builder.Length;

				return StringBuilderCache.ReleaseAndToString(builder);
			}
			set { /* Ignore, there's no valid way to set list box Text */ }
		}

		/// <summary>
		/// Gets or sets a value indicating whether more than one item may be selected simultaneously.
		/// </summary>
		/// <inheritdoc cref="PdfFieldAppearance.OnChanged"/>
		public bool MultipleSelection
		{
			get => FieldFlags.Has(PdfFieldFlags.MultiSelect);
			set
			{
				if (MultipleSelection != value)
				{
					// When multi-select is turned off with indexes 2 and 5 selected, only the
					// first stored index (2) stays, and the value is rebuilt to that item's export
					// value.
					if (MultipleSelection && !value && GetItemIndexCount() > 1)
					{
						var itemIndex = GetItemIndex(0);
						ClearItemIndexes();
						InsertItemIndex(itemIndex);

						UpdateValueAfterItemIndexesChange();
					}

					FieldFlags = FieldFlags.Set(PdfFieldFlags.MultiSelect, value);

					Appearance.OnChanged();
				}
			}
		}
		/// <inheritdoc/>
		public ICollection<int> SelectedIndices => selectedIndices ??= new PdfChoiceFieldSelectedIndexCollection(Items);
		/// <inheritdoc/>
		public ICollection<PdfChoiceFieldItem> SelectedItems => selectedItems ??= new PdfChoiceFieldSelectedItemCollection(Items);
		/// <summary>
		/// Gets or sets the index of the top visible item in the list box.
		/// </summary>
		/// <inheritdoc cref="PdfFieldAppearance.OnChanged"/>
		public int TopIndex
		{
			// Falls back to 0 when no TI is found on the field or its ancestors.
			get => ((PdfInteger?)this.GetInheritableValue(TIEntryInfo))?.Value ?? 0;
			set
			{
				// The change is checked before the write, so the appearance is refreshed only for
				// a new value, although the entry is rewritten either way.
				var changed = TopIndex != value;

				// The valid range is 0 to Items.Count - 1, so any value throws when the list is
				// empty.
				if (value < 0 || value >= Items.Count)
					throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, Items.Count - 1));

				FieldDictionary[TIEntryInfo] = PdfInteger.Create(value);

				if (changed)
					Appearance.OnChanged();
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfChoiceFieldSelectedIndexCollection? selectedIndices;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfChoiceFieldSelectedItemCollection? selectedItems;

		#endregion

		#region Methods

		/// <inheritdoc/>
		private protected override void SetSelectedCore(int index, bool value)
		{
			if (value)
				InsertItemIndex(index);
			else
				RemoveItemIndex(index);

			// Runs after each index change so that the appearance text matches the new selection.
			UpdateAppearanceText();
		}

		/// <inheritdoc/>
		private protected override void ClearSelectedCore()
		{
			ClearItemIndexes();
			UpdateAppearanceText();
		}

		/// <inheritdoc/>
		[SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private protected override void UpdateValueAfterItemIndexesChange()
		{
			var itemIndexCount = GetItemIndexCount();

			// No index clears the value, one index stores a single string, and more indexes store
			// an array, which are the shapes the Value getter reads.
			switch (itemIndexCount)
			{
				case 0: SetValue(null); break;
				case 1: SetValue(GetItemExportValue(GetItemIndex(0))); break;
				default:
				{
					var values = new string[itemIndexCount];

					for (var i = 0; i < itemIndexCount; i++)
						values[i] = GetItemExportValue(GetItemIndex(i));

					SetValue(values);
					break;
				}
			}
		}

		/// <summary>
		/// A string becomes a PdfString and a string array becomes a PdfArray of strings; null or
		/// any other type clears the value.
		/// </summary>
		internal void SetValue(object? value)
		{
			switch (value)
			{
				case string text: base.ValueCore = PdfString.Create(text); break;
				case string[] texts: base.ValueCore = PdfArray.Create(texts.Select(item => PdfString.Create(item))); break;
				case null: base.ValueCore = null; break;
				default: base.ValueCore = null; break;
			}
		}

		/// <inheritdoc/>
		internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);

		#endregion
	}
}
