/*
 * Processes one 8×8 tile of an image per Transform call. It samples the tile into a 64-pixel
 * buffer, converts that buffer into RgbPixel entries, and hands them to either the SIMD routine or
 * a fallback. That routine fills the yBlock, cbBlock and crBlock fields, which each call
 * overwrites. The buffers are allocated once in the constructor and reused for every tile.
 */
using System;
using System.Runtime.InteropServices;

internal ref struct TileProcessor<TPixel> where TPixel : unmanaged, IElement<TPixel>
{
	private TransformBlock yBlock;
	private TransformBlock cbBlock;
	private TransformBlock crBlock;
	private readonly FallbackTransform fallback;
	private readonly Span<TPixel> pixels;
	private readonly Span<RgbPixel> rgbPixels;
	private readonly Dimensions imageSize;
	private readonly FilterContext filterContext;

	public TileProcessor(Channel<TPixel> channel)
	{
		this.yBlock = default(TransformBlock);
		this.cbBlock = default(TransformBlock);
		this.crBlock = default(TransformBlock);
		// 64 pixels, one for each cell of the 8×8 tile.
		this.pixels = new TPixel[64].AsSpan();
		// 192 is 64 × 3, one three-byte entry per tile pixel. The extra bytes counted by brfj are
		// added on top.
		this.rgbPixels = MemoryMarshal.Cast<byte, RgbPixel>(new byte[192 + SimdSupport.brfj()].AsSpan());
		this.imageSize = new Dimensions(channel.osk(), channel.osm());
		this.filterContext = ImageFormatResolver.aufe((ColorSpaceInfo)channel);
		// The fallback is created only when SIMD is unsupported. Otherwise it stays default and is
		// never used, because Transform checks the same condition.
		this.fallback = SimdSupport.brfi() ? default(FallbackTransform) : FallbackTransform.bzwg();
	}

	private static Dimensions GetTileSize()
	{
		return new Dimensions(8, 8);
	}

	public void Transform(int x, int y, ref PixelRegion<TPixel> region)
	{
		ImageResampler<TPixel>.yag(region, this.pixels, new PointOffset(x, y), GetTileSize(), this.imageSize);
		TransformDispatcher<TPixel>.cgan.__n8d68f37dbfaf009c41503f8a(this.filterContext, this.pixels, this.rgbPixels);

		if (SimdSupport.brfi())
			SimdSupport.brfk(this.rgbPixels, ref this.yBlock, ref this.cbBlock, ref this.crBlock);
		else
			this.fallback.bzwk(this.rgbPixels, ref this.yBlock, ref this.cbBlock, ref this.crBlock);
	}
}
