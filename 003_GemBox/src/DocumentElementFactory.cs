/*
 * Holds a Chart3 together with placement values that go to the PathSegment3 base; Evaluate builds
 * a gdq painter from the chart, the options and the image size and does not use the name registry.
 */
using System;

internal sealed class DocumentElementFactory : PathSegment3
{
    private readonly Chart3 chart;

    public DocumentElementFactory(
        Chart3 a,
        bool b,
        AnchorOffset c,
        AnchorOffset d,
        double e,
        double f,
        HyperlinkTarget g)
        : base(
            b,
            c,
            d,
            e,
            f,
            g)
    {
        // Rejecting null here means GetDocument never returns null.
        if (a is null)
            throw new ArgumentNullException(StringTable.GetLabel(-535805918));
        chart = a;
    }

    public Chart3 GetDocument() => chart;

    public override ShapePainter Evaluate(RenderOptions2 a, NameRegistry b, ImageSize c) => new gdq(GetDocument(), a, c);
}
