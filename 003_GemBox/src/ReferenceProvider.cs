/// <summary>
/// Adapter that gets and sets a PDF name stored as the shading matrix of a graphics-state cache,
/// compares names, and applies a clip shape's reference to a color target.
/// </summary>
internal sealed class ReferenceProvider : IGeometryStore
{
    public ReferenceProvider()
    {
    }

    public ValueDescriptor GetRoot()
    {
        return ClipShape.Descriptor;
    }

    public void Draw(IColorProperty target, ClipShape shape)
    {
        EntryApplier.Apply(target, shape.GetReference().GetValueOrDefault(), true);
    }

    public Value2 GetNode(GraphicsStateCache cache)
    {
        return cache.GetShading().GetMatrix().GetName();
    }

    public void SetNode(GraphicsStateCache cache, Value2 node)
    {
        // node must be a PdfName; any other Value2 makes the cast throw.
        cache.GetShading().SetMatrix(new MatrixSpec((PdfName)node));
    }

    public bool AreEqual(Value2 first, Value2 second)
    {
        // Both values are cast to PdfName, so the comparison throws on other types.
        return ((PdfName)first).Equals((PdfName)second);
    }

    public int GetDepth(Value2 node)
    {
        return node.GetHashCode();
    }
}
