/*
 * Keeps the content format data of PDF content elements in step with what is written to a content
 * stream, using extension methods on IPdfContentFormatDataProvider. Every setter compares a
 * requested value with the provider's current fill, stroke, text, device-independent or
 * device-dependent section and edits only on a real change or a newly set entry flag. Edits go
 * through a copy-on-write step that clones sealed data before touching it. The Cache helpers swap
 * unsealed data for the result of the document's format cache. WriteContentFormat uses the
 * setters' boolean results to decide what to emit, either as content operators or as entries of
 * one shared, deduplicated graphics state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.GraphicsStateEntries;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

static class PdfFormatHelper
{
    /// <summary>
    /// Lookup from each entry's EntryInfo.Key to the object that knows how to apply that graphics
    /// state entry to a provider; SetGraphicsStateEntries reads it. ToDictionary throws on
    /// duplicate keys, so adding a second instance with an existing key makes this type fail to
    /// initialize.
    /// </summary>
    internal static readonly IDictionary<PdfName, IPdfGraphicsStateEntryInfo>
        graphicsStateEntries = new IPdfGraphicsStateEntryInfo[] {
            new LW(), new LC(), new LJ(), new ML(), new D(), new RI(), new OP(), new op(),
            new OPM(), new Font(), new BG(), new BG2(), new UCR(), new UCR2(), new TR(), new TR2(),
            new HT(), new FL(), new SM(), new SA(), new BM(), new SMask(), new CA(), new ca(),
            new AIS(), new TK(), new UseBlackPTComp(), new HTO(),
        }
        .ToDictionary(entry => entry.EntryInfo.Key, entry => entry);

    /// <summary>
    /// Sealed format data is left alone. Unsealed data is handed to the document's format cache,
    /// and the provider's field is replaced with whatever the cache returns, so equal data can end
    /// up shared between providers.
    /// </summary>
    public static void CacheFormatData(this IPdfContentFormatDataProvider provider)
    {
        var formatData = provider.FormatData;
        if (!formatData.IsSealed)
            provider.SetFormatDataField(provider.Document.formatCache.GetOrAdd(formatData));
    }

    /// <summary>
    /// Same check as the overload above, but it works on a caller-owned field and a caller-supplied
    /// cache, for callers whose data is not held in provider.FormatData or that use another cache
    /// than the document's.
    /// </summary>
    public static void CacheFormatData(
        this IPdfContentFormatDataProvider provider,
        ref PdfContentFormatData formatDataField,
        PdfFormatDataCache formatCache)
    {
        if (!formatDataField.IsSealed)
            formatDataField = formatCache.GetOrAdd(formatDataField);
    }

    /// <summary>
    /// Ref-field variant bound to the document's cache. WriteContentFormat uses it on the element's
    /// data before comparing it by reference with the provider's data.
    /// </summary>
    public static void CacheFormatData(
        this IPdfContentFormatDataProvider provider,
        ref PdfContentFormatData formatDataField)
    {
        if (!formatDataField.IsSealed)
            formatDataField = provider.Document.formatCache.GetOrAdd(formatDataField);
    }

    /// <summary>
    /// Returns the field unchanged when it is already sealed. Otherwise it stores the cache's
    /// result into the field and returns that same instance, so later calls take the fast path.
    /// </summary>
    public static PdfContentFormatData GetCachedFormatData(
        this IPdfContentFormatDataProvider provider,
        ref PdfContentFormatData formatDataField)
    {
        if (formatDataField.IsSealed)
            return formatDataField;

        return formatDataField = provider.Document.formatCache.GetOrAdd(formatDataField);
    }

    /// <summary>
    /// Caches only the fill section and writes the cached instance back into
    /// provider.FormatData.Fill, so the provider and the caller hold the same object afterwards.
    /// The stroke, text, device-independent and device-dependent getters below follow the same
    /// steps for their sections.
    /// </summary>
    public static PdfFillFormatData GetCachedFillFormatData(
        this IPdfContentFormatDataProvider provider)
    {
        var fill = provider.FormatData.Fill;
        if (fill.IsSealed)
            return fill;

        // The chained assignment updates the local and the provider in one step, so the returned
        // value is the instance now stored on the provider.
        provider.FormatData.Fill = fill = provider.Document.formatCache.GetOrAdd(fill);
        return fill;
    }

    public static PdfStrokeFormatData GetCachedStrokeFormatData(
        this IPdfContentFormatDataProvider provider)
    {
        var stroke = provider.FormatData.Stroke;
        if (stroke.IsSealed)
            return stroke;

        provider.FormatData.Stroke = stroke = provider.Document.formatCache.GetOrAdd(stroke);
        return stroke;
    }

    public static PdfTextFormatData GetCachedTextFormatData(
        this IPdfContentFormatDataProvider provider)
    {
        var text = provider.FormatData.Text;
        if (text.IsSealed)
            return text;

        provider.FormatData.Text = text = provider.Document.formatCache.GetOrAdd(text);
        return text;
    }

    public static PdfDeviceIndependentFormatData GetCachedDeviceIndependentFormatData(
        this IPdfContentFormatDataProvider provider)
    {
        var deviceIndependent = provider.FormatData.DeviceIndependent;
        if (deviceIndependent.IsSealed)
            return deviceIndependent;

        provider.FormatData.DeviceIndependent =
            deviceIndependent = provider.Document.formatCache.GetOrAdd(deviceIndependent);
        return deviceIndependent;
    }

    public static PdfDeviceDependentFormatData GetCachedDeviceDependentFormatData(
        this IPdfContentFormatDataProvider provider)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;
        if (deviceDependent.IsSealed)
            return deviceDependent;

        provider.FormatData.DeviceDependent =
            deviceDependent = provider.Document.formatCache.GetOrAdd(deviceDependent);
        return deviceDependent;
    }

    /// <summary>
    /// Assigns a whole format data object to a caller-owned field. It returns false and does
    /// nothing when the new value equals the current one by ==. Otherwise it stores the value and
    /// returns true.
    /// </summary>
    public static bool SetFormatData(
        this IPdfContentFormatDataProvider provider,
        ref PdfContentFormatData field,
        PdfContentFormatData value)
    {
        if (field == value)
            return false;

        field = value;
        // Unsealed data is not shared yet, so the provider is queued on the document's format
        // cache through Enqueue. Sealed data needs no such registration.
        if (!value.IsSealed)
            provider.Document.formatCache.Enqueue(provider);

        return true;
    }

    /// <summary>
    /// Replaces the provider's whole fill section. When the provider's AlphaSource flag is on, the
    /// stored alpha is inverted first; for example, an incoming alpha of 0.25 is kept as 0.75, and
    /// an alpha of 1 is kept as 0.
    /// </summary>
    public static void SetFillData(
        this IPdfContentFormatDataProvider provider,
        PdfFillFormatData value)
    {
        if (provider.FormatData.DeviceIndependent.AlphaSource) {
            // Copy only when alpha change is needed because the format data may be sealed.
            if (value.IsSealed)
                value = value.Clone();

            // The inversion changes the object it is given. Without the clone above, a sealed and
            // possibly shared fill instance would be altered for every holder.
            value.Alpha = 1 - value.Alpha;
        }

        // The assignment goes through GetEditableFormatData so that a sealed container is cloned
        // before its Fill reference is replaced. An equal fill causes no clone at all.
        if (provider.FormatData.Fill != value)
            provider.GetEditableFormatData().Fill = value;
    }

    /// <summary>
    /// Returns true when it changed something: a new space, an existing space whose value is no
    /// longer initial, or a Color entry flag that was not yet set. If the space is unchanged, the
    /// value is initial and the flag is already set or not requested, it returns false and makes no
    /// copy.
    /// </summary>
    public static bool SetFillColorSpace(
        this IPdfContentFormatDataProvider provider,
        PdfColorSpace value,
        bool isEntrySet = true)
    {
        var fill = provider.FormatData.Fill;

        if (fill.ColorSpace != value) {
            fill = provider.GetEditableFillFormatData();
            fill.ColorSpace = value;

            // When color space changes color value must be initialized because it can have a
            // different number of components.
            fill.ColorValue = value.InitialValue;

            return true;
        }

        if (!fill.IsColorValueInitial) { // Equal color space.

            // Color value has been changed so it must be set back to initial.
            provider.GetEditableFillFormatData().ColorValue = value.InitialValue;
            return true;
        }

        // isEntrySet lets a caller mark the Color entry as explicitly set even though space and
        // value already match. WriteFillFormat passes the element's own flag here so the flag
        // carries over.
        if (isEntrySet && fill.IsNotSet(PdfFillFormatData.Entries.Color)) { // Equal color space and value.

            // Color must be set.
            provider.GetEditableFillFormatData().Set(PdfFillFormatData.Entries.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares color values with Equals, not by reference. It leaves the color space alone, so the
    /// caller must make sure the value has the number of components the current space expects.
    /// </summary>
    public static bool SetFillColorValue(
        this IPdfContentFormatDataProvider provider,
        PdfColorValue value,
        bool isEntrySet = true)
    {
        var fill = provider.FormatData.Fill;
        if (!fill.ColorValue.Equals(value)) {
            provider.GetEditableFillFormatData().ColorValue = value;
            return true;
        }

        if (isEntrySet && fill.IsNotSet(PdfFillFormatData.Entries.Color)) { // Equal color space and value.

            // Color must be set.
            provider.GetEditableFillFormatData().Set(PdfFillFormatData.Entries.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets space and value together and reports through the out flags what changed, so the caller
    /// can emit only the needed operators. A new space stores the given value directly, without
    /// passing through InitialValue as SetFillColorSpace does.
    /// </summary>
    public static bool SetFillColor(
        this IPdfContentFormatDataProvider provider,
        PdfColorSpace colorSpace,
        PdfColorValue colorValue,
        out bool isColorSpaceChanged,
        out bool isColorValueChanged,
        bool isEntrySet = true)
    {
        var fill = provider.FormatData.Fill;
        if (fill.ColorSpace != colorSpace) {
            fill = provider.GetEditableFillFormatData();
            fill.ColorSpace = colorSpace;
            fill.ColorValue = colorValue;

            isColorSpaceChanged = true;
            isColorValueChanged = true;
            return true;
        }

        if (!fill.ColorValue.Equals(colorValue)) { // Equal color space.
           provider.GetEditableFillFormatData().ColorValue = colorValue;

            isColorSpaceChanged = false;
            isColorValueChanged = true;
            return true;
        }

        // When only the entry flag is newly set, both out flags are reported as true. The caller
        // then writes both the space and the value, because nothing has been written for this
        // entry yet.
        if (isEntrySet && fill.IsNotSet(PdfFillFormatData.Entries.Color)) { // Equal color space and value.

            // Color must be set.
            provider.GetEditableFillFormatData().Set(PdfFillFormatData.Entries.Color);

            isColorSpaceChanged = true;
            isColorValueChanged = true;
            return true;
        }

        isColorSpaceChanged = false;
        isColorValueChanged = false;
        return false;
    }

    /// <summary>
    /// Convenience form that splits a PdfColor into its Space and Value and discards the change
    /// flags, keeping only the boolean result.
    /// </summary>
    public static bool SetFillColor(
        this IPdfContentFormatDataProvider provider,
        PdfColor value,
        bool isEntrySet = true) =>

        SetFillColor(provider, value.Space, value.Value, out _, out _, isEntrySet);

    /// <summary>
    /// Same change-or-flag pattern as the other scalar setters, applied to the fill alpha.
    /// </summary>
    public static bool SetFillAlpha(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var fill = provider.FormatData.Fill;

        // Doubles are compared through PdfDoubleComparer.Default rather than ==, so whether two
        // near-equal alphas count as a change depends on that comparer.
        if (!PdfDoubleComparer.Default.Equals(fill.Alpha, value)) {
            provider.GetEditableFillFormatData().Alpha = value;
            return true;
        }

        if (isEntrySet && fill.IsNotSet(PdfFillFormatData.Entries.Alpha)) {
            provider.GetEditableFillFormatData().Set(PdfFillFormatData.Entries.Alpha);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke counterpart of SetFillData, with the same AlphaSource inversion. For example, an
    /// alpha of 0.4 is stored as 0.6, and a sealed instance is cloned before the inversion.
    /// </summary>
    public static void SetStrokeData(
        this IPdfContentFormatDataProvider provider,
        PdfStrokeFormatData value)
    {
        if (provider.FormatData.DeviceIndependent.AlphaSource) {
            // Copy only when alpha change is needed because the format data may be sealed.
            if (value.IsSealed)
                value = value.Clone();

            value.Alpha = 1 - value.Alpha;
        }

        if (provider.FormatData.Stroke != value)
           provider.GetEditableFormatData().Stroke = value;
    }

    /// <summary>
    /// Stroke counterpart of SetFillColorSpace. Changing the space resets the stroke color value to
    /// the new space's InitialValue, and an unchanged space with a non-initial value is reset as
    /// well.
    /// </summary>
    public static bool SetStrokeColorSpace(
        this IPdfContentFormatDataProvider provider,
        PdfColorSpace value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (stroke.ColorSpace != value) {
            stroke = provider.GetEditableStrokeFormatData();
            stroke.ColorSpace = value;

            // When color space changes color value must be initialized because it can have a
            // different number of components.
            stroke.ColorValue = value.InitialValue;

            return true;
        }

        if (!stroke.IsColorValueInitial) { // Equal color space.

            // Color value has been changed so it must be set back to initial.
            provider.GetEditableStrokeFormatData().ColorValue = value.InitialValue;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.Color)) { // Equal color space and value.

            // Color must be set.
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke counterpart of SetFillColorValue: it replaces only the value, or marks the Color
    /// entry when the value already matches.
    /// </summary>
    public static bool SetStrokeColorValue(
        this IPdfContentFormatDataProvider provider,
        PdfColorValue value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;
        if (!stroke.ColorValue.Equals(value)) {
            provider.GetEditableStrokeFormatData().ColorValue = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.Color)) { // Equal color space and value.

            // Color must be set.
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke counterpart of SetFillColor. Its out flags follow the same three cases, including
    /// both flags being true when only the entry flag is newly set.
    /// </summary>
    public static bool SetStrokeColor(
        this IPdfContentFormatDataProvider provider,
        PdfColorSpace colorSpace,
        PdfColorValue colorValue,
        out bool isColorSpaceChanged,
        out bool isColorValueChanged,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;
        if (stroke.ColorSpace != colorSpace) {
            stroke = provider.GetEditableStrokeFormatData();
            stroke.ColorSpace = colorSpace;
            stroke.ColorValue = colorValue;

            isColorSpaceChanged = true;
            isColorValueChanged = true;
            return true;
        }

        if (!stroke.ColorValue.Equals(colorValue)) { // Equal color space.
           provider.GetEditableStrokeFormatData().ColorValue = colorValue;

            isColorSpaceChanged = false;
            isColorValueChanged = true;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.Color)) { // Equal color space and value.

            // Color must be set.
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.Color);

            isColorSpaceChanged = true;
            isColorValueChanged = true;
            return true;
        }

        isColorSpaceChanged = false;
        isColorValueChanged = false;
        return false;
    }

    /// <summary>
    /// Forwards a PdfColor to the full SetStrokeColor overload and ignores the out flags.
    /// </summary>
    public static bool SetStrokeColor(
        this IPdfContentFormatDataProvider provider,
        PdfColor value,
        bool isEntrySet = true) =>

        SetStrokeColor(provider, value.Space, value.Value, out _, out _, isEntrySet);

    /// <summary>
    /// Template for the remaining scalar setters. It returns true after storing a differing value
    /// in an editable copy, or after marking a matching value's entry as set when isEntrySet asks
    /// for it. It returns false without copying when neither applies.
    /// </summary>
    public static bool SetStrokeWidth(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (!PdfDoubleComparer.Default.Equals(stroke.Width, value)) {
            provider.GetEditableStrokeFormatData().Width = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.Width)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.Width);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Enum comparison with !=. A change or a newly set LineCap flag triggers copy-on-write of the
    /// stroke section.
    /// </summary>
    public static bool SetStrokeLineCap(
        this IPdfContentFormatDataProvider provider,
        PdfLineCap value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (stroke.LineCap != value) {
            provider.GetEditableStrokeFormatData().LineCap = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.LineCap)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.LineCap);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same pattern as SetStrokeLineCap, applied to the line join.
    /// </summary>
    public static bool SetStrokeLineJoin(
        this IPdfContentFormatDataProvider provider,
        PdfLineJoin value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (stroke.LineJoin != value) {
            provider.GetEditableStrokeFormatData().LineJoin = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.LineJoin)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.LineJoin);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Miter limit is a double, so it goes through PdfDoubleComparer.Default like the width.
    /// </summary>
    public static bool SetStrokeMiterLimit(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (!PdfDoubleComparer.Default.Equals(stroke.MiterLimit, value)) {
            provider.GetEditableStrokeFormatData().MiterLimit = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.MiterLimit)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.MiterLimit);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Dash patterns are compared with the type's != operator. The result decides whether
    /// WriteStrokeFormat emits a dash operator or a graphics state entry.
    /// </summary>
    public static bool SetStrokeDashPattern(
        this IPdfContentFormatDataProvider provider,
        PdfLineDashPattern value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (stroke.DashPattern != value) {
            provider.GetEditableStrokeFormatData().DashPattern = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.DashPattern)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.DashPattern);
            return true;
        }

        return false;
    }

    /// <summary>
    /// IsAdjusted is written only as a graphics state entry, in the first pass of
    /// WriteContentFormat.
    /// </summary>
    public static bool SetStrokeIsAdjusted(
        this IPdfContentFormatDataProvider provider,
        bool value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (stroke.IsAdjusted != value) {
            provider.GetEditableStrokeFormatData().IsAdjusted = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.IsAdjusted)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.IsAdjusted);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke alpha uses the same comparer as the fill alpha. WriteStrokeFormat turns a true result
    /// into the state's CA value.
    /// </summary>
    public static bool SetStrokeAlpha(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var stroke = provider.FormatData.Stroke;

        if (!PdfDoubleComparer.Default.Equals(stroke.Alpha, value)) {
            provider.GetEditableStrokeFormatData().Alpha = value;
            return true;
        }

        if (isEntrySet && stroke.IsNotSet(PdfStrokeFormatData.Entries.Alpha)) {
            provider.GetEditableStrokeFormatData().Set(PdfStrokeFormatData.Entries.Alpha);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the fill and stroke variants, the text section is stored as given, with no
    /// AlphaSource adjustment.
    /// </summary>
    public static void SetTextData(
        this IPdfContentFormatDataProvider provider,
        PdfTextFormatData value)
    {
        if (provider.FormatData.Text != value)
            provider.GetEditableFormatData().Text = value;
    }

    /// <summary>
    /// Character spacing, word spacing, leading and rise below all follow the same
    /// double-compare-then-flag pattern.
    /// </summary>
    public static bool SetTextCharacterSpacing(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (!PdfDoubleComparer.Default.Equals(text.CharacterSpacing, value)) {
            provider.GetEditableTextFormatData().CharacterSpacing = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.CharacterSpacing)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.CharacterSpacing);
            return true;
        }

        return false;
    }

    public static bool SetTextWordSpacing(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (!PdfDoubleComparer.Default.Equals(text.WordSpacing, value)) {
            provider.GetEditableTextFormatData().WordSpacing = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.WordSpacing)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.WordSpacing);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The value is kept here as a fraction. The text writer multiplies it by 100 before passing it
    /// to the context.
    /// </summary>
    public static bool SetTextHorizontalScaling(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (!PdfDoubleComparer.Default.Equals(text.HorizontalScaling, value)) {
            provider.GetEditableTextFormatData().HorizontalScaling = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.HorizontalScaling)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.HorizontalScaling);
            return true;
        }

        return false;
    }

    public static bool SetTextLeading(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (!PdfDoubleComparer.Default.Equals(text.Leading, value)) {
            provider.GetEditableTextFormatData().Leading = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.Leading)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.Leading);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Font and size are handled together. A different font stores both the font and the given
    /// size; the same font with a different size changes only the size; a matching pair can still
    /// mark the Font entry as set.
    /// </summary>
    public static bool SetTextFont(
        this IPdfContentFormatDataProvider provider,
        PdfBasicFont font,
        double size,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;
        if (text.Font != font) {
            text = provider.GetEditableTextFormatData();
            text.Font = font;
            text.Size = size;
            return true;
        }

        if (!PdfDoubleComparer.Default.Equals(text.Size, size)) {
            provider.GetEditableTextFormatData().Size = size;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.Font)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.Font);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rendering mode is an enum compared with !=. The fill, stroke and clip helpers below all
    /// route through this setter.
    /// </summary>
    public static bool SetTextRenderingMode(
        this IPdfContentFormatDataProvider provider,
        PdfRenderingMode value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (text.RenderingMode != value) {
            provider.GetEditableTextFormatData().RenderingMode = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.RenderingMode)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.RenderingMode);
            return true;
        }

        return false;
    }

    public static bool SetTextRise(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (!PdfDoubleComparer.Default.Equals(text.Rise, value)) {
            provider.GetEditableTextFormatData().Rise = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.Rise)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.Rise);
            return true;
        }

        return false;
    }

    public static bool SetTextKnockout(
        this IPdfContentFormatDataProvider provider,
        bool value,
        bool isEntrySet = true)
    {
        var text = provider.FormatData.Text;

        if (text.Knockout != value) {
            provider.GetEditableTextFormatData().Knockout = value;
            return true;
        }

        if (isEntrySet && text.IsNotSet(PdfTextFormatData.Entries.Knockout)) {
            provider.GetEditableTextFormatData().Set(PdfTextFormatData.Entries.Knockout);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads one flag of the current rendering mode without changing anything.
    /// </summary>
    public static bool GetTextIsFilled(
        this IPdfContentFormatDataProvider provider) =>

        PdfRenderingModeHelper.IsSet(provider.FormatData.Text.RenderingMode, PdfRenderingModes.Fill);

    /// <summary>
    /// Builds the new rendering mode with PdfRenderingModeHelper.Set, turning the Fill flag on or
    /// off while keeping the other flags, and stores it through SetTextRenderingMode. The default
    /// isEntrySet of true applies and the boolean result is dropped.
    /// </summary>
    public static void SetTextIsFilled(
        this IPdfContentFormatDataProvider provider,
        bool value) =>

        SetTextRenderingMode(
            provider,
            PdfRenderingModeHelper.Set(
                provider.FormatData.Text.RenderingMode,
                PdfRenderingModes.Fill,
                value));

    /// <summary>
    /// Stroke flag counterpart of GetTextIsFilled.
    /// </summary>
    public static bool GetTextIsStroked(
        this IPdfContentFormatDataProvider provider) =>

        PdfRenderingModeHelper.IsSet(provider.FormatData.Text.RenderingMode, PdfRenderingModes.Stroke);

    /// <summary>
    /// Toggles only the Stroke flag of the rendering mode, leaving Fill and Clip as they are.
    /// </summary>
    public static void SetTextIsStroked(
        this IPdfContentFormatDataProvider provider,
        bool value) =>

        SetTextRenderingMode(
            provider,
            PdfRenderingModeHelper.Set(
                provider.FormatData.Text.RenderingMode,
                PdfRenderingModes.Stroke,
                value));

    /// <summary>
    /// Clip flag counterpart of GetTextIsFilled.
    /// </summary>
    public static bool GetTextIsClipped(
        this IPdfContentFormatDataProvider provider) =>

        PdfRenderingModeHelper.IsSet(provider.FormatData.Text.RenderingMode, PdfRenderingModes.Clip);

    /// <summary>
    /// Toggles only the Clip flag of the rendering mode through the same path.
    /// </summary>
    public static void SetTextIsClipped(
        this IPdfContentFormatDataProvider provider,
        bool value) =>

        SetTextRenderingMode(
            provider,
            PdfRenderingModeHelper.Set(
                provider.FormatData.Text.RenderingMode,
                PdfRenderingModes.Clip,
                value));

    /// <summary>
    /// Replaces the whole device-independent section. The copy-on-write clone happens only when the
    /// section actually differs.
    /// </summary>
    public static void SetDeviceIndependentData(
        this IPdfContentFormatDataProvider provider,
        PdfDeviceIndependentFormatData value)
    {
        if (provider.FormatData.DeviceIndependent != value)
            provider.GetEditableFormatData().DeviceIndependent = value;
    }

    /// <summary>
    /// The format data stores the underlying Value of the rendering intent, not the
    /// PdfColorRenderingIntent wrapper. Both the comparison and the assignment use value.Value.
    /// </summary>
    public static bool SetDeviceIndependentRenderingIntent(
        this IPdfContentFormatDataProvider provider,
        PdfColorRenderingIntent value,
        bool isEntrySet = true)
    {
        var deviceIndependent = provider.FormatData.DeviceIndependent;
        var renderingIntent = value.Value;

        if (!deviceIndependent.RenderingIntent.Equals(renderingIntent)) {
            provider.GetEditableDeviceIndependentFormatData().RenderingIntent = renderingIntent;
            return true;
        }

        if (isEntrySet &&
            deviceIndependent.IsNotSet(PdfDeviceIndependentFormatData.Entries.RenderingIntent)) {

            provider.GetEditableDeviceIndependentFormatData().Set(
                PdfDeviceIndependentFormatData.Entries.RenderingIntent);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Blend mode and soft mask are PDF objects compared with Equals. A true result makes
    /// WriteDeviceIndependentFormat copy the object into the graphics state.
    /// </summary>
    public static bool SetDeviceIndependentBlendMode(
        this IPdfContentFormatDataProvider provider,
        PdfBasicObject value,
        bool isEntrySet = true)
    {
        var deviceIndependent = provider.FormatData.DeviceIndependent;

        if (!deviceIndependent.BlendMode.Equals(value)) {
            provider.GetEditableDeviceIndependentFormatData().BlendMode = value;
            return true;
        }

        if (isEntrySet &&
            deviceIndependent.IsNotSet(PdfDeviceIndependentFormatData.Entries.BlendMode)) {

            provider.GetEditableDeviceIndependentFormatData().Set(
                PdfDeviceIndependentFormatData.Entries.BlendMode);

            return true;
        }

        return false;
    }

    public static bool SetDeviceIndependentSoftMask(
        this IPdfContentFormatDataProvider provider,
        PdfBasicObject value,
        bool isEntrySet = true)
    {
        var deviceIndependent = provider.FormatData.DeviceIndependent;

        if (!deviceIndependent.SoftMask.Equals(value)) {
            provider.GetEditableDeviceIndependentFormatData().SoftMask = value;
            return true;
        }

        if (isEntrySet && deviceIndependent.IsNotSet(PdfDeviceIndependentFormatData.Entries.SoftMask)) {
            provider.GetEditableDeviceIndependentFormatData().Set(
                PdfDeviceIndependentFormatData.Entries.SoftMask);

            return true;
        }

        return false;
    }

    /// <summary>
    /// The AlphaSource flag also changes how SetFillData and SetStrokeData store incoming alpha
    /// values.
    /// </summary>
    public static bool SetDeviceIndependentAlphaSource(
        this IPdfContentFormatDataProvider provider,
        bool value,
        bool isEntrySet = true)
    {
        var deviceIndependent = provider.FormatData.DeviceIndependent;

        if (deviceIndependent.AlphaSource != value) {
            provider.GetEditableDeviceIndependentFormatData().AlphaSource = value;
            return true;
        }

        if (isEntrySet &&
            deviceIndependent.IsNotSet(PdfDeviceIndependentFormatData.Entries.AlphaSource)) {

            provider.GetEditableDeviceIndependentFormatData().Set(
                PdfDeviceIndependentFormatData.Entries.AlphaSource);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Black point compensation is kept as a PdfName and compared with Equals.
    /// </summary>
    public static bool SetDeviceIndependentBlackPointCompensation(
        this IPdfContentFormatDataProvider provider,
        PdfName value,
        bool isEntrySet = true)
    {
        var deviceIndependent = provider.FormatData.DeviceIndependent;

        if (!deviceIndependent.BlackPointCompensation.Equals(value)) {
            provider.GetEditableDeviceIndependentFormatData().BlackPointCompensation = value;
            return true;
        }

        if (isEntrySet && deviceIndependent.IsNotSet(
            PdfDeviceIndependentFormatData.Entries.BlackPointCompensation)) {

            provider.GetEditableDeviceIndependentFormatData().Set(
                PdfDeviceIndependentFormatData.Entries.BlackPointCompensation);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces the whole device-dependent section, cloning the container only when the section
    /// differs.
    /// </summary>
    public static void SetDeviceDependentData(
        this IPdfContentFormatDataProvider provider,
        PdfDeviceDependentFormatData value)
    {
        if (provider.FormatData.DeviceDependent != value)
            provider.GetEditableFormatData().DeviceDependent = value;
    }

    /// <summary>
    /// Fill overprint is stored separately from stroke overprint. WriteDeviceDependentFormat may
    /// fold the two into one entry.
    /// </summary>
    public static bool SetDeviceDependentOverprintFill(
        this IPdfContentFormatDataProvider provider,
        bool value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (deviceDependent.OverprintFill != value) {
            provider.GetEditableDeviceDependentFormatData().OverprintFill = value;
            return true;
        }

        if (isEntrySet && deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.OverprintFill)) {
            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.OverprintFill);

            return true;
        }

        return false;
    }

    public static bool SetDeviceDependentOverprintStroke(
        this IPdfContentFormatDataProvider provider,
        bool value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (deviceDependent.OverprintStroke != value) {
            provider.GetEditableDeviceDependentFormatData().OverprintStroke = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.OverprintStroke)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.OverprintStroke);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Overprint mode is an int compared with !=. No range check is made here.
    /// </summary>
    public static bool SetDeviceDependentOverprintMode(
        this IPdfContentFormatDataProvider provider,
        int value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (deviceDependent.OverprintMode != value) {
            provider.GetEditableDeviceDependentFormatData().OverprintMode = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.OverprintMode)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.OverprintMode);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the static object.Equals, so a null current value and a null argument compare as equal
    /// without throwing. WriteDeviceDependentFormat, however, skips null inputs before calling.
    /// </summary>
    public static bool SetDeviceDependentBlackGeneration(
        this IPdfContentFormatDataProvider provider,
        PdfBasicObject value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (!Equals(deviceDependent.BlackGeneration, value)) {
            provider.GetEditableDeviceDependentFormatData().BlackGeneration = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.BlackGeneration)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.BlackGeneration);

            return true;
        }

        return false;
    }

    public static bool SetDeviceDependentUndercolorRemoval(
        this IPdfContentFormatDataProvider provider,
        PdfBasicObject value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (!Equals(deviceDependent.UndercolorRemoval, value)) {
            provider.GetEditableDeviceDependentFormatData().UndercolorRemoval = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.UndercolorRemoval)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.UndercolorRemoval);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same null-tolerant Equals pattern as black generation, for the transfer object.
    /// </summary>
    public static bool SetDeviceDependentTransfer(
        this IPdfContentFormatDataProvider provider,
        PdfBasicObject value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (!Equals(deviceDependent.Transfer, value)) {
            provider.GetEditableDeviceDependentFormatData().Transfer = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.Transfer)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.Transfer);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same pattern for the halftone object.
    /// </summary>
    public static bool SetDeviceDependentHalftone(
        this IPdfContentFormatDataProvider provider,
        PdfBasicObject value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (!Equals(deviceDependent.Halftone, value)) {
            provider.GetEditableDeviceDependentFormatData().Halftone = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.Halftone)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.Halftone);

            return true;
        }

        return false;
    }

    /// <summary>
    /// The origin is compared with !=. The writer passes in only a non-null origin.
    /// </summary>
    public static bool SetDeviceDependentHalftoneOrigin(
        this IPdfContentFormatDataProvider provider,
        PdfPoint value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (deviceDependent.HalftoneOrigin != value) {
            provider.GetEditableDeviceDependentFormatData().HalftoneOrigin = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.HalftoneOrigin)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.HalftoneOrigin);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Flatness is a double and can end up as either an operator or a state entry.
    /// </summary>
    public static bool SetDeviceDependentFlatness(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (!PdfDoubleComparer.Default.Equals(deviceDependent.Flatness, value)) {
            provider.GetEditableDeviceDependentFormatData().Flatness = value;
            return true;
        }

        if (isEntrySet && deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.Flatness)) {
            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.Flatness);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Smoothness is a double. The writer skips NaN before it reaches this setter.
    /// </summary>
    public static bool SetDeviceDependentSmoothness(
        this IPdfContentFormatDataProvider provider,
        double value,
        bool isEntrySet = true)
    {
        var deviceDependent = provider.FormatData.DeviceDependent;

        if (!PdfDoubleComparer.Default.Equals(deviceDependent.Smoothness, value)) {
            provider.GetEditableDeviceDependentFormatData().Smoothness = value;
            return true;
        }

        if (isEntrySet &&
            deviceDependent.IsNotSet(PdfDeviceDependentFormatData.Entries.Smoothness)) {

            provider.GetEditableDeviceDependentFormatData().Set(
                PdfDeviceDependentFormatData.Entries.Smoothness);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Brings the provider's format data in line with the element's data for the requested sections
    /// and writes the needed output. The first pass gathers entries that can only be expressed in a
    /// graphics state, creating that state lazily. The second pass writes entries that have
    /// operators, either directly or into that state. The finished state is deduplicated and set on
    /// the context once.
    /// </summary>
    public static void WriteContentFormat(
        this IPdfContentFormatDataProvider provider,
        PdfContentFormatTypes formatTypes,
        ref PdfContentFormatData elementFormatData,
        IPdfContentContext context,
        bool preferOperators,
        IDictionary<PdfGraphicsState, PdfGraphicsState> graphicsStateCache)
    {
        // Nothing is requested, so the element's data is not even cached.
        if (formatTypes == PdfContentFormatTypes.None)
            return;

        // Caching first lets equal data become the same instance, so the reference check below can
        // skip all work for elements whose format matches the provider's.
        provider.CacheFormatData(ref elementFormatData);

        var formatData = provider.FormatData;
        if (ReferenceEquals(elementFormatData, formatData))
            return;

        // This method writes FormatData to provider without resetting it.
        PdfGraphicsState graphicsState = null;

        // A section equal to the provider's is cleared from formatTypes so the second pass skips
        // it too. When Fill is not requested but Opacity is and the alphas differ by !=, only the
        // fill alpha is written, because it has no operator of its own.
        if (formatTypes.IsSet(PdfContentFormatTypes.Fill)) {
            if (elementFormatData.Fill != formatData.Fill)
                provider.WriteFillFormat(elementFormatData.Fill, ref graphicsState);
            else
                formatTypes = formatTypes.Set(PdfContentFormatTypes.Fill, false);
        }
        else if (formatTypes.IsSet(PdfContentFormatTypes.Opacity) &&
            elementFormatData.Fill.Alpha != formatData.Fill.Alpha) {

            // Optimized operator for setting alpha is not available.
            provider.WriteFillFormat(elementFormatData.Fill, ref graphicsState);
        }

        // Stroke's graphics-state-only entries are alpha and the adjustment flag. Clearing the
        // type here keeps the second pass from writing its color and line entries again.
        if (formatTypes.IsSet(PdfContentFormatTypes.Stroke)) {
            if (elementFormatData.Stroke != formatData.Stroke)
                provider.WriteStrokeFormat(elementFormatData.Stroke, ref graphicsState);
            else
                formatTypes = formatTypes.Set(PdfContentFormatTypes.Stroke, false);
        }

        // Text contributes only knockout to the graphics state. The remaining text entries are
        // handled in the second pass.
        if (formatTypes.IsSet(PdfContentFormatTypes.Text)) {
            if (elementFormatData.Text != formatData.Text)
                provider.WriteTextFormat(elementFormatData.Text, ref graphicsState);
            else
                formatTypes = formatTypes.Set(PdfContentFormatTypes.Text, false);
        }

        // Blend mode, soft mask, alpha source and black point compensation are gathered here.
        // Rendering intent waits for the second pass.
        if (formatTypes.IsSet(PdfContentFormatTypes.DeviceIndependent)) {
            if (elementFormatData.DeviceIndependent != formatData.DeviceIndependent)
                provider.WriteDeviceIndependentFormat(
                    elementFormatData.DeviceIndependent,
                    ref graphicsState);
            else
                formatTypes = formatTypes.Set(PdfContentFormatTypes.DeviceIndependent, false);
        }

        // Overprint, black generation, undercolor removal, transfer, halftone and smoothness go
        // into the state. Flatness waits for the second pass.
        if (formatTypes.IsSet(PdfContentFormatTypes.DeviceDependent)) {
            if (elementFormatData.DeviceDependent != formatData.DeviceDependent)
                provider.WriteDeviceDependentFormat(
                    elementFormatData.DeviceDependent,
                    ref graphicsState);
            else
                formatTypes = formatTypes.Set(PdfContentFormatTypes.DeviceDependent, false);
        }

        // The second pass runs after all first-pass calls, so graphicsState is already non-null if
        // any section needed one. Operator-capable entries can then join that state instead of
        // becoming separate operators.
        if (formatTypes.IsSet(PdfContentFormatTypes.Fill))
            provider.WriteFillFormat(elementFormatData.Fill, context);

        // Line width, cap, join, miter limit and dash pattern go into graphicsState only when it
        // exists and preferOperators is false; otherwise they are written as operators.
        if (formatTypes.IsSet(PdfContentFormatTypes.Stroke))
            provider.WriteStrokeFormat(
                elementFormatData.Stroke,
                graphicsState,
                context,
                preferOperators);

        if (formatTypes.IsSet(PdfContentFormatTypes.Text))
            provider.WriteTextFormat(
                elementFormatData.Text,
                graphicsState,
                context,
                preferOperators);

        if (formatTypes.IsSet(PdfContentFormatTypes.DeviceIndependent))
            provider.WriteDeviceIndependentFormat(
                elementFormatData.DeviceIndependent,
                graphicsState,
                context,
                preferOperators);

        if (formatTypes.IsSet(PdfContentFormatTypes.DeviceDependent))
            provider.WriteDeviceDependentFormat(
                elementFormatData.DeviceDependent,
                graphicsState,
                context,
                preferOperators);

        // The state is passed through the cache first, so equal states built for different
        // elements resolve to one instance before the context receives it.
        if (graphicsState is not null)
            context.SetGraphicsState(graphicsStateCache.GetOrAddCachedGraphicsState(graphicsState));
    }

    /// <summary>
    /// Writes the fill alpha into the state only when SetFillAlpha reports a change or a newly set
    /// flag. The element's own Alpha flag is passed as isEntrySet, so an unset flag does not force
    /// a write.
    /// </summary>
    static void WriteFillFormat(
        this IPdfContentFormatDataProvider provider,
        PdfFillFormatData fill,
        ref PdfGraphicsState graphicsState)
    {
        var alpha = fill.Alpha;
        if (provider.SetFillAlpha(alpha, fill.IsSet(PdfFillFormatData.Entries.Alpha)))
            (graphicsState ??= PdfGraphicsState.Create()).ca = alpha;
    }

    /// <summary>
    /// The two stroke entries share one lazily created state. The ??= means the first changed entry
    /// creates it and later entries reuse it.
    /// </summary>
    static void WriteStrokeFormat(
        this IPdfContentFormatDataProvider provider,
        PdfStrokeFormatData stroke,
        ref PdfGraphicsState graphicsState)
    {
        var isAdjusted = stroke.IsAdjusted;
        if (provider.SetStrokeIsAdjusted(isAdjusted, stroke.IsSet(PdfStrokeFormatData.Entries.IsAdjusted)))
            (graphicsState ??= PdfGraphicsState.Create()).SA = isAdjusted;

        var alpha = stroke.Alpha;
        if (provider.SetStrokeAlpha(alpha, stroke.IsSet(PdfStrokeFormatData.Entries.Alpha)))
            (graphicsState ??= PdfGraphicsState.Create()).CA = alpha;
    }

    /// <summary>
    /// Knockout is the only text value that goes through the graphics state in this pass.
    /// </summary>
    static void WriteTextFormat(
        this IPdfContentFormatDataProvider provider,
        PdfTextFormatData text,
        ref PdfGraphicsState graphicsState)
    {
        var knockout = text.Knockout;
        if (provider.SetTextKnockout(knockout, text.IsSet(PdfTextFormatData.Entries.Knockout)))
            (graphicsState ??= PdfGraphicsState.Create()).TK = knockout;
    }

    /// <summary>
    /// Each of the four entries is tested on its own, so a state is created only if at least one of
    /// them changed or was newly marked as set.
    /// </summary>
    static void WriteDeviceIndependentFormat(
        this IPdfContentFormatDataProvider provider,
        PdfDeviceIndependentFormatData deviceIndependent,
        ref PdfGraphicsState graphicsState)
    {
        var blendMode = deviceIndependent.BlendMode;
        if (provider.SetDeviceIndependentBlendMode(
            blendMode,
            deviceIndependent.IsSet(PdfDeviceIndependentFormatData.Entries.BlendMode)))

            (graphicsState ??= PdfGraphicsState.Create()).BM = blendMode;

        var softMask = deviceIndependent.SoftMask;
        if (provider.SetDeviceIndependentSoftMask(
            softMask,
            deviceIndependent.IsSet(PdfDeviceIndependentFormatData.Entries.SoftMask)))

            (graphicsState ??= PdfGraphicsState.Create()).SMask = softMask;

        var alphaSource = deviceIndependent.AlphaSource;
        if (provider.SetDeviceIndependentAlphaSource(
            alphaSource,
            deviceIndependent.IsSet(PdfDeviceIndependentFormatData.Entries.AlphaSource)))

            (graphicsState ??= PdfGraphicsState.Create()).AIS = alphaSource;

        var blackPointCompensation = deviceIndependent.BlackPointCompensation;
        if (provider.SetDeviceIndependentBlackPointCompensation(
            blackPointCompensation,
            deviceIndependent.IsSet(PdfDeviceIndependentFormatData.Entries.BlackPointCompensation)))

            (graphicsState ??= PdfGraphicsState.Create()).UseBlackPTComp = blackPointCompensation;
    }

    /// <summary>
    /// Object-valued entries are skipped when null, and smoothness is skipped when NaN, so absent
    /// values never reach the provider or the graphics state.
    /// </summary>
    static void WriteDeviceDependentFormat(
        this IPdfContentFormatDataProvider provider,
        PdfDeviceDependentFormatData deviceDependent,
        ref PdfGraphicsState graphicsState)
    {
        var overprintStroke = deviceDependent.OverprintStroke;
        if (provider.SetDeviceDependentOverprintStroke(
            overprintStroke,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.OverprintStroke)))

            (graphicsState ??= PdfGraphicsState.Create()).OP = overprintStroke;

        var overprintFill = deviceDependent.OverprintFill;
        if (provider.SetDeviceDependentOverprintFill(
            overprintFill,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.OverprintFill))) {

            // When fill overprint equals the stroke overprint already placed in the state, the op
            // entry is left out. If no state exists yet, graphicsState?.OP is null, so any bool
            // differs from it and op is written.
            if (overprintFill != graphicsState?.OP) // Otherwise "op" is same as "OP".
                (graphicsState ??= PdfGraphicsState.Create()).op = overprintFill;
        }

        var overprintMode = deviceDependent.OverprintMode;
        if (provider.SetDeviceDependentOverprintMode(
            overprintMode,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.OverprintMode)))

            (graphicsState ??= PdfGraphicsState.Create()).OPM = overprintMode;

        var blackGeneration = deviceDependent.BlackGeneration;
        if (blackGeneration is not null) {
            if (provider.SetDeviceDependentBlackGeneration(
                blackGeneration,
                deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.BlackGeneration))) {

                // Black generation that is not a name is cast to PdfBasicContainer and stored in
                // BG. A name goes to BG2. Undercolor removal below makes the same split between
                // UCR and UCR2.
                if (blackGeneration.ObjectType != PdfBasicObjectType.Name)
                    (graphicsState ??= PdfGraphicsState.Create()).BG = (PdfBasicContainer)blackGeneration;
                else
                    (graphicsState ??= PdfGraphicsState.Create()).BG2 = blackGeneration;
            }
        }

        var undercolorRemoval = deviceDependent.UndercolorRemoval;
        if (undercolorRemoval is not null) {
            if (provider.SetDeviceDependentUndercolorRemoval(
                undercolorRemoval,
                deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.UndercolorRemoval))) {

                if (undercolorRemoval.ObjectType != PdfBasicObjectType.Name)
                    (graphicsState ??= PdfGraphicsState.Create()).UCR = (PdfBasicContainer)undercolorRemoval;
                else
                    (graphicsState ??= PdfGraphicsState.Create()).UCR2 = undercolorRemoval;
            }
        }

        var transfer = deviceDependent.Transfer;
        if (transfer is not null) {
            if (provider.SetDeviceDependentTransfer(
                transfer,
                deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.Transfer))) {

                // A transfer value equal to PdfDeviceIndependentFormatData.DefaultName is stored
                // in TR2; any other value goes to TR.
                if (!Equals(transfer, PdfDeviceIndependentFormatData.DefaultName))
                    (graphicsState ??= PdfGraphicsState.Create()).TR = transfer;
                else
                    (graphicsState ??= PdfGraphicsState.Create()).TR2 = transfer;
            }
        }

        var halftone = deviceDependent.Halftone;
        // The null check comes first, so the halftone setter, and with it the provider update,
        // runs only for a present halftone.
        if (halftone is not null && provider.SetDeviceDependentHalftone(
            halftone,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.Halftone)))

            (graphicsState ??= PdfGraphicsState.Create()).HT = halftone;

        var halftoneOrigin = deviceDependent.HalftoneOrigin;
        // HalftoneOrigin is nullable. The setter receives the unwrapped point, while the state
        // receives the nullable value itself.
        if (halftoneOrigin is not null && provider.SetDeviceDependentHalftoneOrigin(
            halftoneOrigin.Value,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.HalftoneOrigin)))

            (graphicsState ??= PdfGraphicsState.Create()).HTO = halftoneOrigin;
            
        var smoothness = deviceDependent.Smoothness;
        // A NaN smoothness is taken to mean the value is absent, so neither the provider nor the
        // state changes.
        if (!double.IsNaN(smoothness) && provider.SetDeviceDependentSmoothness(
            smoothness,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.Smoothness)))

            (graphicsState ??= PdfGraphicsState.Create()).SM = smoothness;            
    }

    /// <summary>
    /// Color has an operator, so it is always written through the context. The change flags from
    /// SetFillColor let the color space emit only the parts that changed.
    /// </summary>
    static void WriteFillFormat(
        this IPdfContentFormatDataProvider provider,
        PdfFillFormatData fill,
        IPdfContentContext context)
    {
        var colorSpace = fill.ColorSpace;
        var colorValue = fill.ColorValue;

        if (provider.SetFillColor(
            colorSpace,
            colorValue,
            out var isColorSpaceChanged,
            out var isColorValueChanged,
            fill.IsSet(PdfFillFormatData.Entries.Color)))

            colorSpace.SetFillColor(context, isColorSpaceChanged, isColorValueChanged, colorValue);
    }

    /// <summary>
    /// Color is written as an operator. Each line entry below goes into the shared graphics state
    /// only if one already exists and preferOperators is false, which avoids creating a state just
    /// for line settings.
    /// </summary>
    static void WriteStrokeFormat(
        this IPdfContentFormatDataProvider provider,
        PdfStrokeFormatData stroke,
        PdfGraphicsState graphicsState,
        IPdfContentContext context,
        bool preferOperators)
    {
        var colorSpace = stroke.ColorSpace;
        var colorValue = stroke.ColorValue;

        if (provider.SetStrokeColor(
            colorSpace,
            colorValue,
            out var isColorSpaceChanged,
            out var isColorValueChanged,
            stroke.IsSet(PdfStrokeFormatData.Entries.Color)))

            colorSpace.SetLineColor(context, isColorSpaceChanged, isColorValueChanged, colorValue);

        var lineWidth = stroke.Width;
        if (provider.SetStrokeWidth(
            lineWidth,
            stroke.IsSet(PdfStrokeFormatData.Entries.Width))) {

            // Operators win whenever preferOperators is true or the first pass created no state.
            // The same rule is repeated for cap, join, miter limit and dash pattern.
            if (preferOperators || graphicsState is null)
                context.SetLineWidth(lineWidth);
            else
                graphicsState.LW = lineWidth;
        }

        var lineCap = stroke.LineCap;
        if (provider.SetStrokeLineCap(
            lineCap,
            stroke.IsSet(PdfStrokeFormatData.Entries.LineCap))) {

            if (preferOperators || graphicsState is null)
                context.SetLineCap(lineCap);
            else
                graphicsState.LC = lineCap;
        }

        var lineJoin = stroke.LineJoin;
        if (provider.SetStrokeLineJoin(
            lineJoin,
            stroke.IsSet(PdfStrokeFormatData.Entries.LineJoin))) {

            if (preferOperators || graphicsState is null)
                context.SetLineJoin(lineJoin);
            else
                graphicsState.LJ = lineJoin;
        }

        var lineMiterLimit = stroke.MiterLimit;
        if (provider.SetStrokeMiterLimit(
            lineMiterLimit,
            stroke.IsSet(PdfStrokeFormatData.Entries.MiterLimit))) {

            if (preferOperators || graphicsState is null)
                context.SetLineMiterLimit(lineMiterLimit);
            else
                graphicsState.ML = lineMiterLimit;
        }

        var lineDashPattern = stroke.DashPattern;
        if (provider.SetStrokeDashPattern(
            lineDashPattern,
            stroke.IsSet(PdfStrokeFormatData.Entries.DashPattern))) {

            if (preferOperators || graphicsState is null)
                context.SetLineDashPattern(lineDashPattern);
            else
                graphicsState.D = lineDashPattern;
        }
    }

    /// <summary>
    /// Spacing, scaling, leading, rendering mode and rise are always written as operators. The font
    /// is the only text entry that may move into the graphics state.
    /// </summary>
    static void WriteTextFormat(
        this IPdfContentFormatDataProvider provider,
        PdfTextFormatData text,
        PdfGraphicsState graphicsState,
        IPdfContentContext context,
        bool preferOperators)
    {
        var characterSpacing = text.CharacterSpacing;
        if (provider.SetTextCharacterSpacing(
            characterSpacing,
            text.IsSet(PdfTextFormatData.Entries.CharacterSpacing))) {

            context.SetTextCharacterSpacing(characterSpacing);
        }

        var spacing = text.WordSpacing;
        if (provider.SetTextWordSpacing(
            spacing,
            text.IsSet(PdfTextFormatData.Entries.WordSpacing))) {

            context.SetTextWordSpacing(spacing);
        }

        var horizontalScaling = text.HorizontalScaling;
        if (provider.SetTextHorizontalScaling(
            horizontalScaling,
            text.IsSet(PdfTextFormatData.Entries.HorizontalScaling))) {

            // Scaling is kept as a fraction but passed to the context multiplied by 100; for
            // example, 0.8 becomes 80.
            context.SetTextHorizontalScaling(horizontalScaling * 100);
        }

        var leading = text.Leading;
        if (provider.SetTextLeading(
            leading,
            text.IsSet(PdfTextFormatData.Entries.Leading))) {

            context.SetTextLeading(leading);
        }

        var font = text.Font;
        var fontSize = text.Size;
        // A null font is skipped entirely, so the size alone is never written without a font.
        if (font != null && provider.SetTextFont(
            font,
            fontSize,
            text.IsSet(PdfTextFormatData.Entries.Font))) {

            if (preferOperators || graphicsState is null)
                context.SetTextFont(font, fontSize);
            else
                graphicsState.SetFont(font, fontSize);
        }

        var renderingMode = text.RenderingMode;
        if (provider.SetTextRenderingMode(
            renderingMode,
            text.IsSet(PdfTextFormatData.Entries.RenderingMode))) {

            context.SetTextRenderingMode(renderingMode);
        }

        var rise = text.Rise;
        if (provider.SetTextRise(rise, text.IsSet(PdfTextFormatData.Entries.Rise)))
            context.SetTextRise(rise);
    }

    /// <summary>
    /// Rendering intent is the only device-independent entry in this pass, and it follows the same
    /// operator-or-state rule as the line settings.
    /// </summary>
    static void WriteDeviceIndependentFormat(
        this IPdfContentFormatDataProvider provider,
        PdfDeviceIndependentFormatData deviceIndependent,
        PdfGraphicsState graphicsState,
        IPdfContentContext context,
        bool preferOperators)
    {
        // The stored raw value is wrapped again, because both the setter and the context work with
        // PdfColorRenderingIntent.
        var colorRenderingIntent = new PdfColorRenderingIntent(deviceIndependent.RenderingIntent);
        if (provider.SetDeviceIndependentRenderingIntent(
            colorRenderingIntent,
            deviceIndependent.IsSet(PdfDeviceIndependentFormatData.Entries.RenderingIntent))) {

            if (preferOperators || graphicsState is null)
                context.SetColorRenderingIntent(colorRenderingIntent);
            else
                graphicsState.RI = colorRenderingIntent;
        }
    }

    /// <summary>
    /// Flatness is the only device-dependent entry in this pass. It becomes an operator or the
    /// state's FL entry.
    /// </summary>
    static void WriteDeviceDependentFormat(
        this IPdfContentFormatDataProvider provider,
        PdfDeviceDependentFormatData deviceDependent,
        PdfGraphicsState graphicsState,
        IPdfContentContext context,
        bool preferOperators)
    {
        var flatness = deviceDependent.Flatness;
        if (provider.SetDeviceDependentFlatness(
            flatness,
            deviceDependent.IsSet(PdfDeviceDependentFormatData.Entries.Flatness))) {

            if (preferOperators || graphicsState is null)
                context.SetLineFlatness(flatness);
            else
                graphicsState.FL = flatness;
        }
    }

    /// <summary>
    /// Returns the instance already stored under an equal key, or adds the given state as both key
    /// and value and returns it. For example, two separately built states that compare equal under
    /// the dictionary's comparer both resolve to the first one added.
    /// </summary>
    internal static PdfGraphicsState GetOrAddCachedGraphicsState(
        this IDictionary<PdfGraphicsState, PdfGraphicsState> graphicsStateCache,
        PdfGraphicsState graphicsState)
    {
        if (!graphicsStateCache.TryGetValue(graphicsState, out var cachedGraphicsState))
            graphicsStateCache.Add(graphicsState, cachedGraphicsState = graphicsState);

        return cachedGraphicsState;
    }

    /// <summary>
    /// Applies a parsed graphics state to the provider by walking its dictionary keys. Keys with no
    /// registered entry are ignored, and each known entry sets its own format data value.
    /// </summary>
    public static void SetGraphicsStateEntries(
        this IPdfContentFormatDataProvider provider,
        PdfGraphicsState state)
    {
        foreach (var key in state.Dictionary.Keys) { // Skip unknown keys.
            if (graphicsStateEntries.TryGetValue(key, out var entry))
                entry.SetFormatDataValue(provider, state);
        }
    }

    /// <summary>
    /// True when any bit of flags is present. For a flags argument with several bits, one shared
    /// bit is enough.
    /// </summary>
    public static bool IsSet(this PdfContentFormatTypes types, PdfContentFormatTypes flags) =>
        (types & flags) != 0;

    /// <summary>
    /// Turns the given bits on or off. For example, (Fill | Stroke).Set(Stroke, false) gives Fill,
    /// and None.Set(Text, true) gives Text.
    /// </summary>
    public static PdfContentFormatTypes Set(
        this PdfContentFormatTypes types,
        PdfContentFormatTypes flags,
        bool value) =>
        
        value ? types | flags : types & ~flags;

    #region Copy on write

    /// <summary>
    /// Copy-on-write root: a sealed container is cloned and the clone is stored back on the
    /// provider before being returned, so the sealed instance, which may be shared through the
    /// cache, is never modified.
    /// </summary>
    static PdfContentFormatData GetEditableFormatData(
        this IPdfContentFormatDataProvider provider)
    {
        var formatData = provider.FormatData;
        if (formatData.IsSealed)
            provider.FormatData = formatData = formatData.Clone();

        return formatData;
    }

    /// <summary>
    /// Makes the container editable first, then asks it for an editable fill section. Stroke, text,
    /// device-independent and device-dependent sections below are reached the same way.
    /// </summary>
    static PdfFillFormatData GetEditableFillFormatData(
        this IPdfContentFormatDataProvider provider) =>

        provider.GetEditableFormatData().GetEditableFill();

    static PdfStrokeFormatData GetEditableStrokeFormatData(
        this IPdfContentFormatDataProvider provider) =>

        provider.GetEditableFormatData().GetEditableStroke();

    static PdfTextFormatData GetEditableTextFormatData(
        this IPdfContentFormatDataProvider provider) =>

        provider.GetEditableFormatData().GetEditableText();

    static PdfDeviceIndependentFormatData GetEditableDeviceIndependentFormatData(
        this IPdfContentFormatDataProvider provider) =>

        provider.GetEditableFormatData().GetEditableDeviceIndependent();

    static PdfDeviceDependentFormatData GetEditableDeviceDependentFormatData(
        this IPdfContentFormatDataProvider provider) =>

        provider.GetEditableFormatData().GetEditableDeviceDependent();

    #endregion
}
