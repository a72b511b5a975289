/*
 * Draws one item clipped to a fixed rectangle as a transformable shape. Transparency flags are
 * computed once from the item and carried into every copy that WithTransform makes. Equality and
 * hashing use the same values: two item references, the bounds and the rounded scale.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class LayerClipNode : TransformedShape2, System.IEquatable<LayerClipNode> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly yl item;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DoubleRect bounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly RenderContext renderContext;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DrawingSurface surface;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly TransparencyFlags transparencyFlags;
    /// <summary>
    /// The public constructor derives the flags from the item and starts with a default transform.
    /// </summary>
    public LayerClipNode(yl item, DoubleRect bounds, RenderContext renderContext, DrawingSurface surface) : this(item, bounds, renderContext, surface, GetTransparencyFlags(item), default(Matrix3x2)) {
    }
    private LayerClipNode(yl item, DoubleRect bounds, RenderContext renderContext, DrawingSurface surface, TransparencyFlags transparencyFlags, Matrix3x2 transform) : base(transform) {
        this.item = item;
        this.bounds = bounds;
        this.renderContext = renderContext;
        this.surface = surface;
        this.transparencyFlags = transparencyFlags;
    }
    static TransparencyFlags GetTransparencyFlags(yl item) {
        // Every node reports rasterized shading; the non-default blend mode flag is added only
        // when qht succeeds and its fourth out value is true.
        var flags = TransparencyFlags.HasRasterizedShading;
        if (item.qht(out _, out _, out _, out var hasBlendMode, out _, out _) && hasBlendMode)
            flags |= TransparencyFlags.HasNonDefaultBlendMode;
        return flags;
    }
    [SpecialName]
    public override TransparencyFlags CreateDrawable() {
        return this.transparencyFlags;
    }
    public override TransformedShape2 WithTransform(Matrix3x2 transform) {
        return new LayerClipNode(this.item, this.bounds, this.renderContext, this.surface, this.transparencyFlags, transform);
    }
    public override SizeD Size {
        get { return this.bounds.GetSize().brva(); }
    }
    public override void Draw(DrawingContextBase context) {
        var rect = this.bounds;
        // The renderer is anchored at the bottom-left corner of the bounds and uses this node's
        // transform.
        var renderer = new ContentRenderer2(rect.GetBottomLeft(), context, this.renderContext, this.surface, null, this.transform);
        var clip = this.bounds.bflu(this.bounds.GetBottomLeft());
        renderer.ClipToRect(in clip);
        // A layer is popped only when TryRenderLayeredItem reported one, which keeps push and pop
        // balanced; the clip is set before the layer and the shading are drawn.
        var layered = renderer.TryRenderLayeredItem(this.item);
        renderer.RenderShadingItem(this.item, false, true, true);
        if (layered)
            context.PopLayer();
    }
    public override void Draw2(ContentRenderer2 renderer, DrawingContextBase context, Bounds targetBounds, Bounds clipBounds, Alignment? alignment) {
        var clip = this.bounds.bflu(this.bounds.GetBottomLeft());
        renderer.ClipToRect(in clip);
        var layered = renderer.TryRenderLayeredItem(this.item);
        // Same sequence as Draw, but on the caller's renderer and with the last RenderShadingItem
        // flag false instead of true.
        renderer.RenderShadingItem(this.item, false, true, false);
        if (layered)
            context.PopLayer();
    }
    public override bool Equals(ImageSource2 other) {
        return other is LayerClipNode node && this.Equals(node);
    }
    public bool Equals(LayerClipNode other) {
        if (other is null)
            return false;
        // The transform takes part only through GetRoundedScale; bounds compare by value and the
        // item's rnx and qhj by reference.
        return (object)other.item.rnx == (object)this.item.rnx && (object)other.item.qhj == (object)this.item.qhj && other.bounds == this.bounds && this.GetRoundedScale() == other.GetRoundedScale();
    }
    public override int GetHashCode() {
        return HashCombiner.Of(this.item.rnx, this.item.qhj, this.bounds, this.GetRoundedScale());
    }
    public override string ToString(string format, IFormatProvider provider) {
        return string.Format(provider, ResourceStrings.GetString(-1864742246), this.item.rnx, this.bounds, this.transform);
    }
}
