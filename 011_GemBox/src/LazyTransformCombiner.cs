/*
 * Presents a group of geometry items as one transform provider with an identity transform, whose
 * bounds are the union of the items' bounds, computed on first request and then cached.
 */
using System.Collections.Generic;
using System.Numerics;

internal struct LazyTransformCombiner : ITransformProvider
{
    private readonly IEnumerable<Geometry2> processors;
    /// <summary>
    /// Holds Bounds3.caki until GetBounds fills it. Because this is a struct field, the cache lives
    /// in whichever copy GetBounds is called on.
    /// </summary>
    private Bounds3 m_OOBBounds;

    public LazyTransformCombiner(IEnumerable<Geometry2> processors)
    {
        this.processors = processors;
        this.m_OOBBounds = Bounds3.caki;
    }

    public void SetVisible(bool visible)
    {
    }

    public Bounds3 GetBounds()
    {
        if (m_OOBBounds.cakw())
        {
            m_OOBBounds = CombineBounds(processors);
        }

        return m_OOBBounds;
    }

    public Matrix3x2 GetTransform()
    {
        return Matrix3x2.Identity;
    }

    private static Bounds3 CombineBounds(IEnumerable<Geometry2> processors)
    {
        Bounds3 result = Bounds3.caki;
        foreach (var processor in processors)
        {
            // Only items whose first out flag is true are merged into the result through calx.
            processor.ascr(out var enqueued, out var processed);
            processed = enqueued;
            if (processed != false)
            {
                result = result.calx(processor.asch());
            }
        }

        return result;
    }
}
