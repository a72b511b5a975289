/// <summary>
/// Adapts one numeric stroke value to IGeometryStore. GetNode wraps cache.GetStroke().yuu() in a
/// NumericLiteral, SetNode passes the double back through yuv, and Draw applies shape.atny(), or
/// its default when empty. AreEqual and GetDepth both go through Comparers.aofu, so equal values
/// give equal results.
/// </summary>
internal sealed class ColorValueConverter : IGeometryStore
{
	public ColorValueConverter()
	{
	}

	public ValueDescriptor GetRoot()
	{
		return ClipShape.atlq;
	}

	public void Draw(IColorProperty property, ClipShape shape)
	{
		EntryApplier.aagi(property, shape.atny().GetValueOrDefault(), true);
	}

	public Value2 GetNode(GraphicsStateCache cache)
	{
		return NumericLiteral.Create(cache.GetStroke().yuu());
	}

	public void SetNode(GraphicsStateCache cache, Value2 value)
	{
		// Values must be NumericLiteral; any other Value2 throws InvalidCastException at this
		// cast.
		cache.GetStroke().yuv(((NumericLiteral)value).GetDouble());
	}

	public bool AreEqual(Value2 x, Value2 y)
	{
		return Comparers.aofu.Equals(((NumericLiteral)x).GetDouble(), ((NumericLiteral)y).GetDouble());
	}

	public int GetDepth(Value2 value)
	{
		return Comparers.aofu.GetHashCode(((NumericLiteral)value).GetDouble());
	}
}
