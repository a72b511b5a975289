/// <summary>
/// Three IGeometryStore implementations, each tying one ClipShape descriptor to one value slot.
/// GetRoot names the descriptor, Draw applies the shape's value to a property through EntryApplier,
/// GetNode and SetNode read and write the slot in a GraphicsStateCache, and AreEqual and GetDepth
/// compare and hash values. They differ in how they judge equality: by boolean content, by
/// reference identity, or by Equals.
/// </summary>
internal sealed class NullableFlagHandler : IGeometryStore {
    public NullableFlagHandler() { }

    [System.Runtime.CompilerServices.SpecialName]
    public ValueDescriptor GetRoot() {
        return ClipShape.atls;
    }

    public void Draw(IColorProperty property, ClipShape shape) {
        EntryApplier.aahd(property, shape.atoc().GetValueOrDefault(), true);
    }

    public Value2 GetNode(GraphicsStateCache cache) {
        // The shading flag is mapped to one of two BooleanObject values, from bytc or bytd.
        if (!cache.GetShading().abni()) return BooleanObject.bytc();
        return BooleanObject.bytd();
    }

    public void SetNode(GraphicsStateCache cache, Value2 value) {
        cache.GetShading().abnj(((BooleanObject)value).bytf());
    }

    public bool AreEqual(Value2 x, Value2 y) {
        return ((BooleanObject)x).bytf() == ((BooleanObject)y).bytf();
    }

    public int GetDepth(Value2 value) {
        return ((BooleanObject)value).GetHashCode();
    }

}

internal sealed class ReferenceHandler : IGeometryStore {
    public ReferenceHandler() { }

    [System.Runtime.CompilerServices.SpecialName]
    public ValueDescriptor GetRoot() {
        return ClipShape.atlg;
    }

    public void Draw(IColorProperty property, ClipShape shape) {
        // The value is applied only when atne is null. A PdfInvalidValueException raised while
        // applying it is caught, so Draw does not throw for it.
        if (shape.atne() == null)
            try {
                EntryApplier.aahk(property, shape.atnc(), true);
            }
            catch (PdfInvalidValueException) { }
    }

    public Value2 GetNode(GraphicsStateCache cache) {
        return cache.GetExt().amtf();
    }

    public void SetNode(GraphicsStateCache cache, Value2 value) {
        cache.GetExt().amtg(value);
    }

    public bool AreEqual(Value2 x, Value2 y) {
        // Reference comparison: two distinct objects with equal contents count as different.
        return (object)x == (object)y;
    }

    public int GetDepth(Value2 value) {
        return value.GetHashCode();
    }

}

internal sealed class ValueHandler : IGeometryStore {
    public ValueHandler() { }

    [System.Runtime.CompilerServices.SpecialName]
    public ValueDescriptor GetRoot() {
        return ClipShape.atlf;
    }

    public void Draw(IColorProperty property, ClipShape shape) {
        EntryApplier.aahj(property, shape.atna(), true);
    }

    public Value2 GetNode(GraphicsStateCache cache) {
        return cache.GetExt().amtd();
    }

    public void SetNode(GraphicsStateCache cache, Value2 value) {
        cache.GetExt().amte(value);
    }

    public bool AreEqual(Value2 x, Value2 y) {
        // Unlike ReferenceHandler, this handler compares values with Equals.
        return x.Equals((object)y);
    }

    public int GetDepth(Value2 value) {
        return value.GetHashCode();
    }

}
