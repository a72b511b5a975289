/// <summary>
/// Exposes getters and setters over an IShapeStyle, each forwarding to a style member whose name
/// may differ from the accessor's, such as SetVisible to SetShadowEnabled or GetOpacity to
/// GetShadowOffsetX. Several setters check the range first and throw ArgumentOutOfRangeException
/// before anything is written. The static CopyStyle overloads copy one flag and a FontKey between
/// styles, building the key differently when the styles belong to different documents.
/// </summary>
internal sealed class StyleAccessor
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IShapeStyle style;

    internal StyleAccessor(IShapeStyle shapeStyle)
    {
        style = shapeStyle;
    }

    public bool GetVisible()
    {
        return style.__nbd2eb3049297ddab6f6cbc3a();
    }

    public void SetVisible(bool value)
    {
        style.SetShadowEnabled(value);
    }

    public ColorValue4 GetStroke()
    {
        return style.__ndf54bda0b5ab7ba88d08dcca();
    }

    public void SetStroke(ColorValue4 value)
    {
        style.SetShadowBrush(value.Transform(style));
    }

    public double GetOpacity()
    {
        return style.GetShadowOffsetX();
    }

    public void SetOpacity(double value)
    {
        IShapeStyle target = style;
        // Accepts 0 through 1 inclusive. The test is written as a negated range, so NaN, which
        // fails both comparisons, is rejected too.
        if (!(value >= 0 && value <= 1))
            throw new System.ArgumentOutOfRangeException("value", value, StringFormatter.amem(0, 1));

        target.__nc257badc2d22471ad893fbb1(value);
    }

    public double GetStrokeWidth()
    {
        return style.GetShadowOffsetY();
    }

    public void SetStrokeWidth(double value)
    {
        IShapeStyle target = style;
        // The check applies to the value returned by NumericObject.ValidateNumber, and 0 passes.
        if (!(NumericObject.ValidateNumber(value) >= 0))
            throw new System.ArgumentOutOfRangeException("value", value, "value must be positive number");

        target.SetShadowOffsetY(value);
    }

    public LineCapStyle GetLineCap()
    {
        return style.GetPatternFill();
    }

    public void SetLineCap(LineCapStyle value)
    {
        IShapeStyle target = style;
        // Only the integer values 0, 1 and 2 pass, so any other int cast to the enum is rejected.
        if (!((int)value >= 0 && (int)value <= 2))
            throw new System.ArgumentOutOfRangeException("value", value, StringFormatter.amem(LineCapStyle.Butt, LineCapStyle.Square));

        target.SetPatternFill(value);
    }

    public LineJoin GetLineJoin()
    {
        return style.GetJoinStyle();
    }

    public void SetLineJoin(LineJoin value)
    {
        IShapeStyle target = style;
        // The same 0 to 2 check as SetLineCap.
        if (!((int)value >= 0 && (int)value <= 2))
            throw new System.ArgumentOutOfRangeException("value", value, StringFormatter.amem(LineJoin.Miter, LineJoin.Bevel));

        target.SetJoinStyle(value);
    }

    public double GetMiterLimit()
    {
        return style.GetMiterLimit();
    }

    public void SetMiterLimit(double value)
    {
        IShapeStyle target = style;
        if (!(NumericObject.ValidateNumber(value) >= 1))
            throw new System.ArgumentOutOfRangeException("value", value, StringFormatter.ameg(1));

        target.SetMiterLimit(value);
    }

    public Weights GetDashStyle()
    {
        return style.GetBlendMode();
    }

    public void SetDashStyle(Weights value)
    {
        style.SetBlendMode(value);
    }

    public bool GetAntialias()
    {
        return style.__ndaff7100da326c0840570f39();
    }

    public void SetAntialias(bool value)
    {
        style.SetAntialias(value);
    }

    internal static void CopyStyle(IShapeStyle target, IShapeStyle source)
    {
        FontKey key;
        if (source != null)
        {
            target.SetShadowEnabled(source.__nbd2eb3049297ddab6f6cbc3a());

            PdfDocument2 targetDocument = target.__n724c6c05fcfcda8ba1fdd15f();
            PdfDocument2 sourceDocument = source.__n724c6c05fcfcda8ba1fdd15f();

            // For styles in different documents, the key is built through
            // targetDocument.cttu(sourceDocument); within one document ColorFactory.brgu supplies
            // it. A null source uses FontKey.bbmz and leaves the flag untouched.
            if (!ReferenceEquals(targetDocument, sourceDocument))
                key = source.__na2aa62eca538288bc4c646ad().aruu().__nd877e7753c94ce28df2d920c(targetDocument.cttu(sourceDocument));
            else
                key = ColorFactory.brgu(source);
        }
        else
            key = FontKey.bbmz;

        target.__n2570b43f961fa1c577adbd67(key);
    }

    internal static void CopyStyle(IShapeStyle target, StyleAccessor source)
    {
        // A null accessor is passed on as a null style.
        CopyStyle(target, source != null ? source.style : null);
    }
}
