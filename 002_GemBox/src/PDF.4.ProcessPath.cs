/*
 * Caches the bounds and region paths that a path provider computes for a page rectangle, so
 * repeated reads reuse one computation until the rectangle changes. SetPageSize stores the
 * rectangle and drops both caches, and GetSize and GetRegions then refill them lazily. FitToSize
 * transforms a requested size through the provider, measures it, and corrects once by the ratio of
 * target to measured size.
 */
using System.Collections.Generic;

internal sealed class PageLayoutCache
{
	private readonly PathGeometryBase pathProvider;

	private PreciseRect pathMeasureResponse;
	/// <summary>
	/// Null means not yet measured for the current page rectangle; ClearCache resets it so the next
	/// GetSize asks the provider again.
	/// </summary>
	private PreciseRect? pathLayoutMeasureResponse;
	private PathGeometry4[]? paths;

	public PageLayoutCache() : this(new LineEndDecorator(null, new Dictionary<string, double>()))
	{
	}
	public PageLayoutCache(PathGeometryBase pathProvider)
	{
		this.pathProvider = pathProvider;
	}
	private void ClearCache()
	{
		pathLayoutMeasureResponse = default;
		paths = null;
	}
	public PreciseRect PageSize()
	{
		return pathMeasureResponse;
	}
	public void SetPageSize(PreciseRect measureResponse)
	{
		pathMeasureResponse = measureResponse;
		ClearCache();
	}
	public PreciseRect GetSize()
	{
		pathLayoutMeasureResponse ??= ComputeBounds(new RectangleView(pathMeasureResponse));
		return pathLayoutMeasureResponse.GetValueOrDefault();
	}
	public void FitToSize(DoubleSize size)
	{
		var targetSize = TransformSize(size);
		SetPageSize(new PreciseRect(pathMeasureResponse.GetLocation(), targetSize));

		var actualSize = GetSize().GetSize();
		// Only one corrective pass is made: a target width of 100 measured as 80 gives a scale of
		// 1.25, so the page becomes 125 wide and is not measured again here.
		if (actualSize != targetSize)
		{
			var scaleX = targetSize.GetWidth() / actualSize.GetWidth();
			var scaleY = targetSize.GetHeight() / actualSize.GetHeight();
			SetPageSize(new PreciseRect(pathMeasureResponse.GetLocation(), new DoubleSize(targetSize.GetWidth() * scaleX, targetSize.GetHeight() * scaleY)));
		}
	}
	public PathGeometry4[] GetRegions()
	{
		paths ??= ComputePaths(new RectangleView(pathMeasureResponse));
		return paths;
	}
	public bool HasMeasurer()
	{
		return pathProvider.IsPathClosed();
	}
	private PreciseRect ComputeBounds(RectangleView area)
	{
		return pathProvider.GetBounds(area);
	}
	private PathGeometry4[] ComputePaths(RectangleView area)
	{
		return pathProvider.GetPaths(area);
	}
	private DoubleSize TransformSize(DoubleSize size)
	{
		return pathProvider.ApplyTransform(size);
	}
	public PreciseRect ComputeBounds(PreciseRect area)
	{
		return ComputeBounds(new RectangleView(area));
	}
	public PageLayoutCache Clone()
	{
		// The copy shares the provider and page rectangle but starts with empty caches, so its
		// first GetSize or GetRegions recomputes.
		return new PageLayoutCache(pathProvider) { pathMeasureResponse = pathMeasureResponse };
	}
}
