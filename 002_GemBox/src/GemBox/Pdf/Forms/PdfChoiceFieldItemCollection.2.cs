using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a collection of PDF choice field items.
	/// </summary>
	public sealed class PdfChoiceFieldItemCollection : PdfOptionalCollection<PdfChoiceFieldItem>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly PdfChoiceField owner;

		internal PdfChoiceFieldItemCollection(PdfChoiceField owner, ObjectsCollection objects)
			: base(objects, arrayElementDescriptor)
		{
			this.owner = owner;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfObjectModelDescriptor
		arrayElementDescriptor =
			new PdfObjectModelDescriptor(
				PdfKeyType.StringOrArray,
				453,
				PdfRequirement.Required);

		internal PdfChoiceField getOwner() => owner;

		#region public

		/// <summary>
		/// Gets the <see cref="PdfChoiceFieldItem"/> with the specified value.
		/// </summary>
		/// <param name="value">The value of item to get.</param>
		/// <returns>The item with the specified value. If there is no item with the specified value, null is returned.</returns>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfChoiceFieldItem? this[string value]
		{
			get
			{
				foreach (var item in this)
				{
					if (item.Value == value)
						return item;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds a PDF choice field item with the specified value.
		/// </summary>
		/// <param name="value">The value of PDF choice field item to add.</param>
		/// <returns>The added PDF choice field item.</returns>
		public PdfChoiceFieldItem Add(string value)
		{
			// A null or empty value is rejected. The item is appended at the end, so no stored
			// selected index needs to shift.
			if (string.IsNullOrEmpty(value))
				throw new System.ArgumentException(NotEmptyMessage, nameof(value));

			var item = new PdfChoiceFieldItem(value, null);
			this.OnInsert(this.GetCount(), item);
			return item;
		}

		/// <summary>
		/// Adds a PDF choice field item with the specified value and export value.
		/// </summary>
		/// <param name="value">The value of PDF choice field item to add.</param>
		/// <param name="exportValue">The export value of PDF choice field item to add.</param>
		/// <returns>The added PDF choice field item.</returns>
		public PdfChoiceFieldItem Add(string value, string exportValue)
		{
			if (string.IsNullOrEmpty(value))
				throw new System.ArgumentException(NotEmptyMessage, nameof(value));

			// Both parts must be non-empty, because an empty export value would be written as a
			// plain string and read back without one.
			if (string.IsNullOrEmpty(exportValue))
				throw new System.ArgumentException(NotEmptyMessage, nameof(exportValue));

			var item = new PdfChoiceFieldItem(value, exportValue);
			this.OnInsert(this.GetCount(), item);
			return item;
		}

		#endregion

		#region override PdfOptionalCollection

		private protected override PdfChoiceFieldItem CreateTypedValue(PdfBasicObject basicObject)
		{
			switch (basicObject)
			{
				case PdfString value:
					return new PdfChoiceFieldItem(value.ToString(), null);

				case PdfArray array:
					return new PdfChoiceFieldItem(((PdfString)array[1]).ToString(), ((PdfString)array[0]).ToString());

				default:
					throw new System.InvalidOperationException(UnsuccessfulConversionMessage);
			}
		}

		private protected override PdfBasicObject CreateBasicValue(PdfChoiceFieldItem value)
		{
			// With no export value the item is written as a bare string; otherwise it is written
			// as [export, display], the reverse of the order in which CreateTypedValue reads it.
			if (string.IsNullOrEmpty(value.ExportValue))
				return PdfString.Create(value.Value);
			else
				return PdfArray.Create(PdfString.Create(value.ExportValue), PdfString.Create(value.Value));
		}

		private protected override void OnSet(int index, PdfChoiceFieldItem value)
		{
			base.OnSet(index, value);
			this.getOwner().AddSelected(index);
		}

		private protected override void OnInsert(int index, PdfChoiceFieldItem value)
		{
			// The base insert runs first so that the owner adjusts its selected indices against
			// the list as it now stands.
			base.OnInsert(index, value);
			this.getOwner().ShiftSelected(index);
		}

		private protected override void OnRemoveAt(int index)
		{
			// The item is removed first, and then the owner drops or shifts the selected indices
			// that referred to it.
			base.OnRemoveAt(index);
			this.getOwner().AddNotSelected(index);
		}

		private protected override int OnIndexOf(PdfChoiceFieldItem value)
		{
			for (int i = 0, length = this.Count; i < length; i++)
			{
				if (value.Equals(this[i]))
					return i;
			}
			return -1;
		}

		private protected override void OnValidate(int index, PdfChoiceFieldItem item, bool exists)
		{
			// Display values must be unique within the collection. The only exception is writing
			// back to an existing slot whose current item already has the same display value.
			if (this[item.Value] is PdfChoiceFieldItem)
			{
				if (exists is false || this[index].Value != item.Value)
					throw new System.InvalidOperationException(AlreadyExistsMessage);
			}
		}

		#endregion
	}
}
