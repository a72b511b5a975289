/*
 * Base class for two-state form fields whose value is carried by the widget's appearance state
 * names. The appearance object is created lazily and cached. Value turns the stored value name
 * into an export value, looking it up by index in the optional Opt array when the name is an
 * integer. Checked compares the appearance's on state with its current state. Copying a field
 * transfers the raw value first and the checked state after it.
 */
namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Represents a form field that has two states and can be toggled between them.
/// </summary>
/// <remarks><see cref="PdfField"/> is a base class for all form field classes.</remarks>
public abstract partial class PdfToggleButtonField : PdfField
{
    /// <summary>
    /// Opt is an optional array whose string items serve as export values. It is added to
    /// LoadEntries so it is read together with the field.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntry OptEntry = new PdfEntry("Opt", PdfObjectTypes.Array, 440, PdfVersion.PDF_1_0, PdfRequired.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfArrayEntry OptArrayEntry = new PdfArrayEntry(PdfObjectTypes.String, 440, PdfRequired.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfToggleButtonAppearance? appearance;

    private protected PdfToggleButtonField(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    private protected abstract bool SetCheckedInternalCore();

    private protected override void FillApDict(PdfRectangle widgetRect)
    {
        // After the base fills the appearance dictionary, the field is marked as a button kind.
        base.FillApDict(widgetRect);
        this.SetF(PdfFieldKind.Button);
    }

    /// <summary>
    /// Gets the appearance of the field.
    /// </summary>
    public new PdfToggleButtonAppearance Appearance => this.appearance ??= new(this);
    private protected sealed override PdfAppearance AppearanceCore => this.Appearance;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected sealed override object? InternalAcroFormValue
    {
        get => this.Value;
        set => this.Value = (string?)value;
    }

    /// <summary>
    /// Gets or sets the actual value assigned to the form field.
    /// </summary>
    public string? Value
    {
        get => this.GetValueAppearanceState(new PdfAppearanceState(base.InternalAcroFormValue as PdfName))?.ToString();
        set => this.SetValueCore(value);
    }

    /// <summary>
    /// Gets or sets whether the field is checked.
    /// </summary>
    public bool Checked
    {
        // The field is checked when the appearance's current state equals its on state. A widget
        // with no on state compares AsOff with the current state.
        get => this.Appearance.GetValueAppearanceState() == this.Appearance.State;
        set
        {
            // SetCheckedInternalCore returns true when nothing is left to do, which by default
            // means the field already has the requested value. Otherwise the state is set to the
            // appearance's on-state name, or to AsOff.
            if (!this.SetCheckedInternalCore(value))
                this.SetValueAppearanceState(value ? this.Appearance.GetValueAppearanceState() : PdfAppearanceState.AsOff);
        }
    }

    /// <summary>
    /// Gets or sets whether the field is required.
    /// </summary>
    public bool Required
    {
        get => this.Flags.GetFlag(PdfFieldFlags.Required);
        set => this.SetF(this.Flags.SetFlag(PdfFieldFlags.Required, value));
    }

    internal PdfArray? GetAcroOptArray()
    {
        return (PdfArray?)this.GetValue(OptEntry);
    }

    internal void SetAcroOptArray(PdfArray? value)
    {
        this.GetDictionary().Set(OptEntry, value?.CloningContext(false));
    }

    internal PdfBasicValue? GetOptAcroValue()
    {
        return this.GetValueAppearanceState(this.Appearance.GetValueAppearanceState());
    }

    internal void SetOptAcroValue(PdfBasicValue? value)
    {
        this.SetRawValue(value);
    }

    private protected virtual bool SetCheckedInternalCore(bool value)
    {
        return value == this.Checked;
    }

    /// <summary>
    /// Maps an appearance state to an export value. A resetting state gives null. With no Opt
    /// array, or when the name is not a valid index, it gives state.OtherValue; otherwise it gives
    /// the Opt string. With Opt ["Yes", "No"], state "1" gives "No" and state "5" gives its
    /// OtherValue.
    /// </summary>
    private PdfBasicValue? GetValueAppearanceState(PdfAppearanceState state)
    {
        if (state.ResetsState())
            return null;

        var opt = this.GetAcroOptArray();
        if (opt is null)
            return state.OtherValue;

        if (int.TryParse(state.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var index)
            && index >= 0 && index < opt.Count
            && opt.GetIndirect(index, OptArrayEntry) is PdfString value)
            return value;

        return state.OtherValue;
    }

    private protected override IEnumerable<PdfEntry> LoadEntries
    {
        get
        {
            foreach (var entry in base.LoadEntries)
                yield return entry;
            yield return OptEntry;
        }
    }

    private void BaseSetCheckedInternalCore(PdfToggleButtonField field)
    {
        // The raw value is copied before Checked, so the checked state is applied on top of the
        // copied value.
        this.SetOptAcroValue(field.GetOptAcroValue());
        this.Checked = field.Checked;
    }

    internal override void CopyCore(PdfField field)
    {
        base.CopyCore(field);
        // The cast requires the source field to be a toggle button field.
        this.BaseSetCheckedInternalCore((PdfToggleButtonField)field);
    }
}
