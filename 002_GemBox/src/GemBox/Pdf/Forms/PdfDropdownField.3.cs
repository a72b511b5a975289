/*
 * Models a single-choice dropdown form field whose value is stored as a PDF string in ajfe.
 * Selecting an item clears every other selection first, so at most one index stays selected, and
 * UpdateValueFromSelection turns that selection back into the stored string. Creation sets the
 * Combo flag, and the static constructor registers the field's factory.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GemBox.Pdf.Forms
{
	public sealed partial class PdfDropdownField : PdfChoiceField
	{
		[Serializable]
		private sealed partial class DropdownFactory
		{
			internal static readonly DropdownFactory Instance = new DropdownFactory();

			public DropdownFactory()
			{
			}
		}

		public override PdfFieldType FieldType
		{
			get
			{
				return PdfFieldType.Dropdown;
			}
		}

		public string Value
		{
			get
			{
				// A missing value gives null rather than an empty string.
				return ((PdfString)ajfe)?.ToString();
			}
			set
			{
				SetValueString(value);
				// The new value is stored before acxn runs, so acxn sees the updated value.
				acxn();
			}
		}

		public bool Required
		{
			get
			{
				return FieldFlags.roq(aczh(), FieldFlag.Required);
			}
			set
			{
				aczi(FieldFlags.ror(aczh(), FieldFlag.Required, value));
			}
		}

		public bool AllowCustomText
		{
			get
			{
				return FieldFlags.roq(aczh(), FieldFlag.Edit);
			}
			set
			{
				if (AllowCustomText != value)
				{
					// Only the change from true to false, with ajfb null and a value present,
					// clears the value; turning the flag on leaves the value alone.
					if (AllowCustomText && !value && ajfb == null && Value != null)
					{
						Value = null;
					}
					aczi(FieldFlags.ror(aczh(), FieldFlag.Edit, value));
				}
			}
		}

		public bool CheckSpelling
		{
			get
			{
				// The stored flag is negative, so a set DoNotSpellCheck flag reads as false here.
				return !FieldFlags.roq(aczh(), FieldFlag.DoNotSpellCheck);
			}
			set
			{
				if (CheckSpelling != value)
				{
					aczi(FieldFlags.ror(aczh(), FieldFlag.DoNotSpellCheck, !value));
				}
			}
		}

		private protected override void __n535f8a0613ffefab16ccf5a1(PdfRectangle bounds)
		{
			base.__n535f8a0613ffefab16ccf5a1(bounds);
			// Setting the Combo flag is what marks this field as a dropdown; the list box sets the
			// same flag to false.
			aczi(FieldFlags.ror(aczh(), FieldFlag.Combo, value: true));
		}

		[SpecialName]
		private protected override object GetFieldValue()
		{
			return Value;
		}

		[SpecialName]
		private protected override void SetFieldValue(object value)
		{
			Value = (string)value;
		}

		[SpecialName]
		internal override string GetSelectedValue()
		{
			PdfChoiceFieldItem? selectedItem = SelectedItem;
			if (!selectedItem.HasValue)
			{
				return null;
			}
			return selectedItem.GetValueOrDefault().Value;
		}

		[SpecialName]
		internal override void SetSelectedValue(string value)
		{
		}

		private protected override void SetItemSelected(int index, bool selected)
		{
			if (selected)
			{
				// Clearing before adding keeps the selection to a single index.
				acxh();
				acxf(index);
			}
			else
			{
				acxg(index);
			}
			adqo();
		}

		private protected override void ClearSelection()
		{
			acxh();
			adqo();
		}

		private protected override void UpdateValueFromSelection()
		{
			// Only a selection of exactly one item yields a value; zero or several selected items
			// store null.
			switch (acxe())
			{
				case 0:
					SetValueString(null);
					break;
				case 1:
					SetValueString(acxp(acxd(0)));
					break;
				default:
					SetValueString(null);
					break;
			}
		}

		static PdfDropdownField()
		{
			PdfBasicCollection.aeek(FieldFactory.xeu(DropdownFactory.Instance.acyk));
		}

		internal PdfDropdownField(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		internal static PdfDropdownField Create(PdfRectangle bounds)
		{
			PdfDropdownField pdfDropdownField = new PdfDropdownField(PdfDictionary.Create());
			// The bounds must be applied after construction so the base setup and the Combo flag
			// reach the new dictionary.
			pdfDropdownField.__n535f8a0613ffefab16ccf5a1(bounds);
			return pdfDropdownField;
		}

		internal void SetValueString(string value)
		{
			ajfe = PdfString.aesh(value);
		}

		internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds)
		{
			return Create(bounds);
		}
	}
}
