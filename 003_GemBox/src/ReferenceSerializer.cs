/// <summary>
/// Implements IGeometryStore over ClipShape values. The root descriptor is ClipShape.Descriptor,
/// and drawing applies the shape's value to a property. Nodes are read and written through the
/// cache's GetExt() entry, equality uses Equals, and the depth is the value's hash code.
/// </summary>
internal sealed class ReferenceSerializer : IGeometryStore
{
    public ReferenceSerializer() { }

    public ValueDescriptor GetRoot() => ClipShape.Descriptor;

    public void Draw(IColorProperty property, ClipShape shape)
    {
        EntryApplier.Apply(property, shape.GetValue(), true);
    }

    public Value2 GetNode(GraphicsStateCache cache)
    {
        return cache.GetExt().GetValue();
    }

    public void SetNode(GraphicsStateCache cache, Value2 value)
    {
        cache.GetExt().SetValue(value);
    }

    public bool AreEqual(Value2 first, Value2 second)
    {
        return first.Equals((object)second);
    }

    public int GetDepth(Value2 value)
    {
        return value.GetHashCode();
    }
}
