/*
 * Base for renderers that draw a layer into a render target in four phases: prepare, fill, lines,
 * then labels. Between phases, Render measures how many entries the target gained and shifts the
 * offset by that amount. Each later phase therefore starts past what the earlier phases added.
 * Subclasses supply the phases and items and set the context and mapping.
 */
using System.Collections.Generic;

internal abstract class LayerRenderer
{
    private StyleKind context;
    private LayerMapping mapping;

    protected abstract void DrawFill(RenderTarget target, int column, int offset);

    protected abstract void Prepare(RenderTarget target, int column, int offset);

    protected abstract void DrawLines(RenderTarget target, int column, int offset);

    protected abstract void DrawLabels(RenderTarget target, int column, int offset);

    public abstract IEnumerable<LayerItem> GetItems();

    protected LayerRenderer()
    {
    }

    public StyleKind GetContext()
    {
        return context;
    }

    protected void SetContext(StyleKind value)
    {
        context = value;
    }

    public LayerMapping GetMapping()
    {
        return mapping;
    }

    protected void SetMapping(LayerMapping value)
    {
        mapping = value;
    }

    public void Render(RenderTarget target, int column, int offset)
    {
        // The count is taken before Prepare so that growth caused by Prepare is included in the
        // first offset shift.
        int count = target.Count();
        Prepare(target, column, offset);
        AdjustOffset(target, ref count, ref offset);
        DrawFill(target, column, offset);
        AdjustOffset(target, ref count, ref offset);
        DrawLines(target, column, offset);
        AdjustOffset(target, ref count, ref offset);
        DrawLabels(target, column, offset);
    }

    /// <summary>
    /// For example, with count 10 and offset 3, if a phase leaves 14 entries then added is 4,
    /// offset becomes 7 and count becomes 14 for the next measurement.
    /// </summary>
    private static void AdjustOffset(RenderTarget target, ref int count, ref int offset)
    {
        int added = target.Count() - count;
        offset += added;
        count += added;
    }
}
