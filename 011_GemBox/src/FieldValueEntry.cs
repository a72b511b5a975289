/*
 * Wraps a PDF dictionary that can hold a line width, a border style name and a dash array. Each
 * entry is addressed by a VersionedName key that the static constructor builds once. The static
 * constructor also registers a factory so that dictionaries can be wrapped as this type, and every
 * wrapper links itself back into its dictionary. The setters pass null instead of a value whenever
 * the value equals the default, and HasDefaultStyle tests for that same default state.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class FieldValueEntry : ObjectBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName widthKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName styleKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName dashKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly CellValue defaultDashPattern;

    static FieldValueEntry() {
        widthKey = new VersionedName(StringTable.bvwc(-1060729882), PdfObjectType.Number, 394, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        styleKey = new VersionedName(StringTable.bvwc(-1060729978), PdfObjectType.Name, 395, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        dashKey = new VersionedName(StringTable.bvwc(-1060730258), PdfObjectType.Array, 395, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        // The default dash pattern is built from 0 and a one-element array holding 3.
        // SetDashPattern and HasDefaultStyle compare against this value.
        defaultDashPattern = new CellValue(0d, new Double[] { 3d });

        // Registers a factory with ObjectSource so that a PdfDictionary can be wrapped as a
        // FieldValueEntry through the private constructor.
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<FieldValueEntry>(dictionary => new FieldValueEntry(dictionary)));
    }

    private FieldValueEntry(PdfDictionary dictionary) {
        lqr = dictionary;
        // Links the two objects both ways: the wrapper keeps the dictionary, and the dictionary's
        // cfcv points back at the wrapper.
        lqr.cfcv = this;
    }

    internal static FieldValueEntry Create() {
        FieldValueEntry entry = new FieldValueEntry(PdfDictionary.bika());
        // A new entry sets NoDash straight away. The dash key is therefore written unless NoDash
        // equals the default pattern.
        entry.SetDashPattern(DashPatterns.NoDash);
        return entry;
    }

    internal override ObjectSource Source {
        get { return lqr; }
    }

    [SpecialName]
    internal override PdfDictionary GetContext() {
        return lqr;
    }

    public void SetLineWidth(Double value) {
        // A width of exactly 1 is passed as null, so only a non-default width gets a NumericValue.
        lqr.bikz(widthKey, value != 1d ? NumericValue.Create(value) : null);
    }

    public void SetStyle(BorderStyle? value) {
        // A null style passes null. Otherwise the enum is mapped to its code through EnumMapper.
        lqr.bikz(styleKey, value.HasValue ? EnumMapper.ToInvCode<BorderStyle>(value.GetValueOrDefault()) : null);
    }

    public void SetDashPattern(CellValue value) {
        PdfArray array;
        if (value == defaultDashPattern) {
            array = null;
        }
        else {
            // Uses the value's own array when avds returns one, and otherwise the array from
            // PdfArray.bbxq.
            array = value.avds() ?? PdfArray.bbxq();
        }
        lqr.bikz(dashKey, array);
    }

    public Boolean HasDefaultStyle() {
        // Returns true only when lqt() is 1, lqv() has no value and lqx() equals the default dash
        // pattern. These are the same defaults the setters leave unwritten.
        if (lqt() != 1d)
            return false;
        if (lqv().HasValue)
            return false;

        return lqx() == defaultDashPattern;
    }
}
