internal abstract partial class CachedRenderer<T> : dqw<T> where T : dtk
{
    protected CachedRenderer(T item) : base(item, item.amoo())
    {
    }

    /// <summary>
    /// Runs the base invalidation, then drops both cached geometries so GetLayout and GetBounds
    /// rebuild on their next call.
    /// </summary>
    protected override void __n8b0ba1b3413317147992e984()
    {
        base.__n8b0ba1b3413317147992e984();
        cachedLayout = null;
        cachedBounds = null;
    }

    private dw GetOutline()
    {
        return alxa().amoi();
    }

    protected bool IsFocused()
    {
        return isFocused;
    }

    protected void SetFocused(bool value)
    {
        isFocused = value;
        // Focus decides whether GetLayout applies padding, so changing it must clear the cached
        // geometry.
        __n8b0ba1b3413317147992e984();
    }

    protected double GetPadding()
    {
        // Uses the outline's fwq() value unless fwr() is true for it, in which case padding is 0.
        if (!GetOutline().fwr())
            return GetOutline().fwq();
        return 0d;
    }

    protected virtual aud? GetOverride()
    {
        return null;
    }

    private bool IsHidden()
    {
        return vyw().zuw();
    }

    private dog GetLayout()
    {
        // Built once and reused until invalidated. When focused with positive padding, bounds
        // shrink by half the padding, so padding 4 gives 2. An override adjusts them again. Only
        // when either step applies is a transform composed from the adjusted and original bounds;
        // otherwise vzk() is used, as GetBounds does.
        if (cachedLayout == null)
        {
            bool adjusted = false;
            bmd bounds = vze();
            if (IsFocused() && GetPadding() > 0d)
            {
                adjusted = true;
                bounds = bmd.vuy(bounds, GetPadding() / 2d);
            }
            aud? overrideValue = GetOverride();
            if (overrideValue.HasValue)
            {
                adjusted = true;
                bounds = bmd.vva(bounds, overrideValue.GetValueOrDefault());
            }
            asp transform;
            if (adjusted)
                transform = bmr.vzx(bounds, vze()) * bmr.vzy(bounds, vzg(), vzh(), vzi(), vyh(), vyi());
            else
                transform = vzk();
            cachedLayout = vyw().zuv().alid(transform);
        }
        return cachedLayout;
    }

    protected dog GetBounds()
    {
        if (cachedBounds == null)
            cachedBounds = vyw().zuv().alid(vzk());
        return cachedBounds;
    }

    protected sealed override bmd GetBoundsMetrics()
    {
        return GetLayout().alie(GetOutline());
    }

    protected void Draw(cbo canvas, bool drawOutline, bool drawFill)
    {
        DrawWithLayout(canvas, GetLayout(), drawOutline, drawFill);
    }

    protected void DrawWithLayout(cbo canvas, dog layout, bool drawOutline, bool drawFill)
    {
        // A hidden item passes a null layout, which DrawCore ignores; a switched-off outline or
        // fill becomes dw.fwk or adj.naf.
        DrawCore(canvas, IsHidden() ? null : layout, drawOutline ? alxa().amoi() : dw.fwk, drawFill ? alxa().amok() : adj.naf);
    }

    private static void DrawCore(cbo canvas, dog layout, dw outline, adj fill)
    {
        // Nothing is drawn for a null or alhq() layout, or when the outline reports fwr() and the
        // fill reports nam().
        if (layout == null || layout.alhq())
            return;
        if (outline.fwr() && fill.nam())
            return;
        // The draw sits between these two canvas calls, which run only when something is drawn.
        canvas.__ndde5063bd0346188076ef872();
        if (!fill.nam() || !outline.fwr())
            canvas.__n36abf9238e802352f0cad965(fill, outline, layout);
        canvas.__n69d63c9bb90a295b173d3011();
    }
}
