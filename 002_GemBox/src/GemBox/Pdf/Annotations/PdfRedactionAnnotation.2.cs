/*
 * Wraps a PDF dictionary as a redaction annotation and keeps its redaction entries (QuadPoints,
 * OverlayTextAppearance, OverlayText, Repeat, OC, AFC, DA) behind ewp descriptors, which the
 * internal getters and setters read and write through apsj. The appearance object is created
 * lazily and uses these accessors to style and build the mark. Apply takes the quads, or one
 * default quad from the bounds, and hands the page and quads to four helpers. It then draws the
 * stored overlay form into the page content and removes any popup and the annotation itself. When
 * the annotation is copied, CopyRedactionProperties brings the entries across, reusing or
 * importing objects depending on whether both annotations share a document.
 */
namespace GemBox.Pdf.Annotations;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents a PDF redaction annotation.
/// </summary>
/// <remarks>
/// After successfully applying the annotation using the <see cref="Apply"/> method,
/// the annotation is removed from its page. Any affected page content is changed
/// irreversibly (deleted); for example, deleted text cannot and should not be
/// copied or revived by any means.
/// </remarks>
public sealed partial class PdfRedactionAnnotation : PdfMarkupAnnotation
{
    /// <summary>
    /// Each descriptor pairs a dictionary key with the kind of object stored under it; all of them
    /// are marked optional and are accessed through apsj.asuo.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp QuadPointsProperty = new(
        "QuadPoints",
        fwx.Array,
        421,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp OverlayTextAppearanceProperty = new(
        "OverlayTextAppearance",
        fwx.Stream,
        421,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp OverlayTextProperty = new(
        "OverlayText",
        fwx.String,
        421,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp RepeatProperty = new(
        "Repeat",
        fwx.Boolean,
        421,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp OutlineColorProperty = new(
        "OC",
        fwx.Array,
        0,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    /// <summary>
    /// The mark's fill color is stored under its own key, apart from the outline color and the
    /// redacted area's interior color (IC).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp InteriorColorProperty = new(
        "AFC",
        fwx.Array,
        0,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ewp FontColorProperty = new(
        "DA",
        fwx.Array,
        0,
        PdfVersion.PDF_1_0,
        bvd.Optional,
        default(bvd?));

    /// <summary>
    /// Created on the first access to Appearance and reused afterwards.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfRedactionAppearance? appearance;

    /// <summary>
    /// Created on the first access to Quads; GetQuadsBounds relies on it already existing.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private edd? quads;

    static PdfRedactionAnnotation()
    {
        // Registers a factory that wraps an existing dictionary in a new PdfRedactionAnnotation.
        PdfBasicCollection.asqs((axa)cue.yhx<PdfRedactionAnnotation>(static d => new PdfRedactionAnnotation(d)));
    }

    private PdfRedactionAnnotation(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// Creates a new <see cref="PdfRedactionAnnotation"/> object.
    /// </summary>
    /// <param name="bounds">The bounds of the annotation.</param>
    /// <returns>The newly created <see cref="PdfRedactionAnnotation"/> object.</returns>
    internal static PdfRedactionAnnotation Create(PdfRectangle bounds)
    {
        // A fresh empty dictionary gets its type set to Redact and its rectangle set from bounds
        // by the override below.
        PdfRedactionAnnotation annotation = new(PdfDictionary.Create());
        annotation.__nec21002424bbcb1bf33a4390(bounds);
        return annotation;
    }

    private protected override void __nec21002424bbcb1bf33a4390(PdfRectangle bounds)
    {
        base.apsl(PdfAnnotationType.Redact);
        base.apsm(bounds);
    }

    /// <summary>
    /// Gets the annotation type, which is <see cref="PdfAnnotationType.Redact"/>.
    /// </summary>
    public override PdfAnnotationType AnnotationType => PdfAnnotationType.Redact;

    /// <summary>
    /// Gets the redaction annotation appearance.
    /// </summary>
    public PdfRedactionAppearance Appearance => appearance ??= new(this);

    [System.Runtime.CompilerServices.SpecialName]
    private protected override PdfAppearance __n535f8a0613ffefab16ccf5a1() => this.Appearance;

    /// <summary>
    /// Gets the collection of areas, specified in quadrilaterals,
    /// that shall be redacted.
    /// </summary>
    public PdfCollection<PdfQuad> Quads => this.quads ??= new(
        dyh.aexu(this, QuadPointsProperty),
        this);

    /// <summary>
    /// Requires quads to have been created by an earlier Quads access; the appearance build reads
    /// Quads.Count before calling this.
    /// </summary>
    internal PdfRect GetQuadsBounds() => this.quads!.apnl();

    internal PdfQuad GetDefaultQuad(bool isAnnotationComplete)
        => this.GetDefaultQuad(
            isAnnotationComplete,
            this.Appearance.RedactionMarkOutlineColor.HasValue,
            out _);

    internal PdfQuad GetDefaultQuad(
        bool isAnnotationComplete,
        bool useOutline,
        out PdfRect bounds)
    {
        bounds = this.Bounds;

        // With no quads yet, the bounds are shrunk by the margin the appearance later adds back:
        // 1.5 when an outline is drawn, 0.75 otherwise. Re-inflating the default quad's box by
        // that margin therefore gives the annotation bounds again.
        if (!isAnnotationComplete)
            bounds.Inflate(-(useOutline ? 1.5 : 0.75));

        return new(bounds);
    }

    /// <summary>
    /// Stores the form's underlying object, so the form made in the appearance build is what
    /// DrawOverlayText later reads back through apyu.
    /// </summary>
    internal void SetOverlayTextAppearance(PdfForm? value)
        => this.apsj.asuo(
            OverlayTextAppearanceProperty,
            value?.__n2384c7f37da8120dde579bc3().asuk());

    internal void SetOverlayText(PdfString? value)
        => this.apsj.asuo(OverlayTextProperty, value);

    internal void SetRepeatOverlayText(PdfBoolean? value)
        => this.apsj.asuo(RepeatProperty, value);

    internal PdfArray? GetFontColorArray() => (PdfArray?)this.apsj.asuo(FontColorProperty);

    internal void SetFontColorArray(PdfArray? value)
        => this.apsj.asuo(FontColorProperty, value);

    internal PdfArray? GetOutlineColorArray() => (PdfArray?)this.apsj.asuo(OutlineColorProperty);

    internal void SetOutlineColorArray(PdfArray? value)
        => this.apsj.asuo(OutlineColorProperty, value);

    internal PdfArray? GetInteriorColorArray() => (PdfArray?)this.apsj.asuo(InteriorColorProperty);

    internal void SetInteriorColorArray(PdfArray? value)
        => this.apsj.asuo(InteriorColorProperty, value);

    /// <summary>
    /// Executes the annotation's behavior by redacting and removing this annotation
    /// from its page. Any affected content is removed irreversibly; for example,
    /// deleted text cannot and should not be copied or revived by any means.
    /// </summary>
    public void Apply()
    {
        PdfPage page = this.Page;

        IList<PdfQuad> quads;
        PdfCollection<PdfQuad> localQuads = this.Quads;

        // With an empty quad collection the whole bounds, shrunk by the outline margin, are
        // redacted as one quad.
        if (localQuads.Count > 0)
        {
            quads = localQuads;
        }
        else
        {
            quads = new[] { this.GetDefaultQuad(false) };
        }

        // All four helpers get the same page and quad list in this order; the overlay text is
        // drawn only afterwards, so it is not passed through them.
        flb.amch(page, quads);
        hw.hyd(page, quads);
        ciu.wgs(page, quads);
        fxr.aooa(page, quads);

        this.DrawOverlayText(page.Content);

        PdfAnnotationCollection annotations = page.Annotations;

        // A popup returned by apxr is unlinked with apxs(null) and removed from the page before
        // the annotation removes itself.
        if (this.apxr() is PdfAnnotation popup)
        {
            base.apxs(null);
            annotations.Remove(popup);
        }

        annotations.Remove(this);
    }

    internal void DrawOverlayText(PdfContentGroup contentGroup)
    {
        // apux(false) runs before apyu reads the overlay form, which the appearance build stores
        // through SetOverlayTextAppearance; when none is stored nothing is drawn.
        this.Appearance.apux(false);
        PdfForm? overlayTextAppearance = this.apyu();

        if (overlayTextAppearance is null)
            return;

        PdfRectangle bounds = this.Bounds;

        // The form goes into a new group appended to the content and translated to the bounds'
        // lower-left corner. This cancels the form's own translation by minus its box's left and
        // bottom, so the drawn quads land back at their page positions.
        contentGroup.Elements.aqot().Elements
            .aqoq(overlayTextAppearance, flh.amdm)!
            .ariu = PdfMatrix.CreateTranslation(bounds.Left, bounds.Bottom);
    }

    internal override PdfAnnotation __na9c845687793f3bb0ebb6421(PdfRectangle bounds)
        => Create(bounds);

    internal override void __nec21002424bbcb1bf33a4390(PdfAnnotation from)
    {
        base.__nec21002424bbcb1bf33a4390(from);
        this.CopyRedactionProperties((PdfRedactionAnnotation)from);
    }

    /// <summary>
    /// For the same document, arrays are copied with asrl(true) and the overlay form object is
    /// shared. For different documents, each array first goes through the target document's context
    /// (jvk) and then asrl(false), and the form goes through aquz(to).
    /// </summary>
    private void CopyRedactionProperties(PdfRedactionAnnotation from)
    {
        PdfArray? quadPoints = (PdfArray?)from.apsj.asuo(QuadPointsProperty);
        PdfArray? localOutlineColor = from.GetOutlineColorArray();
        PdfArray? localInteriorColor = from.GetInteriorColorArray();
        PdfArray? localFontColor = from.GetFontColorArray();

        PdfDocument to = this.ausj!;

        if (ReferenceEquals(to, from.ausj))
        {
            // Quad and color arrays missing on the source leave this annotation's entries
            // untouched. The overlay form, text and Repeat are always assigned, null included.
            if (quadPoints is not null)
                this.apsj.asuo(QuadPointsProperty, (PdfArray)quadPoints.asrl(true));

            this.SetOverlayTextAppearance(from.apyu());

            if (localOutlineColor is not null)
                this.SetOutlineColorArray((PdfArray)localOutlineColor.asrl(true));

            if (localInteriorColor is not null)
                this.SetInteriorColorArray((PdfArray)localInteriorColor.asrl(true));

            if (localFontColor is not null)
                this.SetFontColorArray((PdfArray)localFontColor.asrl(true));
        }
        else
        {
            tq context = to.atdn;

            if (quadPoints is not null)
                this.apsj.asuo(QuadPointsProperty, (PdfArray)context.jvk(quadPoints).asrl(false));

            this.SetOverlayTextAppearance((PdfForm?)from.apyu()?.aquz(to));

            if (localOutlineColor is not null)
                this.SetOutlineColorArray((PdfArray)context.jvk(localOutlineColor).asrl(false));

            if (localInteriorColor is not null)
                this.SetInteriorColorArray((PdfArray)context.jvk(localInteriorColor).asrl(false));

            if (localFontColor is not null)
                this.SetFontColorArray((PdfArray)context.jvk(localFontColor).asrl(false));
        }

        // OverlayText and Repeat take the source's objects directly in both cases, with no copy or
        // import step.
        this.apsj.asuo(OverlayTextProperty, from.apsj.asuo(OverlayTextProperty));
        this.apsj.asuo(RepeatProperty, from.apsj.asuo(RepeatProperty));
    }
}
