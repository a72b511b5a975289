/*
 * Presents the field list of a form action as a collection of field names, read and written
 * through the action dictionary's array entry. When the array entry is absent, All is true. All
 * switches between no array and an empty array, and Excluded flips the Exclude bit in the action's
 * flags. Array elements are either references to field dictionaries or name strings, and
 * GetItemText turns each into a name. Writes go through the lowercase selectedFields property,
 * which creates and stores an empty array on first use. ItemCount and ItemVersion report 0 while
 * the array is absent.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	public sealed class PdfFormActionSelectedFieldCollection : PdfCollection<string>
	{
		/// <summary>
		/// Optional array entry of the action dictionary that lists the chosen fields.
		/// </summary>
		private static readonly PdfEntryDescriptor selectedFieldsKey;
		/// <summary>
		/// Element rule for that array: each element must be a string or a dictionary. It is passed
		/// to the base class and used for every resolve and insert.
		/// </summary>
		private static readonly ArrayElementInfo selectedFieldItemKey;

		/// <summary>
		/// Action dictionary passed in by the owning action; the array and the flags are read and
		/// written here directly.
		/// </summary>
		private readonly PdfDictionary formDictionary;

		internal PdfFormActionSelectedFieldCollection(PdfDictionary dictionary) : base(selectedFieldItemKey)
		{
			formDictionary = dictionary;
		}

		static PdfFormActionSelectedFieldCollection()
		{
			selectedFieldsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149349), PdfObjectType2.Array, 460, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
			selectedFieldItemKey = new ArrayElementInfo(PdfObjectType2.String | PdfObjectType2.Dictionary, 460, PdfRequirement.Required, null);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfBasicCollection Source
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray SelectedFields
		{
			get
			{
				return (PdfArray)formDictionary.GetEntry(selectedFieldsKey);
			}
			set
			{
				formDictionary.SetEntry(selectedFieldsKey, value);
			}
		}

		/// <summary>
		/// Returns the array, creating and storing an empty one when missing, so any write through
		/// here also turns All to false.
		/// </summary>
		private PdfArray selectedFields
		{
			get
			{
				PdfArray selectedFields = SelectedFields;
				if (selectedFields == null)
					SelectedFields = selectedFields = PdfArray.Create();

				return selectedFields;
			}
		}

		/// <summary>
		/// Setting true removes the array entry and drops every listed field. Setting false stores
		/// an empty array, so All=false with nothing added still writes an entry.
		/// </summary>
		public bool All
		{
			get
			{
				return SelectedFields == null;
			}
			set
			{
				if (value != All)
					SelectedFields = value ? null : PdfArray.Create();
			}
		}

		/// <summary>
		/// The setter writes the flags only when the Exclude bit actually changes.
		/// </summary>
		public bool Excluded
		{
			get
			{
				return EnumHelpers.HasAllFlags((int)PdfSubmitFormAction.GetFlags(formDictionary), (int)PdfFlagState.Exclude);
			}
			set
			{
				if (value != Excluded)
					PdfSubmitFormAction.SetFlags(formDictionary, (PdfFlagState)EnumHelpers.SetFlags((int)PdfSubmitFormAction.GetFlags(formDictionary), (int)PdfFlagState.Exclude, value));
			}
		}

		public void Add(PdfField field)
		{
			Guard.ThrowIfNull(field, ResourceStrings.ResolveString(1898146330));

			var selectedFields = this.selectedFields;

			// A field whose dictionary is indirect is stored as a reference to it. Otherwise its
			// name string is stored instead.
			PdfBasicObject item = field.GetDictionary().Indirect;
			if (item == null)
				item = PdfString.Create(field.Name);

			// Appends at the current end, after any existing elements.
			selectedFields.InsertResolvedItem(selectedFields.Count, selectedFieldItemKey, item);
		}

		private protected override int ItemCount()
		{
			return SelectedFields?.Count ?? 0;
		}

		private protected override int ItemVersion()
		{
			// The array's reference count serves as the version number, 0 when there is no array.
			return SelectedFields?.GetRefCount() ?? 0;
		}

		private protected override string ConvertToItem(PdfBasicObject text)
		{
			throw new NotSupportedException();
		}

		private protected override PdfBasicObject ToBasicObject(string name)
		{
			throw new NotSupportedException();
		}

		private protected override string GetItemAt(int index)
		{
			// Valid indices run from 0 to Count-1; with 3 elements, 3 throws.
			if (index < 0 || index >= ItemCount())
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898146318), index, FormatHelpers.FormatPairValues(0, ItemCount() - 1));

			var selectedField = SelectedFields?.ResolveItem(index, selectedFieldItemKey);

			return selectedField != null ? GetItemText(selectedField) : null;
		}
		
		private protected override void SetItemAt(int index, string name)
		{
			if (index < 0 || index >= ItemCount())
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898146305), index, FormatHelpers.FormatPairValues(0, ItemCount() - 1));
			Guard.ThrowIfNull(name, ResourceStrings.ResolveString(1898152431));

			// Replaces the element with a name string, even if it held a field reference before.
			selectedFields.SetResolvedItem(index, selectedFieldItemKey, PdfString.Create(name));
		}

		private protected override void InsertItem(int index, string name)
		{
			// Unlike get and set, index equal to Count is accepted and appends.
			if (index < 0 || index > ItemCount())
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898146356), index, FormatHelpers.FormatPairValues(0, ItemCount()));
			Guard.ThrowIfNull(name, ResourceStrings.ResolveString(1898152431));

			selectedFields.InsertResolvedItem(index, selectedFieldItemKey, PdfString.Create(name));
		}

		private protected override void RemoveItemAt(int index)
		{
			SelectedFields?.RemoveAt(index);
		}

		private protected override int FindItemIndex(string item)
		{
			{
				PdfArray collection = SelectedFields;
				if (collection != null)
				{
					var count = collection.Count;
					for (int i = 0; i < count; i++)
					{
						// Compares the resolved name with ordinal string equality and returns the
						// first match.
						if (GetItemText(collection.ResolveItem(i, selectedFieldItemKey)) == item)
							return i;
					}
				}

				return -1;
			}
		}

		private static string GetItemText(PdfBasicObject item)
		{
			// A dictionary uses the PdfField cached in its State when present, otherwise
			// PdfField.Get wraps it. Elements of any other type yield null.
			if (item is PdfDictionary dictionary)
				return (dictionary.State != null ? (PdfField)dictionary.State : PdfField.Get(dictionary)).Name;
			if (item is PdfString str)
				return str.ToString();
			return null;
		}

	}
}
