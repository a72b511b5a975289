/// <summary>
/// Builds a kernel of side radius*2+1 (radius 3 gives 7) from the blur's radius and amount via
/// ConvolutionMatrix.Gassian and returns it as the lookup table. Each batch is drawn by a fresh
/// TensorWriter over the background, without swapping bitmaps, and that writer is disposed after
/// the batch.
/// </summary>
internal sealed class LookupTableCache<TElement> : TensorCacheBase<TElement>
	where TElement : unmanaged, IElementType<TElement>
{
	public LookupTableCache(FilterContext document, BlurEffect blurColor, PixelBuffer<TElement> background, ImageSize backgroundImageSize) : 
		base(document, background, backgroundImageSize)
	{
		var kernelDimension = (blurColor.GetRadius() * 2) + 1;
		this.kernel = ConvolutionMatrix.Gassian(kernelDimension, blurColor.GetAmount());
	}

	public float[] GetLookupTable()
	{
		return kernel;
	}

	protected override void ProcessBatch(TensorBatch<TElement> batch)
	{
		using (var drawer = new TensorWriter<TElement>(document, GetLookupTable(), swapSourceAndTargetBitmaps: false, background, GetBackgroundImageSize()))
		{
			drawer.Draw(batch);
		}
	}
}
