/*
 * Independent helpers that map tab leader styles to text, copy a graphics state, add a render
 * block to a content collection, and take the first matching layout item out of a filter's span
 * cache.
 */
using System;

internal static class StyleHelpers
{
    #region Methods

    public static string GetLineStyleText(TabLeaderStyle modifier)
    {
        // Lines and Heavy share one string; values without a case give an empty string.
        switch (modifier)
        {
            case TabLeaderStyle.Dashes:
                return ResourceStrings.ResolveString(1898408509);

            case TabLeaderStyle.Dots:
                return ResourceStrings.ResolveString(1898442050);

            case TabLeaderStyle.Lines:
            case TabLeaderStyle.Heavy:
                return ResourceStrings.ResolveString(1898377685);

            case TabLeaderStyle.MiddleDot:
                return ResourceStrings.ResolveString(1898335542);
        }

        return String.Empty;
    }
    public static GraphicsState CloneStyle(GraphicsState font)
    {
        if (font != null)
        {
            var value = new GraphicsState();

            // Copies most settings from the source; pattern and line style fall back to null and
            // Brush4.Default when they are unset.
            value.SetLineWidth(font.GetLineWidth());
            value.SetStartOffset(font.GetStartOffset());
            value.SetEndOffset(font.GetEndOffset());
            value.SetBlendMode(font.GetBlendMode());
            value.SetVisible(font.GetVisible());
            value.SetFillEnabled(font.GetFillEnabled());
            value.SetStrokeEnabled(font.GetStrokeEnabled());
            value.SetIsolated(font.GetIsolated());
            value.SetPattern(font.HasPattern() ? font.GetPattern() : null);
            value.SetStartCap(font.GetStartCap());
            value.SetOverprint(font.GetOverprint());
            value.SetStencil(font.GetStencil());
            value.SetFillRule(font.GetFillRule());
            value.SetAntiAlias(font.GetAntiAlias());
            value.SetAlternating(font.GetAlternating());
            value.SetStrokeAdjust(font.GetStrokeAdjust());
            value.SetLineStyle(font.HasLineStyle() ? font.GetLineStyle() : Brush4.Default);
            value.SetShadow(font.GetShadow());
            value.SetAutoClose(font.GetAutoClose());
            value.SetClipped(font.GetClipped());

            // These settings are not copied: every clone gets the same fixed values regardless of
            // the source.
            value.SetFlatness(6);
            value.SetReversed(false);
            value.SetMiterLimit(3);
            value.SetDashed(false);
            value.SetScale(0.6);
            value.SetScaleUnit(CountRule.Exactly);

            return value;
        }

        return default;
    }
    public static void AddTextBlock(ContentCollection page, LayoutElement? scope, IObjectProvider color, double lineWidth)
    {
        var p = new RenderState();
        
        // A positive lineWidth is used as the width; zero or negative falls back to 145, and 0.6
        // is the other dimension in both cases.
        p.SetSize(new DoubleSize(lineWidth > 0d ? lineWidth : 145, 0.6));
        p.SetTransform(PresetColors.Standard);
        p.SetOwner(color);

        // Without a scope the block goes at top level; otherwise it becomes a child of scope.
        if (scope == null)
            page.Add(p);
        else
            page.AddChild(scope, p);

        // The line break follows only when a positive width was given.
        if (lineWidth > 0d)
            page.AddBreak(p, new BreakMarker(BreakType.LineBreak, null));
    }    

    public static System.Collections.Generic.KeyValuePair<SpanEntry, LayoutItem> TakeFirstMatch(FilterState form)
    {
        // An empty cache returns a default pair and leaves the bottom bound untouched.
        if (form.GetSpanCache().Count == 0)
            return default;

        SpanEntry container = null;
        LayoutItem? rectangle = null;

        // Takes the first key whose element list starts with a LayoutItem holding exactly one
        // RenderState, and that item is removed from the list.
        foreach (var tuple in form.GetSpanCache().Keys)
        {
            if ((rectangle = TakeSingleItem(tuple.GetElements())) != null)
            {
                container = tuple;
                break;
            }
        }

        // The cache is cleared and the bottom bound reset whether or not a match was found;
        // without a match both parts of the pair are null.
        form.GetSpanCache().Clear();
        form.SetBottomBound(0);

        return new System.Collections.Generic.KeyValuePair<SpanEntry, LayoutItem>(container, rectangle);
    }
    private static LayoutItem? TakeSingleItem(ElementListAdapter node)
    {
        // The first element is removed only on a match, so a failed check leaves the list
        // unchanged.
        if (node.First is LayoutItem r && r.Elements.GetCount() == 1 && r.Elements.FirstElement is RenderState)
        {
            node.RemoveFirst();
            return r;
        }
        return null;
    }
    #endregion
}
