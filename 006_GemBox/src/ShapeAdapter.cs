/// <summary>
/// Wraps an IShapeStyle and forwards each get and set to a style member, converting or checking
/// values on the way; the style member reached does not always match the adapter's name. The static
/// CopyFillFrom methods copy graphics state between styles, adapting it when the two styles belong
/// to different documents.
/// </summary>
internal sealed class ShapeAdapter {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IShapeStyle style;

    internal ShapeAdapter(IShapeStyle shapeStyle)
    {
        style = shapeStyle;
    }

    internal RenderingIntentValue GetFill()
    {
        return style.GetTextEffect();
    }

    internal void SetFill(RenderingIntentValue value)
    {
        IShapeStyle target = style;
        // The check runs before anything is stored, so a null intent leaves the style's text
        // effect unchanged.
        if (value.GetIntent() == null)
        {
            throw new System.ArgumentNullException(ResourceStrings.GetString(-1864707602));
        }

        target.SetTextEffect(value);
    }

    public BrushSpec GetBrush()
    {
        // Converts the stored fill-colour operand with BrushFactory.bued; SetBrush goes the other
        // way through EnumConverter.aqzf.
        return BrushFactory.bued(GetRawBrush());
    }

    public void SetBrush(BrushSpec value)
    {
        SetRawBrush(EnumConverter.aqzf(value));
    }

    internal Operand GetRawBrush()
    {
        return style.GetFillColor();
    }

    internal void SetRawBrush(Operand value)
    {
        // The operand passes through PaintBinder.cawp together with the style before it becomes
        // the fill colour.
        style.SetFillColor(PaintBinder.cawp(value, style));
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal LineFormat Stroke {
        get {
            return LineFormat.tea(GetRawStroke());
        }
        set {
            Operand operand;
            if (value == null)
            {
                operand = null;
            }
            else
            {
                operand = value.__n40a31f4507e2f97af99c23f0();
            }

            // A null value and a null operand both fall back to LineFormat.tdt, so SetRawStroke
            // never receives null from this setter.
            if (operand == null)
            {
                operand = LineFormat.tdt;
            }

            SetRawStroke(operand);
        }
    }

    internal Operand GetRawStroke()
    {
        // Reads through __ne3cf71beee0203a9df1de3ef, while SetRawStroke writes through
        // SetLineColor.
        return style.__ne3cf71beee0203a9df1de3ef();
    }

    internal void SetRawStroke(Operand value)
    {
        style.SetLineColor(PaintBinder.cawp(value, style));
    }

    /// <summary>
    /// Visibility is stored in the style's auto-size flag in both directions.
    /// </summary>
    internal bool IsVisible()
    {
        return style.GetAutoSize();
    }

    internal void SetVisible(bool value)
    {
        style.SetAutoSize(value);
    }

    internal Utf8Sequence GetEffect()
    {
        return style.GetGlow();
    }

    internal void SetEffect(Utf8Sequence value)
    {
        style.SetGlow(value ?? throw new System.ArgumentNullException(ResourceStrings.GetString(-1864707629)));
    }

    internal static void CopyFillFrom(IShapeStyle target, IShapeStyle source)
    {
        GraphicsState state;
        if (source != null)
        {
            PdfDocument2 targetDocument = target.__n724c6c05fcfcda8ba1fdd15f();
            PdfDocument2 sourceDocument = source.__n724c6c05fcfcda8ba1fdd15f();
            // When the document objects differ, the source state is cloned using
            // targetDocument.cttu(sourceDocument). When the document is the same,
            // ColorFactory.brgw(source) is used instead. A null source yields
            // GraphicsState.Default.
            if (!ReferenceEquals(targetDocument, sourceDocument))
            {
                state = source.__na2aa62eca538288bc4c646ad().aruy().Clone(targetDocument.cttu(sourceDocument));
            }
            else
            {
                state = ColorFactory.brgw(source);
            }
        }
        else
        {
            state = GraphicsState.Default;
        }

        target.SetShadowStyle(state);
    }

    internal static void CopyFillFrom(IShapeStyle target, ShapeAdapter source)
    {
        // A null adapter counts as a null style, which gives the default state.
        CopyFillFrom(target, source != null ? source.style : null);
    }
}
