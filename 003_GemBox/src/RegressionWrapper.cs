/*
 * Wraps an INodeResolver while keeping its own bounds and clip regions and a lazily created
 * DrawItem list. It passes itself to GeometryHelper for offset, hit-test and intersection queries.
 * The two DrawItem queries are forwarded to the wrapped resolver, which
 * __n320f8145e3293e50d8c5a60f returns.
 */
using System.Collections.Generic;

internal sealed class RegressionWrapper : ISpatialQuery, INodeResolver
{
    private readonly INodeResolver inner;

    private ClipRegion bounds;

    private ClipRegion clip;

    private List<DrawItem> entries;

    public RegressionWrapper(INodeResolver pvicFactory)
    {
        inner = pvicFactory;
    }

    public bool IsEmpty()
    {
        // Returns true only when the list has been created and holds at least one item. It returns
        // false when the list was never created or is empty.
        List<DrawItem> list = entries;
        if (list != null)
        {
            return list.Count > 0;
        }

        return false;
    }

    List<DrawItem> ISpatialQuery.GetEntries()
    {
        // The list is created on first request and reused afterwards, so items that callers add
        // stay in it.
        return entries ?? (entries = new List<DrawItem>());
    }

    ClipRegion ISpatialQuery.Offset(in ClipRegion rect, double extent)
    {
        return GeometryHelper.cfbf(this, in rect, extent);
    }

    bool ISpatialQuery.TryHitTest(in ClipRegion A, bool B, out double? C, out bool D, out ClipRegion E)
    {
        return GeometryHelper.cfbg(this, in A, B, out C, out D, out E);
    }

    bool ISpatialQuery.TryIntersect(in ClipRegion A, bool B, out double? C, out bool D, out ClipRegion E)
    {
        return GeometryHelper.cfbh(this, in A, B, out C, out D, out E);
    }

    ClipRegion INodeResolver.__n8a03ed17870095d5534085b0()
    {
        return bounds;
    }

    void INodeResolver.__n22388338ed802842fbee4e34(ClipRegion B)
    {
        bounds = B;
    }

    ClipRegion INodeResolver.__nb62ac6b8b03cc9dbe8ffa848()
    {
        return clip;
    }

    void INodeResolver.__nf31dde4574dee8c06ec0b3d4(ClipRegion B)
    {
        clip = B;
    }

    double INodeResolver.__n9893f274aafa522583664f7b()
    {
        // Both values come from the stored clip region, not from bounds.
        return clip.zpb();
    }

    double INodeResolver.__nfe4c4a1f0bbec5455ad68bb1()
    {
        return clip.zor();
    }

    bool INodeResolver.__nf1c558b020c1c555b6b603d4(DrawItem targetInfo)
    {
        return inner.__nf1c558b020c1c555b6b603d4(targetInfo);
    }

    ClipRegion INodeResolver.__nb80e650d6eec4ba43ee163e4(DrawItem textBox)
    {
        return inner.__nb80e650d6eec4ba43ee163e4(textBox);
    }

    INodeResolver INodeResolver.__n320f8145e3293e50d8c5a60f()
    {
        return inner;
    }
}
