/// <summary>
/// Render feature flags; All is -1, with every bit set.
/// </summary>
internal enum RenderFlags
{
	All = -1,
	None = 0,
	HasRasterizedShading = 1,
	HasZeroStrokeWidth = 2,
	HasNonDefaultBlendMode = 4,
}
