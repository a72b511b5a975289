/*
 * Scales vectors before passing them to the base transform, and defines a key whose equality rests
 * on an element's identity plus its layout options.
 */
using System.Diagnostics;

internal sealed class ScaledTransform : Transform2 {
    private readonly Scalar scale;
    public ScaledTransform(Vector3 factor) {
        scale = TransformFactory.amqh(factor, Transform2.DefaultFactor);
    }
    /// <inheritdoc />
    public override Vector3 __n5a5d8c65b7417f07a84327ee(Vector3 vector) {
        // Scaling happens first, so the base transform always receives the already scaled vector.
        return base.__n5a5d8c65b7417f07a84327ee(scale * vector);
    }
}
internal sealed class BoundKey : EquatableBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Element2 element;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly LayoutOptions2 options;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float? factor;
    public BoundKey(Element2 element, float? factor = default(float?)) : this(element, (LayoutOptions2)SizeExtensions.ToRect(element)) {
        this.factor = factor;
    }
    internal BoundKey(Element2 element, LayoutOptions2 options) {
        this.element = element;
        this.options = options;
    }
    /// <inheritdoc />
    public override bool Equals(EquatableBase other) {
        BoundKey key = other as BoundKey;
        // Element is compared by reference, so two distinct elements never match even when their
        // options are equal.
        return key != null && (object)key.element == (object)element && key.options == options;
    }
}
