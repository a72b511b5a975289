/*
 * Adapts an IGraphicsStyle: getters read straight through and setters check their input before
 * writing. Mode must be 0 or 1, Date must not be null, Scale must be above zero and Opacity must
 * lie in [0, 1]. Border, fill, stroke and shadow values pass through dnl.anrp together with the
 * style before they are stored. The static CopyColorSpace methods move the extended graphics state
 * from one style to another.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using static RangeFormatter;

internal sealed class SettingsAdapter {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IGraphicsStyle style;

    internal SettingsAdapter(IGraphicsStyle style) {
        this.style = style;
    }

    public bool IsEnabled() {
        return style.__n824fc33800bde8a579a1154c();
    }

    public void SetEnabled(bool value) {
        style.__na2a3be0059874389b90a82d7(value);
    }

    public bool IsLocked() {
        return style.__ncabe40a9bc8cec31c91d7cb0();
    }

    public void SetLocked(bool value) {
        style.__n72c709ded3574b62f4b32d63(value);
    }

    public int GetMode() {
        return style.__n0e17b57a47a484ce5b73b612();
    }

    public void SetMode(int value) {
        var target = style;

        // Any other value, such as 2, throws ArgumentException.
        if (value != 0 && value != 1) {
            throw new ArgumentException(bqkt(0, 1), StringTable.bvwc(-1061096638));
        }

        target.__nf541d245edc42653992cb54e(value);
    }

    public PdfValue GetBorder() {
        return style.__nb2873d6af35169956c6bbc19();
    }

    public void SetBorder(PdfValue value) {
        // The value is stored as converted by dnl.anrp for this style, so GetBorder may not return
        // the same object that was passed in.
        style.__n47287814407232ad7dbb91e7(dnl.anrp(value, style));
    }

    public PdfValue GetFill() {
        return style.__n618007338dff71189537b371();
    }

    public void SetFill(PdfValue value) {
        style.__n4ccafcf991e6182ed27ff89c(dnl.anrp(value, style));
    }

    public PdfValue GetStroke() {
        return style.__n70a0d390a3ee833ae6fc7b85();
    }

    public void SetStroke(PdfValue value) {
        style.__n7e09cfca92e014b4a4567225(dnl.anrp(value, style));
    }

    public PdfValue GetShadow() {
        return style.__n6ed9d694435bfe6ab17dfc04();
    }

    public void SetShadow(PdfValue value) {
        style.__nc9fc0528f299ad1e90fcc0fe(dnl.anrp(value, style));
    }

    public Point4? GetDate() {
        return style.__nf871544020a2904c5b24249b();
    }

    /// <summary>
    /// DisallowNull only guides nullable analysis, so the runtime null check is still needed.
    /// </summary>
    public void SetDate([DisallowNull] Point4? value) {
        var target = style;

        if (value == null) {
            throw new ArgumentNullException(StringTable.bvwc(-1061096619));
        }
        target.__nf0aca599eb9e9fe49dc68316(value);
    }

    public double GetScale() {
        return style.__n9e32e47eb671ee335a558257();
    }

    public void SetScale(double value) {
        var target = style;

        // The test is written as !(x > 0), so zero, negative values and a NaN result all throw.
        if (!(NumericValue.ValidateDouble(value) > 0d)) {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061096280), value, StringTable.bvwc(-1061096285));
        }

        target.__n464156743b2b22ed822234b9(value);
    }

    public double GetOpacity() {
        return style.__n15a22c9ab593657f7fe97f4d();
    }

    public void SetOpacity(double value) {
        var target = style;

        // Both comparisons are false for NaN, so NaN is rejected. For example, 1 is accepted and
        // 1.5 throws.
        if (!(NumericValue.ValidateDouble(value) >= 0d) || !(value <= 1d)) {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061096303), value, bqkw(0, 1));
        }

        target.__n5fe36433f859adc5b901f9c0(value);
    }

    #region Internal members

    internal static void CopyColorSpace(IGraphicsStyle target, IGraphicsStyle? source) {
        ExtendedGraphicsState state;

        // A null source resets the target to ExtendedGraphicsState.Default. Within one document,
        // the source's state is resolved with ResolveDeviceDependent. Across documents, it is
        // cloned with a link that the target document creates to the source document.
        if (source != null) {
            var targetDocument = target.__nad47f55cc4c8fab9f0171954();
            var sourceDocument = source.__nad47f55cc4c8fab9f0171954();

            if (!ReferenceEquals(targetDocument, sourceDocument)) {
                state = source.__n833c2e2fcc9d695c43fb4c41().bdap().CloneWith(targetDocument.CreateLink(sourceDocument));
            } else {
                state = GraphicsStateExtensions.ResolveDeviceDependent(source);
            }
        }
        else {
            state = ExtendedGraphicsState.Default;
        }

        target.__n171c6bc07da77fa95c794520(state);
    }

    internal static void CopyColorSpace(IGraphicsStyle target, SettingsAdapter? source) {
        // A null adapter also leads to the default state.
        CopyColorSpace(target, source != null ? source.style : null);
    }

    #endregion Internal members
}
