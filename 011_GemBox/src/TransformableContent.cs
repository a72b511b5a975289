/*
 * Marks a bxi path shape as transformable. The constructors only forward their arguments to the
 * base, and Transform wraps the base result back into this type.
 */
using System.Collections.Generic;
using System.Numerics;
using GemBox.Collections;

internal class TransformableContent : bxi
{
    public TransformableContent(Metrics[] metrics) : this((fmt)new jib(metrics))
    {
    }

    public TransformableContent(params fmt[] items) : base((IEnumerable<fmt>)items)
    {
    }

    public TransformableContent(IEnumerable<fmt> items) : base(items)
    {
    }

    internal TransformableContent(PooledList<fmt> items) : base(items)
    {
    }

    public TransformableContent(fmt item) : base(new fmt[] { item })
    {
    }

    internal TransformableContent(bxi other) : base(other)
    {
    }

    internal TransformableContent(PooledList<fwi> segments, fmt[] items) : base(segments, items)
    {
    }

    internal TransformableContent(fwi[] segments, fmt[] items) : base(segments, items)
    {
    }

    public override bool IsTransformable()
    {
        return true;
    }

    public override IPathShape Transform(Matrix3x2 matrix)
    {
        // The identity matrix returns this same instance without any copy; any other matrix
        // produces a new wrapper around the base's transformed result.
        if (matrix.IsIdentity)
            return this;

        return new TransformableContent((bxi)base.Transform(matrix));
    }
}
