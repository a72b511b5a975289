using System;
using GemBox.Pdf.ContentModel;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Forms;


using GemBox.Pdf;
using GemBox.Pdf.Annotations;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents <see cref="PdfChoiceField"/> extension for a <c>Combo</c> type (drop-down field).
	/// </summary>
	public sealed partial class PdfDropdownField : PdfChoiceField
	{
		static PdfDropdownField()
		{
			// Registering the factory lets stored dictionaries be wrapped as this field type.
			PdfBasicCollection.RegisterFactory(TypeMapper.CreateEntry<PdfDropdownField>(dictionary => new PdfDropdownField(dictionary)));
		}

		internal PdfDropdownField(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		internal static PdfDropdownField Create(PdfRectangle bounds)
		{
			PdfDropdownField dropdown = new PdfDropdownField(PdfDictionary.Create());
			dropdown.Init(bounds);

			return dropdown;
		}

		private protected override void Init(PdfRectangle bounds)
		{
			base.Init(bounds);

			// The Combo flag is what marks a choice field as a drop-down rather than a list box.
			SetFieldFlags(FieldFlagHelper.SetFlag(GetFieldFlags(), FieldFlags.Combo, true));
		}

		/// <inheritdoc />
		public override PdfFieldType FieldType
		{
			get { return PdfFieldType.Dropdown; }
		}

		private protected override Object GetValueObject()
		{
			return this.Value;
		}

		private protected override void SetValueObject(Object value)
		{
			this.Value = (String)value;
		}

		/// <summary>
		/// Gets or sets the currently selected value.
		/// </summary>
		public String Value
		{
			// A missing raw value reads as null. A raw value that is not a PdfString makes the
			// cast throw.
			get { return ((PdfString)base.RawValue)?.ToString(); }
			set
			{
				this.SetStringValue(value);
				this.OnValueChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether field cannot be submitted with an empty value.
		/// </summary>
		public Boolean Required
		{
			get { return FieldFlagHelper.HasFlag(this.GetFieldFlags(), FieldFlags.Required); }
			set { this.SetFieldFlags(FieldFlagHelper.SetFlag(this.GetFieldFlags(), FieldFlags.Required, value)); }
		}

		internal override String GetSelectedValuesText()
		{
			return this.SelectedItem?.Value;
		}

		internal override void SetSelectedValuesText(String value)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether field accepts arbitrary text input.
		/// </summary>
		public Boolean AllowCustomText
		{
			get { return FieldFlagHelper.HasFlag(this.GetFieldFlags(), FieldFlags.Edit); }
			set
			{
				if (this.AllowCustomText != value)
				{
					// Switching custom text off clears a non-null value, but only when the field
					// has no parent.
					if (this.AllowCustomText && !value && this.ParentField == null && this.Value != null)
						this.Value = null;

					this.SetFieldFlags(FieldFlagHelper.SetFlag(this.GetFieldFlags(), FieldFlags.Edit, value));
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether field will be checked for spelling issues.
		/// </summary>
		public Boolean CheckSpelling
		{
			// The flag is stored inverted: DoNotSpellCheck set means CheckSpelling is false.
			get { return !FieldFlagHelper.HasFlag(this.GetFieldFlags(), FieldFlags.DoNotSpellCheck); }
			set
			{
				if (this.CheckSpelling != value)
					this.SetFieldFlags(FieldFlagHelper.SetFlag(this.GetFieldFlags(), FieldFlags.DoNotSpellCheck, !value));
			}
		}

		private protected override void SetItemSelected(Int32 index, Boolean selected)
		{
			if (selected)
			{
				// Deselecting everything first keeps at most one item selected.
				DeselectAll();
				SelectIndex(index);
			}
			else
				DeselectIndex(index);

			OnSelectionChanged();
		}

		private protected override void ClearSelection()
		{
			DeselectAll();
			OnSelectionChanged();
		}

		private protected override void RefreshValueFromSelection()
		{
			// The value is set only for exactly one selection. With no selection or several, the
			// value is cleared.
			switch (GetSelectedCount())
			{
				case 0:
					SetStringValue(null);
					break;
				case 1:
					SetStringValue(GetItemValue(GetSelectedIndex(0)));
					break;
				default:
					SetStringValue(null);
					break;
			}
		}

		internal void SetStringValue(String value)
		{
			// A null string removes the raw value instead of storing an empty string.
			base.RawValue = PdfString.CreateOrNull(value);
		}

		internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds)
		{
			return Create(bounds);
		}
	}
}
