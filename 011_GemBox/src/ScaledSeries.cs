/*
 * Caches two drawing transforms for a value holder and draws through them. The adjusted cache may
 * inflate the bounds by half the host width and by an optional inset; the base cache always uses
 * the plain base transform. Invalidate drops both, and SetActive invalidates, so the next draw or
 * bounds query rebuilds them.
 */
using System.Collections.Generic;

internal abstract partial class ScaledSeries<T0> : ValueHolder<T0> where T0 : ToolContext {
    protected ScaledSeries(T0 owner) : base(owner, owner.Anchor()) {
    }

    protected override void Invalidate() {
        base.Invalidate();
        cache = null;
        baseCache = null;
    }

    private Layout GetHost() {
        return GetValue().Host();
    }

    protected bool IsActive() {
        return isActive;
    }

    protected void SetActive(bool active) {
        isActive = active;
        Invalidate();
    }

    protected double GetOffset() {
        if (!GetHost().IsEmpty()) {
            return GetHost().Width();
        }
        return 0;
    }

    protected virtual Unit? GetInset() {
        return null;
    }

    private bool IsDrawingDisabled() {
        return Owner().IsDisabled();
    }

    /// <summary>
    /// Example: bounds with an active holder and a host width of 4 are inflated by 2, then by the
    /// inset if one is given. With neither adjustment, the base transform is used unchanged.
    /// </summary>
    private Cache GetCache() {
        if (cache == null) {
            bool adjusted = false;
            Range bounds = Bounds();
            if (IsActive() && GetOffset() > 0) {
                adjusted = true;
                bounds = Range.Inflate(bounds, GetOffset() / 2);
            }
            Unit? inset = GetInset();
            if (inset != null) {
                adjusted = true;
                bounds = Range.Inflate(bounds, inset.GetValueOrDefault());
            }
            Interval transform;
            if (adjusted) {
                transform = HolderBase.Transform(bounds, Bounds()) *
                    HolderBase.Transform(bounds, OffsetX(), OffsetY(), Angle(), this.ScaleX(), this.ScaleY());
            } else {
                transform = BaseTransform();
            }
            cache = Owner().CacheFactory().Create(transform);
        }
        return cache;
    }

    protected Cache GetBaseCache() {
        if (baseCache == null) {
            baseCache = Owner().CacheFactory().Create(BaseTransform());
        }
        return baseCache;
    }

    protected sealed override Range ComputeBounds() {
        return GetCache().Measure(GetHost());
    }

    protected void Draw(Writer writer, bool withHost, bool withTool) {
        DrawWith(writer, GetCache(), withHost, withTool);
    }

    protected void DrawWith(Writer writer, Cache source, bool withHost, bool withTool) {
        // A disabled owner passes a null cache, and any excluded host or tool part is replaced by
        // its Default value, so DrawCore either skips the draw or narrows it.
        ScaledSeries<T0>.DrawCore(
            writer,
            IsDrawingDisabled() ? null : source,
            withHost ? GetValue().Host() : Layout.Default,
            withTool ? GetValue().Tool() : ScopeOptions.Default);
    }

    private static void DrawCore(Writer writer, Cache source, Layout layout, ScopeOptions options) {
        if (source == null || source.IsEmpty()) {
            return;
        }
        // Nothing is saved or applied when both the tool options and the layout are empty.
        // Otherwise Save and Restore bracket the apply so the writer's state is restored
        // afterwards.
        if (layout.IsEmpty() && options.IsEmpty()) {
            return;
        }
        writer.Save();
        if (!options.IsEmpty() || !layout.IsEmpty()) {
            writer.Apply(options, layout, source);
        }
        writer.Restore();
    }
}
