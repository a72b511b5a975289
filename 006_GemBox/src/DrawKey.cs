/*
 * Value key for one drawing of a page geometry with a transform, a brush, an optional override
 * brush, a layer index and an opacity, so that identical draws compare equal and hash alike.
 * Geometry, transform and category definitions are matched by reference, while the brushes, layer
 * and opacity are matched by value. CreateResource and ResolveBrush hand the stored values back to
 * the geometry.
 */
using System;
using System.Diagnostics;

internal sealed class DrawKey : System.IEquatable<DrawKey> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly IPageGeometry geometry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly CategoryDefinitions categoryDefinitions;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly BoundingBox2 brushOverride;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ContentId transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly BoundingBox2 brush;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int layerIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double opacity;
    /// <summary>
    /// geometry is dereferenced in the constructor, so it must not be null; a missing transform
    /// falls back to ContentId.arum.
    /// </summary>
    internal DrawKey(IPageGeometry geometry, ContentId transform = null, IPageSource pageSource = null, BoundingBox2 brush = null, BoundingBox2 brushOverride = null, int layerIndex = 0, double opacity = 1) {
        this.geometry = geometry;
        this.transform = transform ?? ContentId.arum;
        // Category definitions come from the page source only when the geometry supplies none;
        // otherwise the field stays null.
        if (this.geometry.__ncdf551bc1ae396e724ce4f08() == null)
            this.categoryDefinitions = pageSource?.__ncdf551bc1ae396e724ce4f08();
        // brush ends up as the given brush or the geometry's default, and Equals and GetHashCode
        // dereference it, so it must not end up null.
        this.brush = brush ?? this.geometry.__n9bcfc4a24ab833a4e6f0479d();
        this.brushOverride = brushOverride;
        this.layerIndex = layerIndex;
        this.opacity = opacity;
    }
    public ContentId GetTransform() {
        return this.transform;
    }
    public BoundingBox2 GetBrush() {
        return this.brush;
    }
    public int GetLayerIndex() {
        return this.layerIndex;
    }
    public double GetOpacity() {
        return this.opacity;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AnnotationCollection2 Resources {
            get { return this.geometry.__n56721bbc127adcb7d8e6e792(); }
        }
    public ContentStream2 CreateResource() {
        return this.geometry.__nea4f54910424928365ee7763(this.GetTransform(), this.categoryDefinitions);
    }
    public BoundingBox2 ResolveBrush(OutputTarget2 target) {
        // An override brush set at construction wins for every target; otherwise the geometry
        // picks a brush for the given target.
        return this.brushOverride ?? this.geometry.__nb56b25933b7f59f7723e340b(target);
    }
    public override bool Equals(object obj) {
        if (!(obj is DrawKey other))
            return false;
        return this.Equals(other);
    }
    public bool Equals(DrawKey other) {
        if (other is null)
            return false;
        // object.Equals treats two null overrides as equal, whereas brush has Equals called on it
        // directly.
        return (object)this.geometry == (object)other.geometry && (object)this.GetTransform() == (object)other.GetTransform() && (object)this.categoryDefinitions == (object)other.categoryDefinitions && this.GetBrush().Equals(other.GetBrush()) && object.Equals(this.brushOverride, other.brushOverride) && this.GetLayerIndex() == other.GetLayerIndex() && this.GetOpacity() == other.GetOpacity();
    }
    public override int GetHashCode() {
        // Hashes the same seven values that Equals compares, with the two fields that can be null
        // going through SafeHashCode.
        return HashCombiner.Of(this.geometry.GetHashCode(), this.GetTransform().GetHashCode(), HashExtensions.SafeHashCode(this.categoryDefinitions), this.GetBrush().GetHashCode(), HashExtensions.SafeHashCode(this.brushOverride), this.GetLayerIndex().GetHashCode(), this.GetOpacity().GetHashCode());
    }
}
