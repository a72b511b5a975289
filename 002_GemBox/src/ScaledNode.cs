/*
 * Pairs an AnnotationEntry with a fixed scale and forwards evaluation and drawing to that entry.
 */
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Formatting;
using System.Diagnostics;
using System.Numerics;

internal readonly struct ScaledNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float scale;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AnnotationEntry target;

    internal ScaledNode(AnnotationEntry target, float scale)
    {
        this.target = target;
        this.scale = scale;
    }

    public AnnotationEntry GetTarget() => target;

    /// <summary>
    /// The stored scale is multiplied by factor before wpe is called. A null target yields a
    /// default Rect2 instead of throwing.
    /// </summary>
    public Rect2 Evaluate(BaselineKind baseline, Vector2 origin, float factor)
    {
        return GetTarget()?.wpe(baseline, origin, scale * factor) ?? default;
    }

    internal void Draw(IPathBuilder builder, Vector2 origin, Vector2 offset, BaselineKind baseline, LayoutRequest2 request) => GetTarget().__n0df16b62b95b635729647df4(builder, origin, offset, baseline, request);
}
