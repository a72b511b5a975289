/*
 * Base class for page content elements that carry a grouped graphics state in Properties and their
 * own affine matrix in Transform, exposing each state entry as a virtual getter/setter pair.
 * Getters read straight from one of the state groups in Properties, while setters pass the element
 * itself to GraphicsStateExtensions. Whole-state writes made through State or
 * ColorRange.SetGraphicsState go through ApplyState, which calls buei only when the state actually
 * changed and the element is not a group. Bounds helpers start from the abstract GetLocalBounds
 * and map or inflate that quad, and transform helpers walk owner links upward to compose matrices.
 * The explicit interface members forward to the virtual ones, so subclass overrides are also seen
 * through IGraphicsStyle and ColorRange.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

/// <summary>
/// Subclasses must supply GetLocalBounds and GetRenderer; every state accessor below is virtual, so
/// each element kind can redirect or ignore individual entries.
/// </summary>
internal abstract class ShapeElement : CloneResult, IGraphicsStyle, ColorRange, IStyleProvider2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ColorSpace3 Properties;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AffineTransform2 Transform;

    /// <summary>
    /// Untransformed quad that GetTransformedPath and InflateOutline start from.
    /// </summary>
    public abstract Bounds4 GetLocalBounds();

    /// <summary>
    /// Used here only by TryGetTransform, which passes the result to Properties.bday.
    /// </summary>
    internal abstract ColorUsage GetRenderer();

    private protected ShapeElement(ContentElementCollection collection, ColorSpace3 state)
        : base(collection)
    {
        // Transform is not set here and keeps its default value until SetTransform or CopyFrom
        // assigns it.
        Properties = state;
    }

    /// <summary>
    /// Maps the local quad through Transform and converts the result with mme; an empty Transform
    /// returns the local quad converted unchanged.
    /// </summary>
    internal virtual BoundsRect GetTransformedPath()
    {
        Bounds4 bounds = GetLocalBounds();
        if (!Transform.IsEmpty())
        {
            // A copy of the field is used, so the calls below do not alter the element's stored
            // Transform.
            AffineTransform2 transform = Transform;
            if (!transform.IsInvertible())
            {
                // A non-invertible matrix is rejected outright instead of producing mapped bounds.
                throw new InvalidOperationException();
            }
            transform.TransformQuad(ref bounds);
        }
        return bounds.mme();
    }

    /// <summary>
    /// Returns the local quad grown by half of the value from Y, whose setter writes the stroke
    /// width, but only while IsHitTestable (stroke enabled) reports true.
    /// </summary>
    internal Bounds4 InflateOutline()
    {
        Bounds4 bounds = GetLocalBounds();
        if (!IsHitTestable())
        {
            return bounds;
        }
        // Example: Y returning 4.0 gives an inflation of 2.0 on every side; a zero width returns
        // the bounds untouched.
        float inflation = (float)Y() / 2f;
        if (inflation == 0f)
        {
            return bounds;
        }
        // With no transform the quad is inflated in place in its own space.
        if (Transform.IsEmpty())
        {
            bounds.mml(inflation);
            return bounds;
        }
        // The quad is first mapped through a copy of Transform, on which IsInvertible is called
        // and its result discarded, then inflated there, then mapped through the stored Transform
        // field; the field itself is never modified.
        AffineTransform2 transform = Transform;
        transform.IsInvertible();
        transform.TransformQuad(ref bounds);
        bounds.mml(inflation);
        Transform.TransformQuad(ref bounds);
        return bounds;
    }

    [SpecialName]
    internal sealed override bool IsStrokable()
    {
        return true;
    }

    /// <summary>
    /// When an override returns true, SetTransform assigns directly and GetFullTransform appends
    /// the owner matrix of the element found at the top of the parent chain.
    /// </summary>
    internal virtual bool IsTransformOwner()
    {
        return false;
    }

    /// <summary>
    /// Builds a PropertySet from this element; ApplyReference copies such a set back onto it
    /// through PropertySet.CopyProperties.
    /// </summary>
    public PropertySet CreateReference()
    {
        return new PropertySet(this);
    }

    public void ApplyReference(PropertySet properties)
    {
        PropertySet.CopyProperties(this, properties);
    }

    public AffineTransform2 GetTransform()
    {
        return Transform;
    }

    /// <summary>
    /// Transform owners store the value directly; other elements hand the field by reference to
    /// bueh, which performs the assignment.
    /// </summary>
    public void SetTransform(AffineTransform2 transform)
    {
        if (IsTransformOwner())
        {
            Transform = transform;
        }
        else
        {
            this.bueh(ref Transform, transform);
        }
    }

    /// <summary>
    /// Starts from an empty matrix and prepends this element's Transform, then each owner's
    /// Transform reached through budw, stopping at the first element without budw; unlike
    /// GetFullTransform it does not consult TryGetParent or any owner matrix.
    /// </summary>
    internal AffineTransform2 GetCombinedTransform()
    {
        AffineTransform2 transform = AffineTransform2.GetEmpty();
        for (ShapeElement element = this; element != null; element = element.budw?.Owner)
        {
            transform.PrependMatrix(in element.Transform);
        }
        return transform;
    }

    [SpecialName]
    internal virtual void State(ColorSpace3 value)
    {
        ApplyState(ref Properties, value);
    }

    [SpecialName]
    internal virtual void Clip(egq value)
    {
        GraphicsStateExtensions.SetFill(this, value);
    }

    [SpecialName]
    internal virtual bool IsVisible()
    {
        return GraphicsStateExtensions.IsFillEnabled(this);
    }

    [SpecialName]
    internal virtual void IsVisible(bool value)
    {
        GraphicsStateExtensions.SetFillEnabled(this, value);
    }

    /// <summary>
    /// Stroke and StrokeWidth read from the bdah group, while their setters write fill paint and
    /// fill alpha through GraphicsStateExtensions.
    /// </summary>
    [SpecialName]
    internal virtual ColorSpecification2 Stroke()
    {
        return Properties.bdah().asql();
    }

    [SpecialName]
    internal virtual void Stroke(ColorSpecification2 value)
    {
        GraphicsStateExtensions.SetFillPaint(this, value, true);
    }

    /// <summary>
    /// GetHitTestInfo reuses this value as the element's opacity for geometry, image and group
    /// elements.
    /// </summary>
    [SpecialName]
    internal virtual double StrokeWidth()
    {
        return Properties.bdah().asqj();
    }

    [SpecialName]
    internal virtual void StrokeWidth(double value)
    {
        GraphicsStateExtensions.SetFillAlpha(this, value, true);
    }

    [SpecialName]
    internal virtual FillMode Fill()
    {
        return FillMode.NonzeroWindingNumber;
    }

    [SpecialName]
    internal virtual void Fill(FillMode value)
    {
    }

    [SpecialName]
    internal virtual void Effect(ghy value)
    {
        GraphicsStateExtensions.SetStroke(this, value);
    }

    [SpecialName]
    internal virtual bool IsHitTestable()
    {
        return GraphicsStateExtensions.IsStrokeEnabled(this);
    }

    [SpecialName]
    internal virtual void IsHitTestable(bool value)
    {
        GraphicsStateExtensions.SetStrokeEnabled(this, value);
    }

    /// <summary>
    /// Background, X, Y, Geometry, Animation, Rotation, Cursor and IsFocusable all read the bdaj
    /// group; their setters write stroke paint, alpha, width, line cap, line join, miter limit,
    /// dash pattern and stroke adjustment respectively.
    /// </summary>
    [SpecialName]
    internal virtual ColorSpecification2 Background()
    {
        return Properties.bdaj().bfzu();
    }

    [SpecialName]
    internal virtual void Background(ColorSpecification2 value)
    {
        GraphicsStateExtensions.SetStrokePaint(this, value, true);
    }

    [SpecialName]
    internal virtual double X()
    {
        return Properties.bdaj().bfzs();
    }

    [SpecialName]
    internal virtual void X(double value)
    {
        GraphicsStateExtensions.SetStrokeAlpha(this, value, true);
    }

    [SpecialName]
    internal virtual double Y()
    {
        return Properties.bdaj().bfzg();
    }

    [SpecialName]
    internal virtual void Y(double value)
    {
        GraphicsStateExtensions.SetStrokeWidth(this, value, true);
    }

    [SpecialName]
    internal virtual LineCap2 Geometry()
    {
        return Properties.bdaj().bfzi();
    }

    [SpecialName]
    internal virtual void Geometry(LineCap2 value)
    {
        GraphicsStateExtensions.SetStrokeLineCap(this, value, true);
    }

    [SpecialName]
    internal virtual BlendKind Animation()
    {
        return Properties.bdaj().bfzk();
    }

    [SpecialName]
    internal virtual void Animation(BlendKind value)
    {
        GraphicsStateExtensions.SetStrokeLineJoin(this, value, true);
    }

    [SpecialName]
    internal virtual double Rotation()
    {
        return Properties.bdaj().bfzm();
    }

    [SpecialName]
    internal virtual void Rotation(double value)
    {
        GraphicsStateExtensions.SetStrokeMiterLimit(this, value, true);
    }

    [SpecialName]
    internal virtual CellValue Cursor()
    {
        return Properties.bdaj().bfzo();
    }

    [SpecialName]
    internal virtual void Cursor(CellValue value)
    {
        GraphicsStateExtensions.SetStrokeDashPattern(this, value, true);
    }

    [SpecialName]
    internal virtual bool IsFocusable()
    {
        return Properties.bdaj().bfzq();
    }

    [SpecialName]
    internal virtual void IsFocusable(bool value)
    {
        GraphicsStateExtensions.SetStrokeAdjusted(this, value, true);
    }

    [SpecialName]
    internal virtual void Resources(ConfigHost value)
    {
        GraphicsStateExtensions.SetText(this, value);
    }

    [SpecialName]
    internal virtual bool IsClipped()
    {
        return GraphicsStateExtensions.IsFillEnabled(this);
    }

    [SpecialName]
    internal virtual void IsClipped(bool value)
    {
        GraphicsStateExtensions.SetFillEnabled(this, value);
    }

    [SpecialName]
    internal virtual bool IsSelected()
    {
        return GraphicsStateExtensions.IsStrokeEnabled(this);
    }

    [SpecialName]
    internal virtual void IsSelected(bool value)
    {
        GraphicsStateExtensions.SetStrokeEnabled(this, value);
    }

    [SpecialName]
    internal virtual bool IsLocked()
    {
        return GraphicsStateExtensions.IsClipEnabled(this);
    }

    [SpecialName]
    internal virtual void IsLocked(bool value)
    {
        GraphicsStateExtensions.SetClipEnabled(this, value);
    }

    [SpecialName]
    internal virtual Brush3 CreateRunBox()
    {
        FontBase font = Properties.bdal().aijl(out var normalizedFontSize);
        jgm simulations = jgm.None;
        if (Properties.bdar())
        {
            simulations |= jgm.BoldSimulation;
        }
        if (font == null)
        {
            return null;
        }
        return new Brush3(normalizedFontSize, font.MeasureText(simulations, false, null));
    }

    internal virtual FontBase GetFont(out double normalizedFontSize)
    {
        return Properties.bdal().aijl(out normalizedFontSize);
    }

    internal virtual void SetFont(FontBase font, double size)
    {
        GraphicsStateExtensions.SetTextFont(this, font, size, true);
    }

    [SpecialName]
    internal virtual double Scale()
    {
        return Properties.bdal().aiit();
    }

    [SpecialName]
    internal virtual void Scale(double value)
    {
        GraphicsStateExtensions.SetTextCharacterSpacing(this, value, true);
    }

    [SpecialName]
    internal virtual double Skew()
    {
        return Properties.bdal().aiiv();
    }

    [SpecialName]
    internal virtual void Skew(double value)
    {
        GraphicsStateExtensions.SetTextWordSpacing(this, value, true);
    }

    [SpecialName]
    internal virtual double Opacity()
    {
        return Properties.bdal().aiix();
    }

    [SpecialName]
    internal virtual void Opacity(double value)
    {
        GraphicsStateExtensions.SetTextHorizontalScaling(this, value, true);
    }

    [SpecialName]
    internal virtual double Width()
    {
        return Properties.bdal().aiiz();
    }

    [SpecialName]
    internal virtual void Width(double value)
    {
        GraphicsStateExtensions.SetTextLeading(this, value, true);
    }

    [SpecialName]
    internal virtual double Height()
    {
        return Properties.bdal().aijh();
    }

    [SpecialName]
    internal virtual void Height(double value)
    {
        GraphicsStateExtensions.SetTextRise(this, value, true);
    }

    [SpecialName]
    internal virtual bool IsSnapped()
    {
        return Properties.bdal().aijj();
    }

    [SpecialName]
    internal virtual void IsSnapped(bool value)
    {
        GraphicsStateExtensions.SetTextKnockout(this, value, true);
    }

    [SpecialName]
    internal virtual bool IsPickable()
    {
        return GraphicsStateExtensions.IsClipEnabled(this);
    }

    [SpecialName]
    internal virtual void IsPickable(bool value)
    {
        GraphicsStateExtensions.SetClipEnabled(this, value);
    }

    [SpecialName]
    internal virtual FillMode Outline()
    {
        return FillMode.NonzeroWindingNumber;
    }

    [SpecialName]
    internal virtual void Outline(FillMode value)
    {
    }

    [SpecialName]
    internal virtual void Shadow(hvc value)
    {
        GraphicsStateExtensions.SetDeviceIndependent(this, value);
    }

    [SpecialName]
    internal virtual ColorIntentValue Alignment()
    {
        return new ColorIntentValue(Properties.bdan().bqhf());
    }

    [SpecialName]
    internal virtual void Alignment(ColorIntentValue value)
    {
        GraphicsStateExtensions.SetRenderingIntent(this, value, true);
    }

    [SpecialName]
    internal virtual PdfValue Position()
    {
        return Properties.bdan().bqhh();
    }

    [SpecialName]
    internal virtual void Position(PdfValue value)
    {
        GraphicsStateExtensions.SetBlendMode(this, value, true);
    }

    [SpecialName]
    internal virtual PdfValue Size()
    {
        return Properties.bdan().bqhj();
    }

    [SpecialName]
    internal virtual void Size(PdfValue value)
    {
        GraphicsStateExtensions.SetSoftMask(this, value, true);
    }

    [SpecialName]
    internal virtual bool IsAlphaSource()
    {
        return Properties.bdan().bqhn();
    }

    [SpecialName]
    internal virtual void IsAlphaSource(bool value)
    {
        GraphicsStateExtensions.SetAlphaSource(this, value, true);
    }

    [SpecialName]
    internal virtual BinarySequence Padding()
    {
        return Properties.bdan().bqhp();
    }

    [SpecialName]
    internal virtual void Padding(BinarySequence value)
    {
        GraphicsStateExtensions.SetBlackPointCompensation(this, value, true);
    }

    [SpecialName]
    internal virtual void Tooltip(ExtendedGraphicsState value)
    {
        GraphicsStateExtensions.SetDeviceDependent(this, value);
    }

    [SpecialName]
    internal virtual bool IsHoverable()
    {
        return Properties.bdap().GetFillOverprint();
    }

    [SpecialName]
    internal virtual void IsHoverable(bool value)
    {
        GraphicsStateExtensions.SetOverprintFill(this, value, true);
    }

    [SpecialName]
    internal virtual bool IsDraggable()
    {
        return Properties.bdap().GetStrokeOverprint();
    }

    [SpecialName]
    internal virtual void IsDraggable(bool value)
    {
        GraphicsStateExtensions.SetOverprintStroke(this, value, true);
    }

    [SpecialName]
    internal virtual int ZIndex()
    {
        return Properties.bdap().GetOverprintMode();
    }

    [SpecialName]
    internal virtual void ZIndex(int value)
    {
        GraphicsStateExtensions.SetOverprintMode(this, value, true);
    }

    [SpecialName]
    internal virtual PdfValue Offset()
    {
        return Properties.bdap().GetBlackGeneration();
    }

    [SpecialName]
    internal virtual void Offset(PdfValue value)
    {
        GraphicsStateExtensions.SetBlackGeneration(this, value, true);
    }

    [SpecialName]
    internal virtual PdfValue Anchor()
    {
        return Properties.bdap().GetUndercolorRemoval();
    }

    [SpecialName]
    internal virtual void Anchor(PdfValue value)
    {
        GraphicsStateExtensions.SetUndercolorRemoval(this, value, true);
    }

    [SpecialName]
    internal virtual PdfValue Pivot()
    {
        return Properties.bdap().GetTransfer();
    }

    [SpecialName]
    internal virtual void Pivot(PdfValue value)
    {
        GraphicsStateExtensions.SetTransfer(this, value, true);
    }

    [SpecialName]
    internal virtual PdfValue Origin()
    {
        return Properties.bdap().GetHalftone();
    }

    [SpecialName]
    internal virtual void Origin(PdfValue value)
    {
        GraphicsStateExtensions.SetHalftone(this, value, true);
    }

    [SpecialName]
    internal virtual Point4? ClipRegion()
    {
        return Properties.bdap().GetHalftoneOrigin();
    }

    [SpecialName]
    internal virtual void ClipRegion(Point4? value)
    {
        GraphicsStateExtensions.SetHalftoneOrigin(this, value.Value, true);
    }

    [SpecialName]
    internal virtual double Radius()
    {
        return Properties.bdap().GetFlatness();
    }

    [SpecialName]
    internal virtual void Radius(double value)
    {
        GraphicsStateExtensions.SetFlatness(this, value, true);
    }

    [SpecialName]
    internal virtual double Depth()
    {
        return Properties.bdap().GetSmoothness();
    }

    [SpecialName]
    internal virtual void Depth(double value)
    {
        GraphicsStateExtensions.SetSmoothness(this, value, true);
    }

    /// <summary>
    /// buei runs only when SetStateIfChanged reports a change and the element kind is not Group; an
    /// identical value or a group element leaves it uncalled.
    /// </summary>
    private void ApplyState(ref ColorSpace3 target, ColorSpace3 value)
    {
        if (GraphicsStateExtensions.SetStateIfChanged(this, ref target, value) && __nb53b0d83d95d8fd8226d6141() != PageElementKind.Group)
        {
            buei();
        }
    }

    /// <summary>
    /// Returns false as soon as the stored Transform differs from the given one; otherwise the
    /// answer comes from Properties.bday with the state and this element's renderer.
    /// </summary>
    internal bool TryGetTransform(ColorSpace3 state, ref AffineTransform2 transform)
    {
        if (!Transform.ValueEquals(ref transform))
        {
            return false;
        }
        return Properties.bday(state, GetRenderer());
    }

    /// <summary>
    /// Collects blending, masking and opacity information for the element and returns true when at
    /// least one of the three is present.
    /// </summary>
    internal bool GetHitTestInfo(out IntentType intent, out SoftMask softMask, out double opacity, out bool hasIntent, out bool hasSoftMask, out bool hasOpacity)
    {
        hasIntent = bxu.acuk(Position(), out intent);
        // Images whose image object reports mjc get no soft mask regardless of the state entry.
        if (__nb53b0d83d95d8fd8226d6141() == PageElementKind.Image && ((ImageElement)this).GetImageObject().mjc())
        {
            softMask = null;
            hasSoftMask = false;
        }
        else
        {
            softMask = SoftMask.brhx(Size());
            hasSoftMask = softMask != null;
        }
        // Only geometry, image and group elements take opacity from StrokeWidth; for example 0.5
        // sets hasOpacity, while 1.0 or any other element kind yields 1.0 and false.
        switch (__nb53b0d83d95d8fd8226d6141())
        {
            case PageElementKind.Geometry:
            case PageElementKind.Image:
            case PageElementKind.Group:
                opacity = StrokeWidth();
                hasOpacity = opacity < 1.0;
                break;
            default:
                opacity = 1.0;
                hasOpacity = false;
                break;
        }
        return (hasIntent || hasSoftMask) || hasOpacity;
    }

    /// <summary>
    /// Copies another element's matrix and graphics state into this one; the mode decides how the
    /// state is copied.
    /// </summary>
    private protected void CopyFrom(ShapeElement source, AttachMode mode)
    {
        Transform = source.Transform;
        if (mode == null)
        {
            // Without a mode the state is resolved from the source through ResolveState, which
            // receives the source's field by reference.
            Properties = GraphicsStateExtensions.ResolveState(source, ref source.Properties);
        }
        else
        {
            Properties = source.Properties.CloneWith(mode);
        }
    }

    /// <summary>
    /// Composes this element's Transform with the matrices reported by TryGetParent, walking up
    /// until no parent is found, then optionally prepends the top element's owner matrix.
    /// </summary>
    private protected AffineTransform2 GetFullTransform()
    {
        AffineTransform2 transform = Transform;
        ShapeElement element = this;
        while (TryGetParent(element, out var parent, out var parentTransform))
        {
            transform.PrependMatrix(in parentTransform);
            element = parent;
        }
        // Only a top element that is a transform owner contributes an extra matrix, and it must be
        // a ChildGroup for the cast below to succeed.
        if (element.IsTransformOwner())
        {
            AffineTransform2 ownerTransform;
            // An ImageContext owner supplies byze, a FormField owner supplies its own matrix, and
            // any other owner contributes an empty matrix.
            jgb owner = ((ChildGroup)element).bucm;
            if (!(owner is ImageContext imageContext))
            {
                if (!(owner is FormField formField))
                {
                    ownerTransform = AffineTransform2.GetEmpty();
                }
                else
                {
                    ownerTransform = formField.__n591a572a6c7e81ffa37c42d6();
                }
            }
            else
            {
                ownerTransform = imageContext.byze();
            }
            transform.PrependMatrix(in ownerTransform);
        }
        return transform;
    }

    /// <summary>
    /// The style provider resolves to the bucn value of budv.
    /// </summary>
    PdfDocument IStyleProvider2.GetStyle()
    {
        return budv.bucn;
    }

    /// <summary>
    /// Returns the live Properties field with no copying or resolution.
    /// </summary>
    ColorSpace3 ColorRange.GetGraphicsState()
    {
        return Properties;
    }

    /// <summary>
    /// Goes through ApplyState, so change detection and buei apply.
    /// </summary>
    void ColorRange.SetGraphicsState(ColorSpace3 value)
    {
        ApplyState(ref Properties, value);
    }

    /// <summary>
    /// Assigns Properties directly, bypassing ApplyState, so buei is not called.
    /// </summary>
    void ColorRange.ReplaceGraphicsState(ColorSpace3 value)
    {
        Properties = value;
    }

    /// <summary>
    /// Each IGraphicsStyle member forwards to the matching virtual member, so callers using the
    /// interface get subclass overrides.
    /// </summary>
    void IGraphicsStyle.State(ColorSpace3 value)
    {
        State(value);
    }

    void IGraphicsStyle.Clip(egq value)
    {
        Clip(value);
    }

    bool IGraphicsStyle.IsVisible()
    {
        return IsVisible();
    }

    void IGraphicsStyle.IsVisible(bool value)
    {
        IsVisible(value);
    }

    ColorSpecification2 IGraphicsStyle.Stroke()
    {
        return Stroke();
    }

    void IGraphicsStyle.Stroke(ColorSpecification2 value)
    {
        Stroke(value);
    }

    double IGraphicsStyle.StrokeWidth()
    {
        return StrokeWidth();
    }

    void IGraphicsStyle.StrokeWidth(double value)
    {
        StrokeWidth(value);
    }

    FillMode IGraphicsStyle.Fill()
    {
        return Fill();
    }

    void IGraphicsStyle.Fill(FillMode value)
    {
        Fill(value);
    }

    void IGraphicsStyle.Effect(ghy value)
    {
        Effect(value);
    }

    bool IGraphicsStyle.IsHitTestable()
    {
        return IsHitTestable();
    }

    void IGraphicsStyle.IsHitTestable(bool value)
    {
        IsHitTestable(value);
    }

    ColorSpecification2 IGraphicsStyle.Background()
    {
        return Background();
    }

    void IGraphicsStyle.Background(ColorSpecification2 value)
    {
        Background(value);
    }

    double IGraphicsStyle.X()
    {
        return X();
    }

    void IGraphicsStyle.X(double value)
    {
        X(value);
    }

    double IGraphicsStyle.Y()
    {
        return Y();
    }

    void IGraphicsStyle.Y(double value)
    {
        Y(value);
    }

    LineCap2 IGraphicsStyle.Geometry()
    {
        return Geometry();
    }

    void IGraphicsStyle.Geometry(LineCap2 value)
    {
        Geometry(value);
    }

    BlendKind IGraphicsStyle.Animation()
    {
        return Animation();
    }

    void IGraphicsStyle.Animation(BlendKind value)
    {
        Animation(value);
    }

    double IGraphicsStyle.Rotation()
    {
        return Rotation();
    }

    void IGraphicsStyle.Rotation(double value)
    {
        Rotation(value);
    }

    CellValue IGraphicsStyle.Cursor()
    {
        return Cursor();
    }

    void IGraphicsStyle.Cursor(CellValue value)
    {
        Cursor(value);
    }

    bool IGraphicsStyle.IsFocusable()
    {
        return IsFocusable();
    }

    void IGraphicsStyle.IsFocusable(bool value)
    {
        IsFocusable(value);
    }

    void IGraphicsStyle.Resources(ConfigHost value)
    {
        Resources(value);
    }

    bool IGraphicsStyle.IsClipped()
    {
        return IsClipped();
    }

    void IGraphicsStyle.IsClipped(bool value)
    {
        IsClipped(value);
    }

    bool IGraphicsStyle.IsSelected()
    {
        return IsSelected();
    }

    void IGraphicsStyle.IsSelected(bool value)
    {
        IsSelected(value);
    }

    bool IGraphicsStyle.IsLocked()
    {
        return IsLocked();
    }

    void IGraphicsStyle.IsLocked(bool value)
    {
        IsLocked(value);
    }

    /// <summary>
    /// Computed on every read by CreateRunBox and can be null when no font is set.
    /// </summary>
    Brush3 IGraphicsStyle.RunBox
    {
        get
        {
            return CreateRunBox();
        }
    }

    FontBase IGraphicsStyle.GetFont(out double normalizedFontSize)
    {
        return GetFont(out normalizedFontSize);
    }

    void IGraphicsStyle.SetFont(FontBase font, double size)
    {
        SetFont(font, size);
    }

    double IGraphicsStyle.Scale()
    {
        return Scale();
    }

    void IGraphicsStyle.Scale(double value)
    {
        Scale(value);
    }

    double IGraphicsStyle.Skew()
    {
        return Skew();
    }

    void IGraphicsStyle.Skew(double value)
    {
        Skew(value);
    }

    double IGraphicsStyle.Opacity()
    {
        return Opacity();
    }

    void IGraphicsStyle.Opacity(double value)
    {
        Opacity(value);
    }

    double IGraphicsStyle.Width()
    {
        return Width();
    }

    void IGraphicsStyle.Width(double value)
    {
        Width(value);
    }

    double IGraphicsStyle.Height()
    {
        return Height();
    }

    void IGraphicsStyle.Height(double value)
    {
        Height(value);
    }

    bool IGraphicsStyle.IsSnapped()
    {
        return IsSnapped();
    }

    void IGraphicsStyle.IsSnapped(bool value)
    {
        IsSnapped(value);
    }

    bool IGraphicsStyle.IsPickable()
    {
        return IsPickable();
    }

    void IGraphicsStyle.IsPickable(bool value)
    {
        IsPickable(value);
    }

    FillMode IGraphicsStyle.Outline()
    {
        return Outline();
    }

    void IGraphicsStyle.Outline(FillMode value)
    {
        Outline(value);
    }

    void IGraphicsStyle.Shadow(hvc value)
    {
        Shadow(value);
    }

    ColorIntentValue IGraphicsStyle.Alignment()
    {
        return Alignment();
    }

    void IGraphicsStyle.Alignment(ColorIntentValue value)
    {
        Alignment(value);
    }

    PdfValue IGraphicsStyle.Position()
    {
        return Position();
    }

    void IGraphicsStyle.Position(PdfValue value)
    {
        Position(value);
    }

    PdfValue IGraphicsStyle.Size()
    {
        return Size();
    }

    void IGraphicsStyle.Size(PdfValue value)
    {
        Size(value);
    }

    bool IGraphicsStyle.IsAlphaSource()
    {
        return IsAlphaSource();
    }

    void IGraphicsStyle.IsAlphaSource(bool value)
    {
        IsAlphaSource(value);
    }

    BinarySequence IGraphicsStyle.Padding()
    {
        return Padding();
    }

    void IGraphicsStyle.Padding(BinarySequence value)
    {
        Padding(value);
    }

    void IGraphicsStyle.Tooltip(ExtendedGraphicsState value)
    {
        Tooltip(value);
    }

    bool IGraphicsStyle.IsHoverable()
    {
        return IsHoverable();
    }

    void IGraphicsStyle.IsHoverable(bool value)
    {
        IsHoverable(value);
    }

    bool IGraphicsStyle.IsDraggable()
    {
        return IsDraggable();
    }

    void IGraphicsStyle.IsDraggable(bool value)
    {
        IsDraggable(value);
    }

    int IGraphicsStyle.ZIndex()
    {
        return ZIndex();
    }

    void IGraphicsStyle.ZIndex(int value)
    {
        ZIndex(value);
    }

    PdfValue IGraphicsStyle.Offset()
    {
        return Offset();
    }

    void IGraphicsStyle.Offset(PdfValue value)
    {
        Offset(value);
    }

    PdfValue IGraphicsStyle.Anchor()
    {
        return Anchor();
    }

    void IGraphicsStyle.Anchor(PdfValue value)
    {
        Anchor(value);
    }

    PdfValue IGraphicsStyle.Pivot()
    {
        return Pivot();
    }

    void IGraphicsStyle.Pivot(PdfValue value)
    {
        Pivot(value);
    }

    PdfValue IGraphicsStyle.Origin()
    {
        return Origin();
    }

    void IGraphicsStyle.Origin(PdfValue value)
    {
        Origin(value);
    }

    Point4? IGraphicsStyle.ClipRegion()
    {
        return ClipRegion();
    }

    void IGraphicsStyle.ClipRegion(Point4? value)
    {
        ClipRegion(value);
    }

    double IGraphicsStyle.Radius()
    {
        return Radius();
    }

    void IGraphicsStyle.Radius(double value)
    {
        Radius(value);
    }

    double IGraphicsStyle.Depth()
    {
        return Depth();
    }

    void IGraphicsStyle.Depth(double value)
    {
        Depth(value);
    }

    /// <summary>
    /// Finds the next element up the chain and the matrix to apply for that step; used by
    /// GetFullTransform.
    /// </summary>
    internal static bool TryGetParent(ShapeElement element, [NotNullWhen(true)] out ShapeElement parent, out AffineTransform2 transform)
    {
        // A regular child reports its budw owner, together with that owner's own Transform.
        if (element.budw != null)
        {
            parent = element.budw.Owner;
            transform = parent.Transform;
            return true;
        }
        // An element that is its own budv root owned by a FormInstance climbs to the form, using
        // the form's Geometry2 matrix (or an empty one) with the form's Transform prepended.
        if ((object)element == element.budv && element.budv.bucm is FormInstance form)
        {
            parent = form;
            transform = (form.Geometry2?.__n591a572a6c7e81ffa37c42d6()) ?? AffineTransform2.GetEmpty();
            transform.PrependMatrix(in form.Transform);
            return true;
        }
        // With neither link the chain ends, returning false with a null parent and an empty
        // matrix.
        parent = null;
        transform = AffineTransform2.GetEmpty();
        return false;
    }
}
