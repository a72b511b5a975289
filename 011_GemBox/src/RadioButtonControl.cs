/*
 * Wraps a PDF field dictionary as a radio-button control. The static constructor registers a
 * factory so matching dictionaries are created as this type. Create builds a new dictionary and
 * initializes it with the Radio and NoToggleToOff flags. The group name is stored as the on value,
 * and the unison flag decides whether the button toggles independently.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class RadioButtonControl : CheckableControl
{
	static RadioButtonControl()
	{
		ObjectSource.Register(PdfObjectFactory.ForDictionary<RadioButtonControl>(dictionary => new RadioButtonControl(dictionary)));
	}

	internal RadioButtonControl(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	internal static RadioButtonControl Create(BoundingBox3 bounds)
	{
		RadioButtonControl control = new RadioButtonControl(PdfDictionary.CreateNew());
		control.Initialize(bounds);
		return control;
	}

	private protected override void Initialize(BoundingBox3 bounds)
	{
		base.Initialize(bounds);
		// The flags are changed after base initialization, so they are applied on top of whatever
		// the base has already set.
		SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Radio, true));
		SetNoToggleOff(true);
	}

	public override ControlKind GetKind()
		=> ControlKind.RadioButton;

	public string GroupName
	{
		get => GetOnValue()?.ToString();
		[param: DisallowNull]
		set
		{
			// Null and empty names are rejected before any comparison.
			if (string.IsNullOrEmpty(value))
				throw new ArgumentException(StringTable.GetString(-1060905054));

			// The name is written only when it differs, parsed into a binary sequence as the on
			// value.
			if (value != GroupName)
				SetOnValue(BinarySequence.Parse(value));
		}
	}

	public bool IsInUnison()
		=> FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.RadiosInUnison);

	public void SetInUnison(bool value)
	{
		if (IsInUnison() != value)
		{
			SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.RadiosInUnison, value));
			// After the flag flips, the current on value is passed back through UpdateOnValue so
			// it is applied under the new unison setting.
			UpdateOnValue(GetOnValue());
		}
	}

	private protected override bool IsToggledIndependently()
		=> !IsInUnison();

	internal bool HasNoToggleOff()
		=> FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.NoToggleToOff);

	internal void SetNoToggleOff(bool value)
		=> SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.NoToggleToOff, value));

	private protected override bool CanChangeChecked(bool value)
	{
		// With NoToggleToOff set, unchecking returns true without consulting the base rule.
		if (HasNoToggleOff() && !value)
			return true;

		return base.CanChangeChecked(value);
	}

	/// <summary>
	/// Creates a fresh control with the same radio defaults as Create, at the given bounds.
	/// </summary>
	internal override FormControl CreateInstance(BoundingBox3 bounds)
		=> Create(bounds);
}
