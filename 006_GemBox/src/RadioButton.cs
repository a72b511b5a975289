/*
 * Radio-button form field over a PDF dictionary, built from an existing dictionary through a
 * registered factory or from a rectangle through Create. A new button gets the Radio and
 * NoToggleToOff field flags after the base setup. GroupName reads and writes the field's selected
 * value as a string, and changing RadiosInUnison refreshes that selected value.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class RadioButton : ButtonField
{
    static RadioButton()
    {
        // Registers a factory so that a parsed dictionary becomes a RadioButton.
        DataSource2.Register(TypeFactory.Create<RadioButton>(dictionary => new RadioButton(dictionary)));
    }

    internal RadioButton(PdfDictionary dictionary) :
        base(dictionary)
    {
    }

    internal static RadioButton Create(BoundingBox2 source)
    {
        var radioButton = new RadioButton(PdfDictionary.Create());
        radioButton.Initialize(source);
        return radioButton;
    }

    private protected override void Initialize(BoundingBox2 source)
    {
        base.Initialize(source);
        // Base initialization runs first, so these flags are added to the flags it leaves.
        SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), FieldFlags.Radio, true));
        SetNoToggleToOff(true);
    }

    public override ControlKind GetFieldReference() => ControlKind.RadioButton;

    public string GroupName
    {
        get => GetSelectedValue()?.ToString();
        [param: DisallowNull]
        set
        {
            // Null or empty names throw ArgumentException, and a name equal to the current one is
            // not written again.
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(ResourceStrings.GetString(-1865300874));

            if (value != GroupName)
                SetSelectedValue(Utf8Sequence.FromString(value));
        }
    }

    public bool RadiosInUnison()
    {
        return EnumFlagExtensions.HasAllFlags(GetFieldFlags(), FieldFlags.RadiosInUnison);
    }

    public void SetRadiosInUnison(bool value)
    {
        if (RadiosInUnison() != value)
        {
            SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), FieldFlags.RadiosInUnison, value));
            // Runs only when the flag really changes, and re-applies the current selected value
            // under the new setting.
            RefreshSelectedValue(GetSelectedValue());
        }
    }

    private protected override bool IsButtonKind()
    {
        // Reports button kind exactly when radios in unison is off.
        return !RadiosInUnison();
    }

    internal bool NoToggleToOff() => EnumFlagExtensions.HasAllFlags(GetFieldFlags(), FieldFlags.NoToggleToOff);
    internal void SetNoToggleToOff(bool value) => SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), FieldFlags.NoToggleToOff, value));

    private protected override bool ShouldCheckFieldCurrentChar(bool shouldCheck)
    {
        // With NoToggleToOff set, a false shouldCheck yields true without asking the base.
        if (NoToggleToOff() && !shouldCheck) return true;
        return base.ShouldCheckFieldCurrentChar(shouldCheck);
    }

    internal override Annotation CreateFrom(BoundingBox2 source)
    {
        return Create(source);
    }
}
