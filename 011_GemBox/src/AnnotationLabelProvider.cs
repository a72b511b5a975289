/*
 * Wraps a graphics style so annotation code can read and change its appearance, and declares an
 * XML node writer with a fixed name, namespace and subject. AnnotationStyleAdapter pairs each
 * getter and setter with one property of the wrapped IGraphicsStyle and checks ranges before any
 * write. Its static CopyStyle carries style state from one style to another, including between
 * styles that belong to different documents.
 */
using System;
using System.Diagnostics;

internal sealed class AnnotationLabelProvider : XmlNodeWriter
{
    /// <summary>
    /// Passes 0 as the base's second argument, and every string this writer reports comes from
    /// StringTable.
    /// </summary>
    public AnnotationLabelProvider(
        DefinitionContext context) :
        base(context, 0)
    {
    }

    public override string XmlElementName
    {
        get { return StringTable.bvwc(-1060850710); }
    }

    public override string XmlNamespace
    {
        get { return StringTable.bvwc(-1060850891); }
    }

    public override string GetSubject
    {
        get { return StringTable.bvwc(-1060850879); }
    }

    public override string GetDescription
    {
        get { return string.Empty; }
    }
}

internal sealed class AnnotationStyleAdapter
{
    /// <summary>
    /// This is the wrapped style. Every accessor reads or writes it directly, and the adapter keeps
    /// no copy of its own.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IGraphicsStyle style;

    internal AnnotationStyleAdapter(
        IGraphicsStyle style)
    {
        this.style = style;
    }

    public bool GetIsVisible()
    {
        return style.IsLocked;
    }

    public void SetIsVisible(
        bool value)
    {
        style.IsLocked = value;
    }

    public ColorSpecification2 GetColor()
    {
        return style.Origin;
    }

    public void SetColor(
        ColorSpecification2 color)
    {
        style.Origin = color.mkp(style);
    }

    public double GetOpacity()
    {
        return style.Height;
    }

    public void SetOpacity(
        double value)
    {
        // The test is written as negated comparisons so that NaN, which fails both, is rejected
        // too. For example, 1.5 throws and 0.5 is stored.
        if (!(value >= 0d) || !(value <= 1d))
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105717), value, RangeFormatter.bqkw(0, 1));
        }

        style.Height = value;
    }

    public double GetBorderWidth()
    {
        return style.Opacity;
    }

    public void SetBorderWidth(
        double value)
    {
        // The ValidateDouble result must be at least zero, but the original value is what gets
        // stored. For example, -2 throws.
        style.Opacity =
            NumericValue.ValidateDouble(value) >= 0d ? value :
                throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105698), value,
                    StringTable.bvwc(-1060900555));
    }

    public LineCap2 GetLineCap()
    {
        return style.Shadow;
    }

    public void SetLineCap(
        LineCap2 value)
    {
        // An enum parameter can carry any integer, so values outside Butt through Square are
        // refused before they reach the style.
        if (value < LineCap2.Butt || value > LineCap2.Square)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105711), value, RangeFormatter.bqkw(LineCap2.Butt, LineCap2.Square));
        }

        style.Shadow = value;
    }

    public BlendKind GetLineJoin()
    {
        return style.Outline;
    }

    public void SetLineJoin(
        BlendKind value)
    {
        if (value < BlendKind.Miter || value > BlendKind.Bevel)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105884), value, RangeFormatter.bqkw(BlendKind.Miter, BlendKind.Bevel));
        }

        style.Outline = value;
    }

    public double GetMiterLimit()
    {
        return style.Rotation;
    }

    public void SetMiterLimit(
        double value)
    {
        // The limit must be at least 1, so 0.5 throws, and the negated form also rejects a value
        // that does not compare.
        if (!(NumericValue.ValidateDouble(value) >= 1d))
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105857), value, RangeFormatter.bqkq(1));
        }

        style.Rotation = value;
    }

    public CellValue GetLineStyle()
    {
        return style.Margin;
    }

    public void SetLineStyle(
        CellValue value)
    {
        style.Margin = value;
    }

    public bool GetIsDashed()
    {
        return style.IsHidden;
    }

    public void SetIsDashed(
        bool value)
    {
        style.IsHidden = value;
    }

    internal static void CopyStyle(
        IGraphicsStyle target,
        IGraphicsStyle source)
    {
        // Copies IsLocked first and then applies one StyleTarget to the target. That value is a
        // fixed default when source is null, the source's resolved stroke when both styles share a
        // PdfDocument, and otherwise a value converted through a link that the target document
        // creates to the source document.
        StyleTarget filter;
        if (source != null)
        {
            target.IsLocked = source.IsLocked;
            PdfDocument targetDocument = target.__nad47f55cc4c8fab9f0171954();
            PdfDocument sourceDocument = source.__nad47f55cc4c8fab9f0171954();

            filter = ReferenceEquals(targetDocument, sourceDocument)
                ? GraphicsStateExtensions.ResolveStroke(source)
                : source.__n833c2e2fcc9d695c43fb4c41().bdaj().__nf21c58efe01c5c85484fb365(targetDocument.CreateLink(sourceDocument));
        }
        else
        {
            filter = StyleTarget.bfyq;
        }

        target.ApplyFilter(filter);
    }

    internal static void CopyStyle(
        IGraphicsStyle target,
        AnnotationStyleAdapter source)
    {
        // Unwraps the adapter, so a null adapter becomes a null style and the default branch runs.
        CopyStyle(target, source != null ? source.style : null);
    }
}
