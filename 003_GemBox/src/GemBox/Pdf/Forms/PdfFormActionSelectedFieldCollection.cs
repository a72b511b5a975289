using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// The Fields selection of a submit-form action, shown as field names. A missing array means
	/// every field is selected.
	/// </summary>
	internal sealed class PdfFormActionSelectedFieldCollection : PdfCollection<string>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FieldsEntryInfo = new PdfDictionaryEntryInfo("Fields", PdfValueTypes.Array, 460, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary | PdfValueTypes.String, 460, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		#endregion

		internal PdfFormActionSelectedFieldCollection(PdfDictionary dictionary) : base(ItemInfo)
		{
			this.dictionary = dictionary;
		}

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfBasicCollection Source => throw new NotSupportedException();

		/// <summary>
		/// The setter is needed too: assigning null removes the entry and switches the action back
		/// to all fields.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray Array
		{
			// Have to get - set because of PdfCollection.Clear.
			get { return (PdfArray)dictionary[FieldsEntryInfo]; }
			set { dictionary[FieldsEntryInfo] = value; }
		}

		#region All

		// Action All has opposite meaning from field array existence.
		// The Array == null means that all fields are checked.

		/// <summary>
		/// <para>Gets or sets a value indicating whether all fields on form are included.</para>
		/// <para>If <c>false</c> then fields included are defined by <see cref="PdfFormActionSelectedFieldCollection"/>.</para>
		/// <para>If <c>true</c> then <see cref="Excluded"/> is effectively <c>false</c>.</para>
		/// </summary>
		public bool All
		{
			get { return Array == null; }
			set
			{
				// Setting All to true will effectively set Excluded to false,
				// that happens because if the field array does not exists
				// it is the same as defining empty exclusion list.

				if (value != All)
					Array = value ? null : PdfArray.Create();
			}
		}

		#endregion

		#region Excluded

		/// <summary>
		/// <para>Gets or sets a value indicating whether fields list should be treated as exclusion list.</para>
		/// <para>If <c>true</c> then all fields except those fields defined by
		/// <see cref="PdfFormActionSelectedFieldCollection"/> are included.</para>
		/// </summary>
		public bool Excluded
		{
			get { return EnumHelper.HasFlag((int)PdfSubmitFormAction.GetFlags(dictionary), (int)PdfFormActionFlags.ExcludeFields); }
			set
			{
				if (value != Excluded)
					PdfSubmitFormAction.SetFlags(dictionary, (PdfFormActionFlags)EnumHelper.SetFlag((int)PdfSubmitFormAction.GetFlags(dictionary), (int)PdfFormActionFlags.ExcludeFields, value));
			}
		}

		#endregion

		#endregion
		/// <summary>
		/// Creating the array here also makes All false, as a side effect.
		/// </summary>
		private PdfArray GetOrCreateArray()
		{
			var array = Array;
			if (array == null)
				Array = array = PdfArray.Create();

			return array;
		}

		#region Methods

		#region Add

		public void Add(PdfField field)
		{
			if (field == null)
				throw new ArgumentNullException(nameof(field));

			var itemArray = GetOrCreateArray();

			// IMPORTANT: PdfBasicObject ItemInfo is required.
			itemArray.InsertValue(itemArray.Count, ItemInfo, (PdfBasicObject)field.Dictionary.Indirect ?? PdfString.Create(field.Name));
		}

		#endregion

		#endregion

		#region PdfCollection

		/// <summary>
		/// Both the count and the version read 0 when no array exists, which keeps enumeration
		/// working in the All state.
		/// </summary>
		private protected override int ItemCount => Array?.Count ?? 0;

		private protected override int ItemsVersion => Array?.Version ?? 0;

		private protected override string ConvertItem(PdfBasicObject value)
		{
			throw new NotSupportedException();
		}

		private protected override PdfBasicObject ConvertBackItem(string item)
		{
			throw new NotSupportedException();
		}

		private protected override string GetItem(int index)
		{
			if (index < 0 || index >= ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, ItemCount - 1));

			var value = Array?[index, ItemInfo];
			if (value == null)
				return null;

			return ConvertToFieldName(value);
		}

		private protected override void SetItem(int index, string item)
		{
			if (index < 0 || index >= ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, ItemCount - 1));
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// Entries are always written back as name strings, even where the original entry was a
			// field reference.
			GetOrCreateArray()[index, ItemInfo] = PdfString.Create(item);
		}

		private protected override void InsertItem(int index, string item)
		{
			if (index < 0 || index > ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, ItemCount));
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			GetOrCreateArray().InsertValue(index, ItemInfo, PdfString.Create(item));
		}

		private protected override void RemoveItem(int index)
		{
			Array?.RemoveAt(index);
		}

		private protected override int IndexOfItem(string item)
		{
			var array = Array;
			if (array != null)
				for (int i = 0; i < array.Count; i++)
				{
					var value = array[i, ItemInfo];
					if (string.Equals(ConvertToFieldName(value), item))
						return i;
				}

			return -1;
		}

		/// <summary>
		/// A field reference resolves to its current fully qualified name, so renaming the field
		/// changes the name reported here. An entry that is neither a dictionary nor a string gives
		/// null.
		/// </summary>
		private static string ConvertToFieldName(PdfBasicObject obj)
		{
			switch (obj)
			{
				case PdfDictionary dict:
					return (dict.AttachedObject != null ? (PdfField)dict.AttachedObject : PdfField.CreateField(dict)).Name;

				case PdfString fieldName:
					return fieldName.ToString();

				default:
					Debug.Assert(obj == null);
					return null;
			}
		}

		#endregion
	}
}
