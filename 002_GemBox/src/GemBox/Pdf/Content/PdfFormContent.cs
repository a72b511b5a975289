/*
 * Places an external object, usually a PdfForm, in a content collection and lets callers edit the
 * form's inner elements through a PdfContent that is created lazily. Reading Content builds or
 * reloads that content whenever the form's element count, its transparency-group flag or this
 * element's resolved graphics state differ from the values recorded at the last sync. Edits set
 * contentChanged through MarkContentChanged, and the next GetExternalObject call writes them back
 * into a form that becomes the new externalObject. While edits are pending, every appearance
 * setter is passed on to the content as well. Flatten swaps this element in its parent collection
 * for a group of the form's elements, and Save renders the external object into a separate
 * document.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Content;

public sealed class PdfFormContent : PdfVisualContentElement, ContentSource, IPageContentProvider
{
    #region Fields

    /// <summary>
    /// The placed object. ApplyContentToForm replaces it with a new or cloned form, and the Form
    /// setter replaces it with the caller's form.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfExternalObject externalObject;

    /// <summary>
    /// Editable view of the form's elements. It stays null until Content is first read.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfContent? content;

    /// <summary>
    /// Set by MarkContentChanged while content holds edits that are not yet in externalObject, and
    /// cleared by ApplyContentToForm and ResetContent. The null-forgiving uses of content below
    /// assume content is non-null whenever this flag is true.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool contentChanged;

    /// <summary>
    /// Element count of the form at the last sync. IsContentUpToDate compares it with the form's
    /// current count, and it is 0 when the external object is not a form.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int formVersion;

    /// <summary>
    /// Resolved graphics state captured at the last sync. It is compared by reference, not by
    /// value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextAppearance formState;

    /// <summary>
    /// Whether the form had a transparency group at the last sync. GetResources also uses it to
    /// choose how the content's resource state is built.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool formContentEncoded;

    #endregion

    #region Constructors

    /// <summary>
    /// Only stores the external object; no form state is read and content stays null until Content
    /// or GetExternalObject is used.
    /// </summary>
    internal PdfFormContent(PdfContentElementCollection owner, TextAppearance state, PdfExternalObject xObject)
        : base(owner, state)
    {
        this.externalObject = xObject;
    }

    #endregion

    #region Properties

    public override PdfContentElementType ElementType => PdfContentElementType.Form;

    /// <summary>
    /// Maps the form's bounding box through the form's matrix combined with this element's
    /// TransformMatrix, giving four corners in the containing content's space.
    /// </summary>
    public override PdfQuad Bounds
    {
        get
        {
            // A non-form external object has no bounding box here. Pending content edits supply
            // the bounds, and otherwise the result is the default, empty quad.
            if (!(this.externalObject is PdfForm form))
            {
                if (this.contentChanged)
                    return this.content!.Bounds;

                return default(PdfQuad);
            }

            PdfRectangle bbox = form.BoundingBox;
            // Corners are listed counter-clockwise from bottom-left: (left,bottom),
            // (right,bottom), (right,top), (left,top).
            double left = bbox.Left, bottom = bbox.Bottom, right = bbox.Right, top = bbox.Top;

            PdfQuad bounds = new PdfQuad(
                new PdfPoint(left, bottom),
                new PdfPoint(right, bottom),
                new PdfPoint(right, top),
                new PdfPoint(left, top));

            PdfMatrix formTransform = form.Transform;
            // Example: BBox 0,0,100,50 with an identity form matrix and a TransformMatrix
            // translating by (10,20) gives corners (10,20), (110,20), (110,70) and (10,70).
            formTransform.Prepend(in this.TransformMatrix);
            formTransform.Transform(ref bounds);

            return bounds;
        }
    }

    #endregion

    #region PdfContentElement

    [System.Runtime.CompilerServices.SpecialName]
    internal override ApplyScope GetClipContext()
        => ApplyScope.All;

    /// <summary>
    /// Each setter below first updates this element through the base class. Only while edits are
    /// pending does it repeat the same value on content. Without pending edits content is left
    /// alone, and the next Content read reloads it if the resolved state no longer matches
    /// formState.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetGraphicsState(TextAppearance state)
    {
        base.SetGraphicsState(state);

        if (this.contentChanged)
            this.content!.SetGraphicsState(state);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetContentTag(FillColorState graphicsBlock)
    {
        base.SetContentTag(graphicsBlock);

        if (this.contentChanged)
            this.content!.SetContentTag(graphicsBlock);
    }

    #endregion

    #region PdfVisualContentElement

    /// <summary>
    /// Getters in this region defer to the base class unchanged; only the setters add the
    /// forwarding to content.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetVisible()
        => base.GetVisible();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetVisible(bool value)
    {
        base.SetVisible(value);

        if (this.contentChanged)
            this.content!.SetVisible(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfColor GetStrokeColor()
        => base.GetStrokeColor();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetStrokeColor(PdfColor value)
    {
        base.SetStrokeColor(value);

        if (this.contentChanged)
            this.content!.SetStrokeColor(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetStrokeOpacity()
        => base.GetStrokeOpacity();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetStrokeOpacity(double value)
    {
        base.SetStrokeOpacity(value);

        if (this.contentChanged)
            this.content!.SetStrokeOpacity(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfFillRule GetFillRule()
        => base.GetFillRule();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFillRule(PdfFillRule value)
    {
        base.SetFillRule(value);

        if (this.contentChanged)
            this.content!.SetFillRule(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetStrokeStyle(StrokeStyle3 a)
    {
        base.SetStrokeStyle(a);

        if (this.contentChanged)
            this.content!.SetStrokeStyle(a);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetStrokeEnabled()
        => base.GetStrokeEnabled();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetStrokeEnabled(bool value)
    {
        base.SetStrokeEnabled(value);

        if (this.contentChanged)
            this.content!.SetStrokeEnabled(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfColor GetFillColor()
        => base.GetFillColor();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFillColor(PdfColor value)
    {
        base.SetFillColor(value);

        if (this.contentChanged)
            this.content!.SetFillColor(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetMiterLimit()
        => base.GetMiterLimit();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetMiterLimit(double value)
    {
        base.SetMiterLimit(value);

        if (this.contentChanged)
            this.content!.SetMiterLimit(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetLineWidth()
        => base.GetLineWidth();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLineWidth(double value)
    {
        base.SetLineWidth(value);

        if (this.contentChanged)
            this.content!.SetLineWidth(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfLineCap GetLineCap()
        => base.GetLineCap();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLineCap(PdfLineCap value)
    {
        base.SetLineCap(value);

        if (this.contentChanged)
            this.content!.SetLineCap(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfLineJoin GetLineJoin()
        => base.GetLineJoin();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLineJoin(PdfLineJoin value)
    {
        base.SetLineJoin(value);

        if (this.contentChanged)
            this.content!.SetLineJoin(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetFlatness()
        => base.GetFlatness();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFlatness(double value)
    {
        base.SetFlatness(value);

        if (this.contentChanged)
            this.content!.SetFlatness(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfLineDashPattern? GetDashPattern()
        => base.GetDashPattern();

    /// <summary>
    /// A null dash pattern is forwarded to content as is.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetDashPattern(PdfLineDashPattern? value)
    {
        base.SetDashPattern(value);

        if (this.contentChanged)
            this.content!.SetDashPattern(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetStrokeOverprint()
        => base.GetStrokeOverprint();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetStrokeOverprint(bool value)
    {
        base.SetStrokeOverprint(value);

        if (this.contentChanged)
            this.content!.SetStrokeOverprint(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetTextState(TextState? value)
    {
        base.SetTextState(value);

        if (this.contentChanged)
            this.content!.SetTextState(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetFillEnabled()
        => base.GetFillEnabled();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFillEnabled(bool value)
    {
        base.SetFillEnabled(value);

        if (this.contentChanged)
            this.content!.SetFillEnabled(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetFillOverprint()
        => base.GetFillOverprint();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFillOverprint(bool value)
    {
        base.SetFillOverprint(value);

        if (this.contentChanged)
            this.content!.SetFillOverprint(value);
    }

    /// <summary>
    /// Font and size are set in one call, so content receives the same pair.
    /// </summary>
    internal override void SetBasicFont(GemBox.Pdf.Content.Text.PdfBasicFont? value, double fontSize)
    {
        base.SetBasicFont(value, fontSize);

        if (this.contentChanged)
            this.content!.SetBasicFont(value, fontSize);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetFontSize()
        => base.GetFontSize();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFontSize(double value)
    {
        base.SetFontSize(value);

        if (this.contentChanged)
            this.content!.SetFontSize(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetCharacterSpacing()
        => base.GetCharacterSpacing();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetCharacterSpacing(double value)
    {
        base.SetCharacterSpacing(value);

        if (this.contentChanged)
            this.content!.SetCharacterSpacing(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetWordSpacing()
        => base.GetWordSpacing();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetWordSpacing(double value)
    {
        base.SetWordSpacing(value);

        if (this.contentChanged)
            this.content!.SetWordSpacing(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetHorizontalScaling()
        => base.GetHorizontalScaling();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetHorizontalScaling(double value)
    {
        base.SetHorizontalScaling(value);

        if (this.contentChanged)
            this.content!.SetHorizontalScaling(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetLeading()
        => base.GetLeading();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLeading(double value)
    {
        base.SetLeading(value);

        if (this.contentChanged)
            this.content!.SetLeading(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetTextFlag()
        => base.GetTextFlag();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetTextFlag(bool value)
    {
        base.SetTextFlag(value);

        if (this.contentChanged)
            this.content!.SetTextFlag(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetTextFlagEnabled()
        => base.GetTextFlagEnabled();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetTextFlagEnabled(bool value)
    {
        base.SetTextFlagEnabled(value);

        if (this.contentChanged)
            this.content!.SetTextFlagEnabled(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfFillRule GetTextFillRule()
        => base.GetTextFillRule();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetTextFillRule(PdfFillRule value)
    {
        base.SetTextFillRule(value);

        if (this.contentChanged)
            this.content!.SetTextFillRule(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetTextRenderMode(ExtGState value)
    {
        base.SetTextRenderMode(value);

        if (this.contentChanged)
            this.content!.SetTextRenderMode(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfObjectKey GetTextMatrix()
        => base.GetTextMatrix();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetTextMatrix(PdfObjectKey value)
    {
        base.SetTextMatrix(value);

        if (this.contentChanged)
            this.content!.SetTextMatrix(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject? GetColorSpaceObject()
        => base.GetColorSpaceObject();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetColorSpaceObject(GemBox.Pdf.Objects.PdfBasicObject? value)
    {
        base.SetColorSpaceObject(value);

        if (this.contentChanged)
            this.content!.SetColorSpaceObject(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject? GetPatternObject()
        => base.GetPatternObject();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetPatternObject(GemBox.Pdf.Objects.PdfBasicObject? value)
    {
        base.SetPatternObject(value);

        if (this.contentChanged)
            this.content!.SetPatternObject(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetObjectFlag()
        => base.GetObjectFlag();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetObjectFlag(bool value)
    {
        base.SetObjectFlag(value);

        if (this.contentChanged)
            this.content!.SetObjectFlag(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfName? GetResourceName()
        => base.GetResourceName();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetResourceName(GemBox.Pdf.Objects.PdfName? value)
    {
        base.SetResourceName(value);

        if (this.contentChanged)
            this.content!.SetResourceName(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetGraphicsMode(BorderStyle value)
    {
        base.SetGraphicsMode(value);

        if (this.contentChanged)
            this.content!.SetGraphicsMode(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetImageFlag()
        => base.GetImageFlag();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetImageFlag(bool value)
    {
        base.SetImageFlag(value);

        if (this.contentChanged)
            this.content!.SetImageFlag(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetInterpolateFlag()
        => base.GetInterpolateFlag();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetInterpolateFlag(bool value)
    {
        base.SetInterpolateFlag(value);

        if (this.contentChanged)
            this.content!.SetInterpolateFlag(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetSampleCount()
        => base.GetSampleCount();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetSampleCount(int value)
    {
        base.SetSampleCount(value);

        if (this.contentChanged)
            this.content!.SetSampleCount(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject? GetMaskObject()
        => base.GetMaskObject();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetMaskObject(GemBox.Pdf.Objects.PdfBasicObject? value)
    {
        base.SetMaskObject(value);

        if (this.contentChanged)
            this.content!.SetMaskObject(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject? GetDecodeObject()
        => base.GetDecodeObject();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetDecodeObject(GemBox.Pdf.Objects.PdfBasicObject? value)
    {
        base.SetDecodeObject(value);

        if (this.contentChanged)
            this.content!.SetDecodeObject(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject? GetSMaskObject()
        => base.GetSMaskObject();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetSMaskObject(GemBox.Pdf.Objects.PdfBasicObject? value)
    {
        base.SetSMaskObject(value);

        if (this.contentChanged)
            this.content!.SetSMaskObject(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject? GetFilterObject()
        => base.GetFilterObject();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFilterObject(GemBox.Pdf.Objects.PdfBasicObject? value)
    {
        base.SetFilterObject(value);

        if (this.contentChanged)
            this.content!.SetFilterObject(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfPoint? GetOriginPoint()
        => base.GetOriginPoint();

    /// <summary>
    /// A null origin point is forwarded as is, like the other nullable values in this region.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetOriginPoint(PdfPoint? value)
    {
        base.SetOriginPoint(value);

        if (this.contentChanged)
            this.content!.SetOriginPoint(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetOriginX()
        => base.GetOriginX();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetOriginX(double value)
    {
        base.SetOriginX(value);

        if (this.contentChanged)
            this.content!.SetOriginX(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetOriginY()
        => base.GetOriginY();

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetOriginY(double value)
    {
        base.SetOriginY(value);

        if (this.contentChanged)
            this.content!.SetOriginY(value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes pending content edits into a form and makes that form the new externalObject. An
    /// existing form is first replaced by what Clone2 returns. For a non-form external object a new
    /// form is created over the content's bounds in this document.
    /// </summary>
    private void ApplyContentToForm()
    {
        // Tracking is switched off and the flag cleared before any writes, so the writes below are
        // not recorded as new edits.
        this.content!.SetChangeTracking(false);
        this.contentChanged = false;

        PdfForm form = this.externalObject as PdfForm;

        if (form is not null)
        {
            form = form.Clone2(null);
        }
        else
        {
            form = new(this.ParentContent.Document, this.content.Bounds.ToRect());
        }

        // The flag is recorded from the target form before GetResources runs at the next step,
        // because GetResources reads formContentEncoded.
        this.formContentEncoded = form.HasTransparencyGroup();
        // Capturing the current state here means IsContentUpToDate finds a match right after the
        // apply.
        this.formState = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);

        form.SetContentElements(this.content.Elements, this.GetResources());

        this.externalObject = form;
        // Recording the element count after the write means the next Content read treats content
        // as current instead of reloading it.
        this.formVersion = form.GetElementCount();

        // Re-enables tracking, so later edits to content are tracked again.
        this.content.SetChangeTracking(true);
    }

    /// <summary>
    /// Drops pending edits and reloads content from the current externalObject. The new version,
    /// flag and state are recorded first, so the reloaded content matches them.
    /// </summary>
    private void ResetContent()
    {
        this.contentChanged = false;
        this.GetFormState(out this.formVersion, out this.formContentEncoded);
        this.formState = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);

        this.content!.Reset(true);
    }

    /// <summary>
    /// Flushes pending edits first, so Form, Save and CloneInto all see the edited form rather than
    /// the stale one.
    /// </summary>
    internal PdfExternalObject GetExternalObject()
    {
        if (this.contentChanged)
            this.ApplyContentToForm();

        return this.externalObject;
    }

    /// <summary>
    /// Represents a proxy form that is applied to the current content element.
    /// </summary>
    public PdfForm Form
    {
        // Gives null when the external object is not a PdfForm.
        get => this.GetExternalObject() as PdfForm;

        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set
        {
            // Assigning the instance already held does nothing unless edits are pending. In that
            // case the branch runs and ResetContent discards the edits, reloading content from
            // that form.
            if (!ReferenceEquals(this.externalObject, value) || this.contentChanged)
            {
                Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

                // The stored object is what Attach returns for this element's document, not
                // necessarily value itself.
                this.externalObject = value.Attach(this.ParentContent.Document);

                // With no content created yet there is nothing to reload; Content builds it on
                // first read.
                if (this.content is not null)
                    this.ResetContent();

                this.NotifyChanged();
            }
        }
    }

    /// <summary>
    /// Represents a reference to the <see cref="Form"/> contents.
    /// </summary>
    public PdfContent Content
    {
        get
        {
            // Pending edits are returned without the staleness check, so a reload cannot discard
            // them.
            if (this.contentChanged)
                return this.content;

            // Non-form external objects report 0 and false here, so their recorded stamp never
            // changes.
            this.GetFormState(out int formVersion, out bool formContentEncoded);

            // On first read the content is created with this element as its source and with
            // resources built from the flag set just above.
            if (this.content is null)
            {
                this.formVersion = formVersion;
                this.formState = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);
                this.formContentEncoded = formContentEncoded;

                this.content = new(this, this.GetResources(), false);
            }
            else if (!this.IsContentUpToDate(formVersion, formContentEncoded))
            {
                this.formVersion = formVersion;
                this.formState = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);
                this.formContentEncoded = formContentEncoded;

                this.content.Reset(true);
            }

            return this.content;
        }
    }

    /// <summary>
    /// Replaces this form's elements with clones of content's elements; a null content only clears
    /// them. Reading this.Content first guarantees this.content is non-null at the document lookup
    /// below.
    /// </summary>
    internal void SetContent(PdfContent content)
    {
        var elements = this.Content.Elements;

        if (content is not null)
        {
            // The source must be loaded before its elements are enumerated.
            content.Load();

            elements.Clear();

            PdfDocument presentDocument = this.content.Document;
            PdfDocument contentDocument = content.Document;

            // A copier is created only across documents, so that referenced objects are brought
            // into this document. Within one document the clones get a null context.
            PdfDocumentCopier? cloneContext = presentDocument != contentDocument ?
                presentDocument.CreateCopier(contentDocument) :
                null;

            foreach (var element in content.Elements)
                elements.AddClone(element, cloneContext);
        }
        else
        {
            elements.Clear();
        }
    }

    /// <summary>
    /// The element count and the transparency-group flag together serve as a cheap version stamp
    /// for the form. Any non-form object yields 0 and false.
    /// </summary>
    private void GetFormState(out int version, out bool contentEncoded)
    {
        if (this.externalObject is PdfForm form)
        {
            version = form.GetElementCount();
            contentEncoded = form.HasTransparencyGroup();
        }
        else
        {
            version = default;
            contentEncoded = default;
        }
    }

    /// <summary>
    /// All three values must match. Because the state is compared by reference, an equal but
    /// separately created state still counts as changed.
    /// </summary>
    private bool IsContentUpToDate(int version, bool contentEncoded)
        => this.formContentEncoded == contentEncoded
        && this.formVersion == version
        && ReferenceEquals(this.formState, GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState));

    /// <summary>
    /// Saves the form content to the specified file.
    /// </summary>
    /// <param name="path">A string that contains the name of the file.</param>
    /// <param name="options"><para>An object that defines output document options.</para>
    /// <para>If specified, overrides the <see cref="PdfDocument.SaveOptions"/> property of that saved document.</para></param>
    /// <seealso cref="PdfFormContent.Save(System.IO.Stream, SaveOptions)"/>
    public void Save(string path, SaveOptions options = null)
    {
        // The file path is required; only the options may be omitted.
        Guard.ThrowIfNull(path, ResourceStrings.ResolveString(1898438979));

        // Renders the external object with this element's resolved state and save transform into a
        // temporary document, which the using block disposes after saving. Null options are
        // derived from the document's SaveOptions and the file path.
        using (var pdf = this.GetExternalObject().Render(GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState), this.GetSaveTransform(options), this.ParentContent))
            pdf.Save(path, options ?? SaveOptions.FromFilePath(this.ParentContent.Document.SaveOptions, path));
    }

    /// <summary>
    /// Saves the form content to the specified stream.
    /// </summary>
    /// <param name="stream">The stream where the form content will be saved.</param>
    /// <param name="options"><para>An object that defines output document options.</para>
    /// <para>If specified, overrides the <see cref="PdfDocument.SaveOptions"/> property of that saved document.</para></param>
    /// <seealso cref="PdfFormContent.Save(String, SaveOptions)"/>
    public void Save(System.IO.Stream stream, SaveOptions options = null)
    {
        // The target stream is required; only the options may be omitted.
        Guard.ThrowIfNull(stream, ResourceStrings.ResolveString(1898439893));

        // With no path to pass to FromFilePath, null options fall back to the document's
        // SaveOptions unchanged.
        using (var pdf = this.GetExternalObject().Render(GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState), this.GetSaveTransform(options), this.ParentContent))
            pdf.Save(stream, options ?? this.ParentContent.Document.SaveOptions);
    }

    /// <summary>
    /// ImageSaveOptions with AutoOrient off yields the identity matrix, so the form's placement on
    /// the page is ignored. Null or any other options use the accumulated transform.
    /// </summary>
    private PdfMatrix GetSaveTransform(SaveOptions options)
    {
        if (options is ImageSaveOptions imageOptions && !imageOptions.AutoOrient)
            return PdfMatrix.Identity;

        return this.GetAccumulatedTransform();
    }

    /// <summary>
    /// Flattens (dissolves) the form content into a list of content elements.
    /// </summary>
    /// <param name="recursive">Indicates whether to flatten form content elements that are nested in a to be flattened form content element.</param>
    /// <returns>Output content group.</returns>
    /// <exception cref="InvalidOperationException">Thrown if the current <see cref="PdfFormContent"/> is not added to a collection.</exception>
    public PdfContentGroup Flatten(bool recursive = false)
    {
        // The element has to belong to a collection, because flattening replaces it there.
        if (this.ParentCollection is null)
            throw new InvalidOperationException(MessageFormatter.FormatMissing(ResourceStrings.ResolveString(1898138563), ResourceStrings.ResolveString(1898140064)));

        // Reading Content may reload stale content; Load then makes sure its elements are parsed
        // before grouping.
        var formContent = this.Content;
        formContent.Load();

        var elements = formContent.Elements;

        // Wraps every element from First to Last into one group, then removes the group from the
        // form's content so that it can be placed in the parent collection instead.
        var groupElement = elements.Group(elements.First, elements.Last);
        elements.Remove(groupElement);

        // The group takes this element's resolved state and transform, so its elements keep their
        // placement.
        groupElement.GraphicsState = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);
        groupElement.TransformMatrix = this.TransformMatrix;
        // Form is null for a non-form external object, and ApplyFormBounds then returns without
        // changes.
        ApplyFormBounds(groupElement, this.Form);

        this.ParentCollection.Replace(this, groupElement);

        // Nested forms are flattened only after this group is in place in the parent collection.
        if (recursive)
            FlattenNested(groupElement);

        return groupElement;
    }

    /// <summary>
    /// Walks a group's elements in order, flattening each form and descending into each group;
    /// other element types are left as they are.
    /// </summary>
    private static void FlattenNested(PdfContentGroup groupElement)
    {
        for (PdfContentElement? element = groupElement.Elements.First; element is not null; element = element.Next)
        {
            switch (element.ElementType)
            {
                case PdfContentElementType.Form:
                    // The returned group has taken the form's place, so the walk continues from
                    // that group's Next.
                    element = ((PdfFormContent)element).Flatten(recursive: true);
                    break;
                case PdfContentElementType.Group:
                    FlattenNested((PdfContentGroup)element);
                    break;
            }
        }
    }

    /// <summary>
    /// Same as the full overload but with saveMatrices false; the matrix list is never filled.
    /// </summary>
    private static void ApplyFormBounds(PdfContentGroup groupElement, PdfForm bboxForm)
    {
        List<PdfMatrix> originalMatrices = null;

        ApplyFormBounds(groupElement, bboxForm, saveMatrices: false, ref originalMatrices);
    }

    /// <summary>
    /// Adds a rectangle path covering the form's BBox, positioned by AddPath relative to the
    /// group's first element. If the form matrix is not identity, it is then prepended to every
    /// visual element's TransformMatrix.
    /// </summary>
    private static void ApplyFormBounds(PdfContentGroup groupElement, PdfForm bboxForm,
                                        bool saveMatrices, ref List<PdfMatrix> originalMatrices)
    {
        if (bboxForm is null)
            return;

        var bbox = bboxForm.BoundingBox;
        var pathElement = groupElement.Elements.AddPath(groupElement.Elements.First)
                                               .AddRectangle(bbox.Left, bbox.Bottom, bbox.Width, bbox.Height);

        // The rectangle path takes the group's resolved graphics state.
        pathElement.GraphicsState = GraphicsStateExtensions.ResolveStateRef(groupElement, ref groupElement.GraphicsState);
        pathElement.SetTextFlagEnabled(true);

        var formTransform = bboxForm.Transform;

        // The path is added before this loop, so the rectangle gets the form matrix the same way
        // as the content it bounds.
        if (!formTransform.IsIdentity)
        {
            PdfVisualContentElement visualElement;

            // When requested, one entry is recorded per element in collection order, with a
            // default matrix for non-visual elements, so indices line up with the collection.
            if (saveMatrices)
            {
                originalMatrices = new List<PdfMatrix>(groupElement.Elements.Count);

                foreach (var element in groupElement.Elements)
                {
                    if (element.IsVisualContent())
                    {
                        visualElement = (PdfVisualContentElement)element;
                        originalMatrices.Add(visualElement.TransformMatrix);
                        visualElement.TransformMatrix.Prepend(in formTransform);
                    }
                    else if (saveMatrices)
                    {
                        originalMatrices.Add(default(PdfMatrix));
                    }
                }
            }
            else
            {
                foreach (var element in groupElement.Elements)
                {
                    if (element.IsVisualContent())
                        ((PdfVisualContentElement)element).TransformMatrix.Prepend(in formTransform);
                }
            }
        }
    }

    /// <summary>
    /// With the flag set, returns a state whose blend mode, soft mask, fill alpha and stroke alpha
    /// are at their defaults. Otherwise it returns the resolved state as is.
    /// </summary>
    internal TextAppearance BuildResources(bool formContentEncoded)
    {
        var state = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);

        if (formContentEncoded)
        {
            var prevState = state;
            // The changes are made on a temporary clone, and GraphicsState is restored below, so
            // this element's own state is left as it was.
            this.GraphicsState = state.CloneState(null);

            GraphicsStateExtensions.SetBlendMode(this, ExtGState.DefaultState.BlendMode2(), false);
            GraphicsStateExtensions.SetSoftMask(this, ExtGState.DefaultState.SoftMask2(), false);
            GraphicsStateExtensions.SetFillAlpha(this, FillColorState.Default.GetAlpha(), false);
            GraphicsStateExtensions.SetStrokeAlpha(this, StrokeStyle3.Default.GetAlpha(), false);

            state = GraphicsStateExtensions.ResolveStateRef(this, ref this.GraphicsState);
            // The original state is restored before returning.
            this.GraphicsState = prevState;
        }

        return state;
    }

    /// <summary>
    /// Uses the recorded flag, not the form's current one, so resources follow the last sync until
    /// Content reloads.
    /// </summary>
    internal TextAppearance GetResources()
        => this.BuildResources(this.formContentEncoded);

    /// <summary>
    /// After this, the next GetExternalObject writes content back into a form, and the Content
    /// getter stops checking for staleness.
    /// </summary>
    internal void MarkContentChanged()
    {
        this.contentChanged = true;
        this.NotifyChanged();
    }

    private protected override PdfContentElement CreateCopy(PdfContentElementCollection owner, PdfDocumentCopier? cloneContext)
        => this.CloneInto(owner, cloneContext);

    /// <summary>
    /// Flushes pending edits before copying. The copy keeps the same external object within one
    /// document, or the one attached to the target document when a clone context is given. The copy
    /// starts from the default state before CopyAppearance runs, and it has no content until read.
    /// </summary>
    internal PdfVisualContentElement CloneInto(PdfContentElementCollection owner, PdfDocumentCopier? cloneContext)
    {
        var xObject = this.GetExternalObject();

        var result = new PdfFormContent(owner, TextAppearance.Default,
            cloneContext is null ? xObject : xObject.Attach(cloneContext.GetTarget()));

        result.CopyAppearance(this, cloneContext);

        return result;
    }

    #endregion

    #region Explicit implementations

    /// <summary>
    /// Uses the form's Resources, falling back to the parent's default resources when there is no
    /// form or it has none.
    /// </summary>
    PdfCatalog IPageContentProvider.GetContentStream() => this.Form?.Resources ?? this.ParentContent.GetDefaultResources();

    /// <summary>
    /// Gives null when the external object is not a form.
    /// </summary>
    GemBox.Pdf.Objects.PdfBasicContainer ContentSource.GetContainer() => this.Form?.DictionaryAccessor.GetContainer();

    /// <summary>
    /// The members that throw NotSupportedException are not available through this source.
    /// </summary>
    void ContentSource.SetContainer(GemBox.Pdf.Objects.PdfBasicContainer value) => throw new NotSupportedException();

    bool ContentSource.CanModify() => throw new NotSupportedException();

    bool ContentSource.IsShared() => throw new NotSupportedException();

    bool ContentSource.HasTransparency() => throw new NotSupportedException();

    /// <summary>
    /// Read-only status follows the parent content's source.
    /// </summary>
    bool ContentSource.IsReadOnly() => this.ParentContent.Source.IsReadOnly();

    PdfDocument ContentSource.GetDocument() => this.ParentContent.Document;

    /// <summary>
    /// Reports implicit content with no page and no object wrapper; GetFormContent hands back this
    /// element.
    /// </summary>
    ContentFlags ContentSource.GetContentFlags() => ContentFlags.Implicit;

    PdfPage ContentSource.GetPage() => null;

    PdfFormContent ContentSource.GetFormContent() => this;

    PdfObjectWrapper ContentSource.GetObjectWrapper() => null;

    void ContentSource.SetResources(PdfCatalog value) => throw new NotSupportedException();

    #endregion
}
