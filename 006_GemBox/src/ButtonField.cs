/*
 * Implements the button kind of form field on top of a PDF field dictionary. A lazily created
 * ToggleControl supplies both the active key and the current appearance state, and the field
 * counts as checked when the two match. An optional inheritable option array can turn a numeric
 * state name into the option string at that index. The required flag is stored in the shared field
 * flags, and copying state moves the selected value first and then the checked flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

internal abstract partial class ButtonField : FormFieldBase
{
    /// <summary>
    /// Created on first use by GetButtonState and then cached, so every later call, including both
    /// calls inside IsChecked, reads the same ToggleControl.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ToggleControl buttonState;

    private protected abstract bool IsButtonKind();

    private protected ButtonField(PdfDictionary dictionary) : base(dictionary)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor Options = new PdfKeyDescriptor(ResourceStrings.GetString(-1864713007), PdfObjectType2.Array, 0x1b8, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper OptionEntry = new RequirementWrapper(PdfObjectType2.String, 0x1b8, PdfRequirement.Required);
    /// <summary>
    /// Runs the base step first and then sets the field type to Button.
    /// </summary>
    private protected override void __n261a26a857acbe9fc60148c4(BoundingBox2 depth)
    {
        base.__n261a26a857acbe9fc60148c4(depth);
        SetFieldType(FormFieldType.Button);
    }

    public ToggleControl GetButtonState()
    {
        return buttonState ?? (buttonState = new ToggleControl(this));
    }

    private protected sealed override AnnotationBase2 GetActionCore()
    {
        return GetButtonState();
    }

    private protected sealed override object ValueObject
    {
        get { return ValueText; }
        set { ValueText = (string)value; }
    }

    /// <summary>
    /// Wraps the stored base value as an Appearance and sends it through ResolveOptionValue. The
    /// result is null when that lookup gives null.
    /// </summary>
    public string ValueText => ResolveOptionValue(new Appearance(base.ValueObject as Utf8Sequence))?.ToString();

    public bool IsChecked()
    {
        return GetButtonState().GetActiveKey() == GetButtonState().GetAppearanceState();
    }

    public void SetChecked(bool value)
    {
        // Calls crho only when the requested state differs from the current one, so setting a
        // field to the state it already has changes nothing. True passes the active key and false
        // passes Appearance.aaax.
        if (MatchesCheckedState(value) == false)
            crho(value ? GetButtonState().GetActiveKey() : Appearance.aaax);
    }

    public bool IsRequired()
    {
        return EnumFlagExtensions.HasAllFlags(GetFieldFlags(), btk.Required);
    }

    public void SetRequired(bool value)
    {
        SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), btk.Required, value));
    }

    internal PdfArray GetOptions()
    {
        return (PdfArray)FindInheritedValue(Options);
    }

    internal void SetOptions(PdfArray value)
    {
        ResolveDictionary().SetInheritableValue(Options, value?.cpuf(false));
    }

    internal NumberBase GetSelectedValue()
    {
        return ResolveOptionValue(GetButtonState().GetActiveKey());
    }

    internal void SetSelectedValue(NumberBase value)
    {
        crhp(value);
    }

    /// <summary>
    /// Virtual, so a subclass can change what "already in this state" means for SetChecked.
    /// </summary>
    private protected virtual bool MatchesCheckedState(bool value) => value == IsChecked();

    private NumberBase ResolveOptionValue(Appearance stateName)
    {
        // Returns null when aaaz reports true for the state name.
        if (stateName.aaaz())
            return null;

        // With no option array, the state name's own aaay value is used unchanged.
        var options = GetOptions();
        if (options == null)
            return stateName.aaay;

        int index;
        // The state name must parse as an invariant integer that lies inside the array. For
        // example, "1" with three options returns entry 1 if it is a ByteSequence. "5" or "-1"
        // with three options falls through to the aaay fallback.
        if (int.TryParse(stateName.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < options.Count)
        {
            ByteSequence optionString = options.cdlk(index, OptionEntry) as ByteSequence;
            if (optionString != null)
                return optionString;
        }

        return stateName.aaay;
    }

    /// <summary>
    /// Yields the base keys first and then Options, so options are looked up through the
    /// inheritance chain like the other inheritable keys.
    /// </summary>
    private protected override System.Collections.Generic.IEnumerable<PdfKeyDescriptor> GetInheritableKeys()
    {
        foreach (var property in base.GetInheritableKeys())
            yield return property;

        yield return Options;
    }

    private void CopyStateFrom(ButtonField from)
    {
        // The selected value is copied before the checked flag.
        SetSelectedValue(from.GetSelectedValue());
        SetChecked(from.IsChecked());
    }

    internal override void CopyStateFrom(FormFieldBase from)
    {
        base.OnCopied(from);
        // The cast throws InvalidCastException when the source is a form field that is not a
        // ButtonField.
        CopyStateFrom((ButtonField)from);
    }
}
