/*
 * Models a list box form field that can hold one or many selected items. Its value is stored in
 * ajfe as a PDF string for one choice or a PDF array for several, and the Value property turns
 * these into a string or a string array. Selection changes go through SetItemSelected and
 * UpdateValueFromSelection, which rebuild the stored value from the selected indices, and
 * layout-affecting changes call Appearance.aanb. Creation sets the Combo flag to false.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace GemBox.Pdf.Forms
{
	public sealed partial class PdfListBoxField : PdfChoiceField
	{
		[Serializable]
		private sealed partial class ListBoxFactory
		{
			internal static readonly ListBoxFactory Instance = new ListBoxFactory();

			public ListBoxFactory()
			{
			}
		}

		public override PdfFieldType FieldType
		{
			get
			{
				return PdfFieldType.ListBox;
			}
		}

		public object Value
		{
			get
			{
				object obj = ajfe;
				if (obj is PdfString pdfString)
				{
					return pdfString.ToString();
				}
				if (obj is PdfArray pdfArray)
				{
					// Array elements are converted one by one with adfa, giving a string array in
					// stored order.
					return pdfArray.Select<PdfBasicObject, string>(ListBoxFactory.Instance.adfa).ToArray();
				}
				return null;
			}
			set
			{
				SetRawValue(value);
				acxn();
			}
		}

		public bool MultipleSelection
		{
			get
			{
				return FieldFlags.roq(aczh(), FieldFlag.MultiSelect);
			}
			set
			{
				if (MultipleSelection != value)
				{
					// Turning multi-select off while several items are selected keeps only the
					// first selected index and rewrites the value to match before the flag
					// changes.
					if (MultipleSelection && !value && acxe() > 1)
					{
						int index = acxd(0);
						acxh();
						acxf(index);
						UpdateValueFromSelection();
					}
					aczi(FieldFlags.ror(aczh(), FieldFlag.MultiSelect, value));
					Appearance.aanb();
				}
			}
		}

		public ICollection<int> SelectedIndices
		{
			get
			{
				// The collection is built once and cached, so later calls return the same instance
				// over Items.
				if (ades == null)
				{
					ades = new SelectedIndexCollection(Items);
				}
				return ades;
			}
		}

		public ICollection<PdfChoiceFieldItem> SelectedItems
		{
			get
			{
				if (adet == null)
				{
					adet = new SelectedItemCollection(Items);
				}
				return adet;
			}
		}

		public int TopIndex
		{
			get
			{
				// A missing key reads as 0.
				return ((PdfInteger)aczr(TopIndexKey))?.Value ?? 0;
			}
			set
			{
				// The change is recorded before the write so the appearance refresh only happens
				// when the index really moves.
				bool flag = TopIndex != value;
				PdfDictionary pdfDictionary = acyx();
				FieldDescriptor key = TopIndexKey;
				// Valid indices are 0 to Items.Count - 1; with 5 items 0 to 4 pass, and with no
				// items every value throws.
				if (value < 0 || value >= Items.Count)
				{
					throw new ArgumentOutOfRangeException(StringResources.muo(-1986735360), value, ValueRange.zix(0, Items.Count - 1));
				}
				pdfDictionary.aejs(key, PdfInteger.Create(value));
				if (flag)
				{
					Appearance.aanb();
				}
			}
		}

		private protected override void __n535f8a0613ffefab16ccf5a1(PdfRectangle bounds)
		{
			base.__n535f8a0613ffefab16ccf5a1(bounds);
			// Clearing Combo is what marks this choice field as a list box rather than a dropdown.
			aczi(FieldFlags.ror(aczh(), FieldFlag.Combo, value: false));
		}

		[SpecialName]
		private protected override object GetFieldValue()
		{
			return Value;
		}

		[SpecialName]
		private protected override void SetFieldValue(object value)
		{
			Value = value;
		}

		[SpecialName]
		internal override string GetExportValues()
		{
			StringBuilder builder = TextBuilderPool.zrc(16);
			foreach (PdfChoiceFieldItem item in Items)
			{
				// Each item value is followed by a carriage return and the last one is trimmed, so
				// items A and B give "A\rB"; no items give an empty string.
				builder.Append(item.Value).Append('\r');
			}
			if (builder.Length > 0)
			{
				builder.Length--;
			}
			return TextBuilderPool.zre(builder);
		}

		[SpecialName]
		internal override void SetExportValues(string value)
		{
		}

		private protected override void SetItemSelected(int index, bool selected)
		{
			if (selected)
			{
				// Unlike the dropdown, selecting does not clear the other items, so several
				// indices can be selected.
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
			int num = acxe();
			// Zero selected items store null, one stores a single string, and more store a string
			// array in selection order.
			switch (num)
			{
				default:
					{
						string[] array = new string[num];
						for (int i = 0; i < num; i++)
						{
							array[i] = acxp(acxd(i));
						}
						SetRawValue(array);
						break;
					}
				case 0:
					SetRawValue(null);
					break;
				case 1:
					SetRawValue(acxp(acxd(0)));
					break;
			}
		}

		static PdfListBoxField()
		{
			TopIndexKey = new FieldDescriptor(StringResources.muo(-1986735241), ValueKind.Number, 453, PdfVersion.PDF_1_0, Requirement.Optional, default(Requirement?));
			PdfBasicCollection.aeek(FieldFactory.xeu(ListBoxFactory.Instance.adez));
		}

		internal PdfListBoxField(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		internal static PdfListBoxField Create(PdfRectangle bounds)
		{
			PdfListBoxField pdfListBoxField = new PdfListBoxField(PdfDictionary.Create());
			pdfListBoxField.__n535f8a0613ffefab16ccf5a1(bounds);
			return pdfListBoxField;
		}

		internal void SetRawValue(object value)
		{
			// A string becomes a PDF string, a string array becomes a PDF array, and null or any
			// other type clears the value.
			switch (value)
			{
				default:
					ajfe = null;
					break;
				case string text:
					ajfe = PdfString.Create(text);
					break;
				case string[] array:
					ajfe = PdfArray.Create(array.Select<string, PdfString>(ListBoxFactory.Instance.adfb));
					break;
				case null:
					ajfe = null;
					break;
			}
		}

		internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds)
		{
			return Create(bounds);
		}
	}
}
