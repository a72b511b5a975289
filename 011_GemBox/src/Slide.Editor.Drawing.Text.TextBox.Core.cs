/*
 * Converts an element's source items into render items, then draws those items under the element's
 * transforms. BuildItems must run before Draw, because Draw iterates the list that BuildItems
 * stores in abku.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class RenderItemsElement: ElementBase<HostContext>
{
	public RenderItemsElement(HostContext host): base(host, new ElementOptions())
	{
	}

    protected override void BuildItems(RenderState state, RenderContext context, Viewport viewport, Filter filter, bool flag)
    {
        // OfType skips entries that are not SourceItem, and each remaining item is converted with
        // the same state, viewport, filter and flag.
        abku = Enumerable.ToList(Enumerable.Select(Enumerable.OfType<SourceItem>((IEnumerable)kdc().__n161fc6053785f875eb7f3e6a()), (SourceItem item) => item.ykk(state, context, viewport, filter, flag)));
    }

    protected override void Draw(DrawingContext drawingContext, RenderState state, RenderContext context)
    {
        drawingContext.__n14c568f557507ed502ce0590();
        var matrix = yis();
        // An identity matrix is not applied, which avoids a transform that would have no effect.
        if (!matrix.IsIdentity)
        {
            drawingContext.__n7a982ad5e9303254a09ada83(matrix);
        }
        // Applied after the optional matrix; swapping these calls could change the combined
        // transform.
        drawingContext.__n7a982ad5e9303254a09ada83(TransformFactory.ozz(yin().zoq(), yin().zor()));

        foreach (RenderItem item in abku)
        {
            item.yhs(drawingContext, state, context);
        }
        drawingContext.__nf963fd0f8902b9fd243e2fc9();
    }
};
