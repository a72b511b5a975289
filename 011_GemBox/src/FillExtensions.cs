/// <summary>
/// Each ApplyPattern overload wraps the point array in an ele, places it as the only item of a fmt
/// array inside a bxi, and passes it to dxv.aqjo with no path shape. It returns whatever aqjo
/// returns. Overloads taking a colour and width first build a StrokeStyle3. IValue overloads wrap
/// the value in a ValueSourceAdapter and forward to the colour overloads. Context overloads pass
/// the TransformContext through unchanged.
/// </summary>
internal static class FillExtensions
{
	public static CacheBase ApplyPattern(this CacheBase cache, TransformContext context, StyleBase style, Metrics[] points)
	{
		return dxv.aqjo(cache, context, style, new bxi(new fmt[] { new ele(points) }), (IPathShape) null);
	}

	public static CacheBase ApplyPattern(this CacheBase cache, StyleBase style, Metrics[] points)
	{
		return dxv.aqjo(cache, style, new bxi(new fmt[] { new ele(points) }), (IPathShape) null);
	}

	public static CacheBase ApplyPattern(this CacheBase cache, TransformContext context, EquatableBase color, float strokeWidth, Metrics[] points)
	{
		return dxv.aqjo(cache, context, new StrokeStyle3(color, strokeWidth), new bxi(new fmt[] { new ele(points) }), (IPathShape) null);
	}

	public static CacheBase ApplyPattern(this CacheBase cache, EquatableBase color, float strokeWidth, Metrics[] points)
	{
		return dxv.aqjo(cache, new StrokeStyle3(color, strokeWidth), new bxi(new fmt[] { new ele(points) }), (IPathShape) null);
	}

	public static CacheBase ApplyPattern(this CacheBase cache, IValue value, float strokeWidth, Metrics[] points)
	{
		return ApplyPattern(cache, (EquatableBase) new ValueSourceAdapter(value), strokeWidth, points);
	}

	public static CacheBase ApplyPattern(this CacheBase cache, TransformContext context, IValue value, float strokeWidth, Metrics[] points)
	{
		return ApplyPattern(cache, context, (EquatableBase) new ValueSourceAdapter(value), strokeWidth, points);
	}
}
