/// <summary>
/// Maps a boolean stroke setting between a graphics state cache and BooleanObject values: GetNode
/// returns one of two stock objects depending on yvg, SetNode writes the unwrapped value back
/// through yvh, and AreEqual compares unwrapped values.
/// </summary>
internal sealed class PropertyHandler: IGeometryStore
{
public PropertyHandler(){}
[System.Runtime.CompilerServices.SpecialName]
public ValueDescriptor GetRoot()
{
return ClipShape.atln;
}
public void Draw(IColorProperty property,ClipShape shape)
{
EntryApplier.aagh(property,shape.atnq().GetValueOrDefault(),true);
}
public Value2 GetNode(GraphicsStateCache cache)
{
if(cache.GetStroke().yvg())
return BooleanObject.bytd();
return BooleanObject.bytc();
}
public void SetNode(GraphicsStateCache cache,Value2 value)
{
cache.GetStroke().yvh(((BooleanObject)value).bytf());
}
/// <summary>
/// Both arguments must be BooleanObject, or the cast throws InvalidCastException.
/// </summary>
public bool AreEqual(Value2 first,Value2 second)
{
return ((BooleanObject)first).bytf()==((BooleanObject)second).bytf();
}
public int GetDepth(Value2 value)
{
return value.GetHashCode();
}
}
