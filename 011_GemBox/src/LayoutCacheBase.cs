/*
 * Keeps two lazily built caches over the items from ypf().afnp(). The first cache, oxy, holds the
 * items that have at least one kql flag true, each rebuilt with kqp against a measure result.
 * ComputeExtent and ApplyToItems both read this cache. The second cache, oxz, holds one item for
 * the whole set, returned by GetSingleResult. ClearCachedArrays nulls both caches, so each one is
 * rebuilt on its next read.
 */
using System.Collections.Generic;
using System.Linq;

internal abstract partial class LayoutCacheBase<THost> : ContainerBase<THost> where THost : RenderHost
{
    /// <summary>
    /// The base constructor receives the host's aesf() value together with the host.
    /// </summary>
    protected LayoutCacheBase(THost host) : base(host, ((RenderHost)host).aesf())
    {
    }
    /// <summary>
    /// Anything that changes what the caches are built from must go through here, or stale arrays
    /// keep being returned.
    /// </summary>
    protected override void ClearCachedArrays()
    {
        base.ClearCachedArrays();
        oxy = null;
        oxz = null;
    }
    private MeasureContext GetMeasureContext()
    {
        return ((RenderHost)kjp()).aesc();
    }
    protected bool IsSuppressed()
    {
        return oxx;
    }
    /// <summary>
    /// Suppression is read when oxy is built, so changing it drops the caches.
    /// </summary>
    protected void SetSuppressed(bool suppressed)
    {
        oxx = suppressed;
        ClearCachedArrays();
    }
    /// <summary>
    /// When aggz is true this returns 0, and GetTransformedItems then makes no suppression
    /// adjustment.
    /// </summary>
    protected double GetEffectiveWidth()
    {
        if (!GetMeasureContext().aggz())
        {
            return GetMeasureContext().aggy();
        }
        return 0d;
    }
    /// <summary>
    /// Returning null here leaves the extent unscaled and keeps the cheaper ypu() path.
    /// </summary>
    protected virtual System.Nullable<ScaleValue> GetOverrideScale()
    {
        return default(System.Nullable<ScaleValue>);
    }
    private bool IsEmpty()
    {
        return ypf().afnq();
    }
    private LayoutItem[] GetTransformedItems()
    {
        if (oxy == null)
        {
            Extent extent = ypp();
            bool adjusted = false;
            // Example: suppressed with an effective width of 4 passes the extent and 2 to
            // Extent.zgb.
            if (IsSuppressed() && GetEffectiveWidth() > 0d)
            {
                adjusted = true;
                extent = Extent.zgb(extent, GetEffectiveWidth() / 2d);
            }
            System.Nullable<ScaleValue> scale = GetOverrideScale();
            if (scale.HasValue)
            {
                adjusted = true;
                extent = Extent.zgb(extent, scale.GetValueOrDefault());
            }
            MeasureResult result;
            // The result is recomputed from GeometryMath only when the extent was altered;
            // otherwise ypu() is reused.
            if (adjusted)
            {
                result = GeometryMath.yov(extent, ypp()) * GeometryMath.yov(extent, ypq(), ypr(), yps(), this.yov(), this.yow());
            }
            else
            {
                result = ypu();
            }
            List<LayoutItem> items = new List<LayoutItem>();
            foreach (LayoutItem item in ypf().afnp())
            {
                bool? first, second;
                item.kql(out first, out second);
                // Items whose two flags are each false or null are left out of the cache.
                if (first != true && second != true)
                {
                    continue;
                }
                items.Add(item.kqp(result));
            }
            oxy = items.ToArray();
        }
        return oxy;
    }
    /// <summary>
    /// Picks the only item if there is one. Otherwise it picks the first item with neither flag
    /// true, else it merges every item under a Nonzero fill rule.
    /// </summary>
    protected LayoutItem GetSingleResult()
    {
        if (oxz == null)
        {
            LayoutItem[] items = ypf().afnp();
            if (items.Length == 1)
            {
                oxz = items[0].kqp(ypu());
            }
            else
            {
                foreach (LayoutItem item in items)
                {
                    bool? first, second;
                    item.kql(out first, out second);
                    if (first != true && second != true)
                    {
                        oxz = item.kqp(ypu());
                        break;
                    }
                }
                // This is reached when every item has at least one flag set to true.
                if (oxz == null)
                {
                    LayoutItem.LayoutItemBuilder builder = new LayoutItem().kqq();
                    builder.__n045664554697aff14e06f863(FillRule.Nonzero);
                    foreach (LayoutItem item in items)
                    {
                        builder.kuq(item.kqp(ypu()));
                    }
                    oxz = builder.__n762a6ca84c88ec3f65b83fce();
                }
            }
        }
        return oxz;
    }
    /// <summary>
    /// The extent is the Extent.zgb union of each cached item's extent, measured at 0.25.
    /// </summary>
    protected sealed override Extent ComputeExtent()
    {
        return Extent.zgb(GetTransformedItems().Select<LayoutItem, Extent>(GetItemExtent));
    }
    protected void ApplyToItems(DrawContext context, bool useMeasure, bool applyTransform)
    {
        if (IsEmpty())
        {
            return;
        }
        foreach (LayoutItem item in GetTransformedItems())
        {
            bool? first, second;
            item.kql(out first, out second);
            // Measure applies only when the second flag is exactly true. The transform applies
            // unless the first flag is explicitly false, so null counts as true.
            bool itemUsesMeasure = useMeasure && second == true;
            bool itemIsTransformed = applyTransform && first != false;
            ApplyItem(context, item, itemUsesMeasure, itemIsTransformed);
        }
    }
    protected void ApplyItem(DrawContext context, LayoutItem item, bool useMeasure, bool applyTransform)
    {
        Transform transform;
        if (applyTransform)
        {
            Transform baseTransform;
            // The item's kqp() decides the base transform: the host's aesd() when false, and the
            // host measure's aggx() when true.
            if (!item.kqp())
            {
                baseTransform = ((RenderHost)kjp()).aesd();
            }
            else
            {
                MeasureContext hostMeasure = ((RenderHost)kjp()).aesc();
                baseTransform = hostMeasure.aggx();
            }
            transform = baseTransform.alzu(item.kqo());
        }
        else
        {
            transform = Transform.alzp;
        }
        MeasureContext measure = useMeasure ? ((RenderHost)kjp()).aesc() : default(MeasureContext);
        // An empty container passes null, so DrawItem returns without drawing.
        DrawItem(context, IsEmpty() ? null : item, measure, transform);
    }
    private static void DrawItem(DrawContext context, LayoutItem item, MeasureContext measure, Transform transform)
    {
        if (item == null || item.kql())
        {
            return;
        }
        if (measure.aggz() && transform.alzu())
        {
            return;
        }
        // These two context calls bracket the draw call, so one must never run without the other.
        context.__n009f9a7f292abe2dea726cb6();
        if (!transform.alzu() || !measure.aggz())
        {
            context.__n6491b24ef7073a0bbc50bcd4(transform, measure, item);
        }
        context.__nf9bb827a187a426afb5bffb7();
    }
    private Extent GetItemExtent(LayoutItem item)
    {
        MeasureContext measure = GetMeasureContext();
        return item.kql(in measure, true, 0.25);
    }
}
