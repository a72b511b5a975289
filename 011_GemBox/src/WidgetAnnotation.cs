/*
 * Wraps a PDF dictionary and gives typed access to widget-style entries: flags, two bounding
 * arrays, rotation, per-state captions and appearance streams, and a nested annotation dictionary.
 * Each setter writes straight into the wrapped dictionary through bikz, and several pass null when
 * given their default value. The highlight and border settings live in the nested dictionary.
 * Their setters drop that dictionary again once it is back to all defaults, and their getters fall
 * back to fixed defaults when it is absent. IsTextOnly combines these reads to tell whether
 * anything beyond a plain text layout is set.
 */
using System;

internal sealed partial class WidgetAnnotation : ObjectBase
{
    private static readonly VersionedName FlagsKey = new VersionedName(StringTable.bvwc(-1060717377), PdfObjectType.Number, 417, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);

    private static readonly VersionedName BoundsKey = new VersionedName(StringTable.bvwc(-1060961508), PdfObjectType.Array, 417, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);

    private static readonly VersionedName ClipBoundsKey = new VersionedName(StringTable.bvwc(-1060961515), PdfObjectType.Array, 417, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);

    private static readonly VersionedName AnnotationKey = new VersionedName(StringTable.bvwc(-1060961426), PdfObjectType.Dictionary, 418, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);

    private static readonly VersionedName RotationKey = new VersionedName(StringTable.bvwc(-1060961433), PdfObjectType.Number, 418, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);

    /// <summary>
    /// Indexed by the state cast to int, so the order must match the states passed to SetCaption; a
    /// cast value outside 0–2 throws IndexOutOfRangeException.
    /// </summary>
    private static readonly VersionedName[] CaptionKeys = new[]
    {
        new VersionedName(StringTable.bvwc(-1060961330), PdfObjectType.String, 417, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default),
        new VersionedName(StringTable.bvwc(-1060961416), PdfObjectType.String, 417, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default),
        new VersionedName(StringTable.bvwc(-1060926556), PdfObjectType.String, 417, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default),
    };

    /// <summary>
    /// Indexed the same way as CaptionKeys; unlike the caption keys, these entries are flagged
    /// Indirect.
    /// </summary>
    private static readonly VersionedName[] AppearanceStreamKeys = new[]
    {
        new VersionedName(StringTable.bvwc(-1060730290), PdfObjectType.Stream, 418, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default),
        new VersionedName(StringTable.bvwc(-1060961423), PdfObjectType.Stream, 418, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default),
        new VersionedName(StringTable.bvwc(-1060879797), PdfObjectType.Stream, 418, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default),
    };

    /// <summary>
    /// Registers a dictionary factory with ObjectSource that wraps a PdfDictionary through the
    /// private constructor; runs once, before the type is first used.
    /// </summary>
    static WidgetAnnotation()
    {
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<WidgetAnnotation>(dictionary => new WidgetAnnotation(dictionary)));
    }

    /// <summary>
    /// Links both ways: the wrapper keeps the dictionary in achk and the dictionary keeps the
    /// wrapper in cfcv, so code holding either one can reach the other.
    /// </summary>
    private WidgetAnnotation(PdfDictionary dictionary)
    {
        achk = dictionary;
        achk.cfcv = this;
    }

    internal static WidgetAnnotation Create()
    {
        return new WidgetAnnotation(PdfDictionary.bika());
    }

    internal override ObjectSource Source => achk;

    internal override PdfDictionary GetDictionary()
    {
        return achk;
    }

    public void SetFlags(int flags)
    {
        // A zero flags value is passed as null instead of as an integer object.
        achk.bikz(FlagsKey, flags != 0 ? PdfInteger.bqgf(flags) : null);
    }

    public void SetBounds(ColorSpecification2? bounds)
    {
        achk.bikz(BoundsKey, bounds.HasValue ? bounds.Value.mks() : null);
    }

    public void SetClipBounds(ColorSpecification2? bounds)
    {
        achk.bikz(ClipBoundsKey, bounds.HasValue ? bounds.Value.mks() : null);
    }

    private void SetAnnotationDictionary(AnnotationDictionary annotation)
    {
        // A null annotation hands bikz null; otherwise the annotation's dictionary goes through
        // blgy(false) before it is stored.
        achk.bikz(AnnotationKey, annotation != null ? annotation.GetDictionary().blgy(false) : null);
    }

    /// <summary>
    /// Without a nested annotation this reports Always; the other getters fall back the same way to
    /// true, cauk and false.
    /// </summary>
    public ResizeRule GetHighlightMode()
    {
        return achs()?.caut() ?? ResizeRule.Always;
    }

    /// <summary>
    /// achu supplies the nested annotation to edit. Setting the default Always on an annotation
    /// that is then fully default clears the nested entry, so no all-default dictionary is left
    /// behind. The border setters below repeat this pattern with their own defaults: visible true,
    /// style cauk, show false.
    /// </summary>
    public void SetHighlightMode(ResizeRule mode)
    {
        AnnotationDictionary annotation = achu();
        annotation.SetMode(mode);
        if (mode == ResizeRule.Always && annotation.IsDefault())
            SetAnnotationDictionary(null);
    }

    public bool GetBorderVisible()
    {
        return achs()?.cauv() ?? true;
    }

    public void SetBorderVisible(bool visible)
    {
        AnnotationDictionary annotation = achu();
        annotation.SetEnabled(visible);
        if (visible && annotation.IsDefault())
            SetAnnotationDictionary(null);
    }

    public Point4 GetBorderStyle()
    {
        return achs()?.GetPoint() ?? AnnotationDictionary.cauk;
    }

    public void SetBorderStyle(Point4 style)
    {
        AnnotationDictionary annotation = achu();
        annotation.SetPoint(style);
        if (style == AnnotationDictionary.cauk && annotation.IsDefault())
            SetAnnotationDictionary(null);
    }

    public bool GetShowBorder()
    {
        return achs()?.cavc() ?? false;
    }

    public void SetShowBorder(bool show)
    {
        AnnotationDictionary annotation = achu();
        annotation.SetHighlight(show);
        if (!show && annotation.IsDefault())
            SetAnnotationDictionary(null);
    }

    public void SetRotation(ButtonContentLayout layout)
    {
        // Layout 0 is passed as null; any other layout is stored as its integer value.
        achk.bikz(RotationKey, layout != 0 ? PdfInteger.bqgf((int)layout) : null);
    }

    /// <summary>
    /// True only when the flags are zero, neither bounds array is set, acig and acii return null
    /// for all three states, the nested annotation is absent or default, and acid reports TextOnly.
    /// </summary>
    public bool IsTextOnly()
    {
        bool hasNoExtras = achm() == 0
            && !acho().HasValue
            && !achq().HasValue
            && acig(jlj.Normal) == null
            && acig(jlj.Rollover) == null
            && acig(jlj.Down) == null
            && acii(jlj.Normal) == null
            && acii(jlj.Rollover) == null
            && acii(jlj.Down) == null
            && (achs()?.IsDefault() ?? true);

        return hasNoExtras && acid() == ButtonContentLayout.TextOnly;
    }

    public void SetCaption(jlj state, PdfString caption)
    {
        achk.bikz(CaptionKeys[(int)state], caption);
    }

    public void SetAppearanceStream(jlj state, FormField field)
    {
        // A null field gives null; otherwise the field dictionary's cfsb member is stored under
        // the state's key.
        achk.bikz(AppearanceStreamKeys[(int)state], field != null ? field.GetDictionary().cfsb : null);
    }
}
