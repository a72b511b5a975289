/*
 * Single-selection choice field. Selecting an item replaces any other selection, and the stored
 * value is the selected item's export value, or null when zero or several indexes are stored.
 * Writing Value works the other way and rebuilds the indexes from export values.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

internal sealed class PdfDropdownField : PdfChoiceField
{
	internal static PdfDropdownField Create(PdfRectangle bounds)
	{
		// New fields start from an empty dictionary; Initialize then sets the choice type and the
		// Combo flag.
		var field = new PdfDropdownField(PdfDictionary.Create());
		field.Initialize(bounds);
		return field;
	}

	static PdfDropdownField() =>
		PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary<PdfDropdownField>(static dictionary => new(dictionary)));

	internal PdfDropdownField(PdfDictionary dictionary) : base(dictionary)
	{
	}

	private protected override void Initialize(PdfRectangle bounds)
	{
		base.Initialize(bounds);
		FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Combo, true);
	}

	public override PdfFieldType FieldType => PdfFieldType.Dropdown;

	private protected override object? ValueCore
	{
		get => Value;
		// The cast throws for values that are not strings, so this path accepts only text.
		set => Value = (string?)value;
	}

	public string? Value
	{
		get => ((PdfString?)base.ValueCore)?.ToString();
		set
		{
			// SetValue writes the raw value first; the indexes are then rebuilt to match it and
			// the appearance is refreshed.
			SetValue(value);
			UpdateItemIndexesAfterValueChange();
		}
	}

	public bool Required
	{
		get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Required);
		set => FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Required, value);
	}

	internal override string? Text
	{
		get => SelectedItem?.Value;
		// The displayed text comes from the selected item and cannot be set directly.
		set { }
	}

	public bool AllowCustomText
	{
		get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Edit);
		set
		{
			if (AllowCustomText != value)
			{
				// Turning custom text off clears the value when no item index is stored alongside
				// it.
				if (AllowCustomText && !value && IEntry is null && Value is not null)
					Value = null;

				FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Edit, value);
			}
		}
	}

	public bool CheckSpelling
	{
		get => !PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.DoNotSpellCheck);
		set
		{
			if (CheckSpelling != value)
				FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.DoNotSpellCheck, !value);
		}
	}

	private protected override void SetSelectedCore(int index, bool value)
	{
		if (value)
		{
			// Clearing first keeps at most one index stored.
			ClearItemIndexes();
			InsertItemIndex(index);
		}
		else
		{
			RemoveItemIndex(index);
		}

		UpdateAppearanceText();
	}

	private protected override void ClearSelectedCore()
	{
		ClearItemIndexes();
		UpdateAppearanceText();
	}

	/// <summary>
	/// Uses SetValue rather than Value so that the indexes are not rebuilt from the value again.
	/// </summary>
	private protected override void UpdateValueAfterItemIndexesChange()
	{
		switch (GetItemIndexCount())
		{
			case 0:
				SetValue(null);
				break;
			case 1:
				SetValue(GetItemExportValue(GetItemIndex(0)));
				break;
			default:
				SetValue(null);
				break;
		}
	}

	internal void SetValue(string? value) => base.ValueCore = PdfString.CreateOrNull(value);

	internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);
}
