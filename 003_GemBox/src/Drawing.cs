/*
 * Two helpers for drawing annotations. PdfNamedValue stores a namespace URI, a local name and a
 * value, and can copy itself. PdfAnnotationRenderer draws an IBorderItem inside its bounds. Render
 * first trims the item's drawing area against the visible area. It then may open a hyperlink,
 * draws the content (through a separate signature context when the drawing context calls for one),
 * and closes the hyperlink and any clip it pushed. Each Push on the DrawingContext2 is matched by
 * a Pop, so the caller's clip state is restored.
 */
using System;
using System.Diagnostics;

internal sealed class PdfNamedValue : ICloneable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string namespaceUri;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string localName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object value;

    public PdfNamedValue(string a, string b, object c)
    {
        namespaceUri = a;
        localName = b;
        value = c;
    }

    public string GetNamespaceUri() => namespaceUri;
    public string GetLocalName() => localName;
    public object GetValue() => value;

    public bool IsStringValue() => GetValue() is string;
    public string GetStringValue() => GetValue() as string;

    public PartContent GetObjectValue() => GetValue() as PartContent;

    object ICloneable.Clone() => CloneWith(null);

    /// <summary>
    /// PartContent values are copied through avvx with the filter; any other value, such as a
    /// string, is reused as is. Clone passes a null filter.
    /// </summary>
    public PdfNamedValue CloneWith(Predicate<PdfNamedValue> a) => new(GetNamespaceUri(), GetLocalName(), GetObjectValue()?.avvx(a, null) ?? GetValue());
}

internal sealed class PdfAnnotationRenderer
{
    private readonly IBorderItem item;
    private readonly ClipRegion bounds;
    private readonly ClipRegion visibleArea;

    public PdfAnnotationRenderer(IBorderItem a, ClipRegion b, ClipRegion c)
    {
        item = a;
        bounds = b;
        visibleArea = c;
    }

    internal ClipRegion GetBounds() => bounds;

    public void Render(DrawingContext2 a, RenderOptions2 b, NameRegistry c, ClipRegion d, double e)
    {
        // Nothing is drawn when either zor() or zot() of the bounds is zero or negative.
        if (bounds.zor() <= 0d || bounds.zot() <= 0d) return;

        ClipRegion area = item.__nc7492ae79d3a2b228cfdb2c7(bounds);
        ClipRegion clip = area;
        bool clipped = false;

        // Each side check trims clip only when both d and clip extend past visibleArea on that
        // side by more than about 0.0001. This keeps floating-point rounding from starting a clip.
        if (d.zop() < visibleArea.zop() - 9.999999747378752e-05 && clip.zop() < visibleArea.zop() - 9.999999747378752e-05)
        {
            double shift = visibleArea.zop() - area.zop();
            clip.zoq(visibleArea.zop());
            clip.zou(clip.zot() - shift);
            clipped = true;
        }

        if (d.zon() < visibleArea.zon() - 9.999999747378752e-05 && clip.zon() < visibleArea.zon() - 9.999999747378752e-05)
        {
            double shift = visibleArea.zon() - area.zon();
            clip.zoo(visibleArea.zon());
            clip.zos(clip.zor() - shift);
            clipped = true;
        }

        if (visibleArea.zpd() < d.zpd() - 9.999999747378752e-05 && visibleArea.zpd() < clip.zpd() - 9.999999747378752e-05)
        {
            // The far-side checks shorten the extent by the overflow rather than moving the start.
            // For example, area.zpd() of 120 against visibleArea.zpd() of 100 takes 20 off
            // clip.zor().
            double overflow = area.zpd() - visibleArea.zpd();
            clip.zos(clip.zor() - overflow);
            clipped = true;
        }

        if (visibleArea.zpe() < d.zpe() - 9.999999747378752e-05 && visibleArea.zpe() < clip.zpe() - 9.999999747378752e-05)
        {
            double overflow = area.zpe() - visibleArea.zpe();
            clip.zou(clip.zot() - overflow);
            clipped = true;
        }

        if (clipped)
        {
            // Trimming can leave an empty extent. This return happens before Push, so no Pop is
            // owed.
            if (clip.zor() <= 0d || clip.zot() <= 0d) return;
            a.Push();
            a.IntersectClip(clip);
        }

        // The same zpo(d, area) region is later passed to EndHyperlink, so the opening and closing
        // of the link use matching geometry.
        bool hyperlink = item.cauo() != null && !ClipRegion.zpo(d, area).zov();
        if (hyperlink)
        {
            NewNode.dbtp(a, item.cauo(), c);
        }

        if (a.IsSignatureAnnotation(item.__na604468b58c66e0ef5cefd52().rxw()))
        {
            // The signature context draws in local coordinates. The bounds start at the origin, d
            // is shifted by the bounds' zon() and zop(), and scale e is prepended when it is not
            // 1.
            DrawingContext2 signatureContext = a.CreateSignatureDrawingContext(bounds);
            using (signatureContext)
            {
                if (signatureContext != null)
                {
                    if (e != 1d) signatureContext.PrependTransform(PointFactory.bpim(e, e));
                    var localBounds = new ClipRegion(0d, 0d, bounds.zor(), bounds.zot());
                    var localClip = new ClipRegion(d.zon() - bounds.zon(), d.zop() - bounds.zop(), d.zor(), d.zot());
                    RenderContent(signatureContext, item, localClip, localBounds, item.__nc7492ae79d3a2b228cfdb2c7(localBounds), b, c);
                }
                else
                {
                    RenderContent(a, item, d, bounds, area, b, c);
                }
            }
        }
        else
        {
            RenderContent(a, item, d, bounds, area, b, c);
        }

        if (hyperlink)
        {
            a.EndHyperlink(ClipRegion.zpo(d, area));
        }

        if (clipped)
        {
            a.Pop();
        }
    }

    private static void RenderContent(DrawingContext2 a, IBorderItem b, ClipRegion c, ClipRegion d, ClipRegion e, RenderOptions2 f, NameRegistry g)
    {
        // The clip to c is pushed only when c.zpm(e) is false, which avoids an extra Push/Pop
        // pair.
        bool clip = !c.zpm(e);
        if (clip)
        {
            a.Push();
            a.IntersectClip(c);
        }
        b.__nc4a868177b56dd1e938f8614(a, f, g, d);
        if (clip) a.Pop();
    }
}
