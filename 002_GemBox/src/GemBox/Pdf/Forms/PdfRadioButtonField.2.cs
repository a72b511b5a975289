/*
 * Models a radio button as a toggle button with the Radio flag set, and newly created fields also
 * get NoToggleToOff. The selected button is identified by a name that is read through boaf and
 * written through boag, exposed as Choice. The RadiosInUnison flag decides the result of
 * __nb65392e209716e33111d9f3e. NoToggleToOff decides whether __nd789177d12d1d4966928c986 passes a
 * turn-off request on to the base toggle logic.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents a radio button form field (PDF 32000-2:2020, 12.5.6.12).
/// </summary>
public sealed class PdfRadioButtonField : PdfToggleButtonField
{
    static PdfRadioButtonField() {
        PdfBasicCollection.boqm(gzk.bfzp<PdfRadioButtonField>((PdfDictionary dictionary) => {
            return new PdfRadioButtonField(dictionary);
        }));
    }
    internal PdfRadioButtonField(PdfDictionary dictionary) : base(dictionary) {
    }
    internal static PdfRadioButtonField bnpw(PdfRectangle rectangle) {
        PdfRadioButtonField field = new PdfRadioButtonField(PdfDictionary.Create());
        field.__n590e1dcde69cd120ae7cdc8e(rectangle);
        return field;
    }
    private protected override void __n590e1dcde69cd120ae7cdc8e(PdfRectangle rectangle) {
        base.__n590e1dcde69cd120ae7cdc8e(rectangle);
        // The flags are set after base initialisation, each read from and written back to the
        // current flags, so they add to whatever that step wrote.
        bnki(ag.iar(bnkh(), gqp.Radio, true));
        bnpy(true);
    }
    /// <summary>
    /// Gets a field type.
    /// </summary>
    public override PdfFieldType FieldType {
        get {
            return PdfFieldType.RadioButton;
        }
    }
    /// <summary>
    /// Gets or sets a name used for selecting radio button annotation.
    /// </summary>
    public string Choice {
        get {
            return boaf()?.ToString();
        }
        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set {
            // Null and empty strings are rejected, and an unchanged name skips the write.
            if (string.IsNullOrEmpty(value)) {
                throw new ArgumentException("Value must be a non-null string.");
            }
            if (value != Choice) {
                boag(PdfName.Create(value));
            }
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether it is possible to deselect all radio buttons in the control group.
    /// </summary>
    public bool SelectedInUnison {
        get {
            return ag.iaq(bnkh(), gqp.RadiosInUnison);
        }
        set {
            if (SelectedInUnison != value) {
                bnki(ag.iar(bnkh(), gqp.RadiosInUnison, value));
                // The flag is written first, so boaj runs with the current choice under the new
                // setting.
                boaj(boaf());
            }
        }
    }
    [SpecialName]
    private protected override bool __nb65392e209716e33111d9f3e() {
        return !SelectedInUnison;
    }
    internal bool bnpx() {
        return ag.iaq(bnkh(), gqp.NoToggleToOff);
    }
    internal void bnpy(bool value) {
        bnki(ag.iar(bnkh(), gqp.NoToggleToOff, value));
    }
    private protected override bool __nd789177d12d1d4966928c986(bool value) {
        // This is equivalent to bnpx() && !value. With NoToggleToOff set, a false request returns
        // true without reaching the base; every other case defers to the base.
        if (!(!bnpx() | value)) {
            return true;
        }
        return base.__nd789177d12d1d4966928c986(value);
    }
    internal override PdfAnnotation __n054a7acf0d86d65017217007(PdfRectangle rectangle) {
        return bnpw(rectangle);
    }
}
