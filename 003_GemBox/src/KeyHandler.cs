/// <summary>
/// Implements IGeometryStore for a value kept on the shading of a GraphicsStateCache. GetNode and
/// SetNode read and write that value, and Draw applies the clip shape's atns() result through
/// EntryApplier with true. Equality uses Equals, and depth is the value's hash code.
/// </summary>
internal sealed class KeyHandler : IGeometryStore
{
    public KeyHandler()
    {
    }

    public ValueDescriptor GetRoot()
    {
        return ClipShape.atlo;
    }

    public void Draw(IColorProperty colorProperty, ClipShape shape)
    {
        EntryApplier.aaha(colorProperty, shape.atns(), true);
    }

    public Value2 GetNode(GraphicsStateCache cache)
    {
        return cache.GetShading().abnc();
    }

    public void SetNode(GraphicsStateCache cache, Value2 value)
    {
        cache.GetShading().abnd(value);
    }

    public bool AreEqual(Value2 value, Value2 other)
    {
        return value.Equals((object)other);
    }

    public int GetDepth(Value2 value)
    {
        return value.GetHashCode();
    }
}
