/// <summary>
/// Fallback glyph factory that builds one PathData on demand and caches it. The first Convert call
/// takes its box from glyph 0's transform in the supplied map; later calls return the cached value.
/// </summary>
internal sealed class LazyPageSource : RecordFactory2
{
	private bool requested;

	private readonly BoundingBox bounds;

	private System.Nullable<PathData> cached;

	public LazyPageSource(BoundingBox bounds)
	{
		this.bounds = bounds;
	}

	public override PathData Convert(IGlyphMap glyphMap)
	{
		System.Nullable<PathData> nullable;
		if (requested)
		{
			System.Nullable<PathData> nullable2 = cached;
			nullable = ((!nullable2.HasValue) ? new System.Nullable<PathData>(cached = PathData.Create(bounds)) : nullable2);
		}
		else
		{
			requested = true;
			System.Nullable<PathData> nullable2 = cached;
			nullable = ((!nullable2.HasValue) ? new System.Nullable<PathData>(cached = PathData.Create(glyphMap.__n14af867899d2b5891986afe1(0).GetTransform())) : nullable2);
		}
		return nullable.Value;
	}
}
