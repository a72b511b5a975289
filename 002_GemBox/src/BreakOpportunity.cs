/// <summary>
/// Abstract content element holding tag, section, style, enabled flag, paint context and layout
/// references. It counts as positioned only when a section is set. Visitor calls are routed to the
/// shape layout, floating-object render and shape measure callbacks. It also reads margin anchor
/// and vertical alignment from its section to report which margins are affected.
/// </summary>
internal abstract class BreakOpportunity : ContentElement2
{
    private object tag;
    private RenderContext section;
    private DoubleSize style;
    private bool enabled;
    private PaintState context;
    private NamedElementContainer layout;

    private protected BreakOpportunity()
    {
        // Starts with a fresh PaintState, so GetContext returns an object until SetContext
        // replaces it.
        SetContext(new PaintState());
    }

    public object GetTag()
    {
        return tag;
    }

    public void SetTag(object value)
    {
        tag = value;
    }

    public RenderContext GetSection()
    {
        return section;
    }

    public void SetSection(RenderContext value)
    {
        section = value;
    }

    public DoubleSize GetStyle()
    {
        return style;
    }

    public void SetStyle(DoubleSize value)
    {
        style = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public PaintState GetContext()
    {
        return context;
    }

    public void SetContext(PaintState value)
    {
        context = value;
    }

    public NamedElementContainer GetLayout()
    {
        return layout;
    }

    public void SetLayout(NamedElementContainer value)
    {
        layout = value;
    }

    public bool HasSection()
    {
        return GetSection() != null;
    }

    public bool HasSupportedFont()
    {
        // Returns false when there is no anchor, no owner, or the owner is not a LayoutItem;
        // otherwise the result comes from the item's spacing.
        LayoutItem item = GetAnchor()?.GetOwner() as LayoutItem;
        return item != null && item.GetSpacing().IsSupported();
    }

    /// <summary>
    /// Positioned exactly when a section is set; setting the section to null makes the element
    /// unpositioned.
    /// </summary>
    public sealed override bool IsPositioned()
    {
        return HasSection();
    }

    public sealed override IPdfVisitor.VisitResult Accept(IPdfVisitor visitor)
    {
        return (visitor.layoutShapeElement(this));
    }

    public sealed override void AcceptWithArgument(IPdfVisitor visitor, DrawingContext3 drawingContext)
    {
        visitor.renderFloatingObject(drawingContext, this);
    }

    public sealed override double AcceptMeasure(IPdfVisitor visitor)
    {
        return (visitor.measureShape(this));
    }

    public sealed override bool IsAcceptedBy(SoftHyphenator hyphenator)
    {
        return (SoftHyphenator.IsBreakable(this));
    }

    /// <summary>
    /// Only ever sets the flags to true and never clears them, so callers pass in their starting
    /// values. It needs a non-null section and reads both the anchor and the alignment for the
    /// given index.
    /// </summary>
    public void GetMarginFlags(int index, ref bool top, ref bool bottom)
    {
        ParagraphKind anchor = FramePosition.ResolveVerticalAnchor(GetSection().GetResourceMap(), index);
        Alignment alignment = FramePosition.ResolveVerticalAlignment(((GetSection().GetSecondaryContext()).GetAlignment()), index);
        // With a Margin anchor, Center sets both flags, Undefined or Top sets only top, and Bottom
        // sets only bottom. TopMargin and BottomMargin each set one flag, and any other anchor
        // leaves both flags unchanged.
        switch (anchor)
        {
            case ParagraphKind.Margin:
                if (alignment == Alignment.Undefined || alignment == Alignment.Center || alignment == Alignment.Top) { top = true; }

                if (alignment == Alignment.Center || alignment == Alignment.Bottom) { bottom = true; }
                break;
            case ParagraphKind.TopMargin:
                if (alignment == Alignment.Center || alignment == Alignment.Bottom) { top = true; }
                break;
            case ParagraphKind.BottomMargin:
                if (alignment == Alignment.Undefined || alignment == Alignment.Center || alignment == Alignment.Top) { bottom = true; }
                break;
        }

    }
}
