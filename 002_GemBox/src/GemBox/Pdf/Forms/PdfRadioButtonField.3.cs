/*
 * Wraps a form field dictionary as a radio button. Create builds a new dictionary and runs
 * Initialize, which adds the Radio and NoToggleToOff flags after the base setup. Choice reads the
 * value as text and writes it as a PDF name. SelectedInUnison flips the RadiosInUnison flag and
 * reapplies the current value. The toggle-restriction overrides feed these flags into the base
 * toggle logic.
 */
namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a radio button field in a PDF document's interactive form.
/// </summary>
public sealed class PdfRadioButtonField : PdfToggleButtonField {

	/// <summary>
	/// Registers a factory that wraps a dictionary in this type, so shared collection code can
	/// produce it.
	/// </summary>
	static PdfRadioButtonField() {
		PdfBasicCollection.RegisterFactory(WrapperFactory.Create<PdfRadioButtonField>(new Func<PdfDictionary, PdfRadioButtonField>(dictionary => new(dictionary))));
	}
	
	internal PdfRadioButtonField(PdfDictionary dictionary) : base(dictionary) {
	}

	internal static PdfRadioButtonField Create(PdfRectangle bbox) {
		var field = new PdfRadioButtonField(PdfDictionary.Create());
		field.Initialize(bbox);
		return field;
	}

	private protected override void Initialize(PdfRectangle bbox) {
		base.Initialize(bbox);

		// WithFlag keeps the flags set by the base initialization and only turns Radio on.
		SetFieldFlags(FieldFlagHelper.WithFlag(GetFieldFlags(), FieldFlag.Radio, true));
		SetNoToggleToOff(true);
	}

	/// <inheritdoc/>
	public override PdfFieldType FieldType
		=> PdfFieldType.RadioButton;
	
	/// <summary>
	/// Gets or sets the name of the selected choice.
	/// </summary>
	public string? Choice {
		get {			
			return GetValue()?.ToString();
		}
		[param: DisallowNull]
		set {
			// Null or empty names throw, so this setter cannot clear the selection.
			if (string.IsNullOrEmpty(value))
				throw new ArgumentException(StringTable.Get(977151617));

			if (value != Choice)
				SetValue(PdfName.Create(value!));
		}
	}
		
	/// <summary>
	/// Gets or sets a value indicating whether this radio button field has the <see cref="FieldFlag.RadiosInUnison"/> field flag.
	/// </summary>
	public bool SelectedInUnison {
		get => FieldFlagHelper.HasFlag(GetFieldFlags(), FieldFlag.RadiosInUnison);
		set {
			if (SelectedInUnison != value) {
				SetFieldFlags(FieldFlagHelper.WithFlag(GetFieldFlags(), FieldFlag.RadiosInUnison, value));

				// Reapplies the existing value so the field's state reflects the changed flag.
				ApplyValue(GetValue());
			}
		}
	}
	
	[SpecialName]
	private protected override bool IsToggleRestricted()
		=> !SelectedInUnison;
	
	internal bool NoToggleToOff()
		=> FieldFlagHelper.HasFlag(GetFieldFlags(), FieldFlag.NoToggleToOff);

	internal void SetNoToggleToOff(bool value)
		=> SetFieldFlags(FieldFlagHelper.WithFlag(GetFieldFlags(), FieldFlag.NoToggleToOff, value));
	
	/// <summary>
	/// With NoToggleToOff set, a request for false is refused; otherwise the base rules decide.
	/// </summary>
	private protected override bool IsToggleRestricted(bool value) {
		if (NoToggleToOff() && !value)
			return true;
		
		return base.IsToggleRestricted(value);
	}
	
	internal override PdfAnnotation CreateAnnotation(PdfRectangle bbox)
		=> Create(bbox);
}
