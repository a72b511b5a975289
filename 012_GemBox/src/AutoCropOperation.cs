/*
 * Crops an image to the box that holds its content. Execute fills a temporary buffer with an image
 * taken from the operation's own buffer and runs two stages on it: one from dwh.ajgg() and one
 * built from the crop settings. It then scans that result for the content bounds. The temporary
 * buffer is disposed before the daw stage runs on the real buffer with those bounds, and the base
 * execution follows. The per-image hook is empty, so all work happens in Execute.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class AutoCropOperation<T> : ImageOperation<T>
	where T : unmanaged, IPixel<T>
{
	/// <summary>
	/// Its ufx() value builds the cun stage that prepares the scan image.
	/// </summary>
	private readonly bcy cropSettings;


	public AutoCropOperation(PipelineContext context, bcy cropSettings, PixelBuffer<T> buffer, PassOptions options)
		: base(context, buffer, options) =>
		this.cropSettings = cropSettings;


	protected override void Execute()
	{
		PassOptions bounds;

		using (var buffer = new PixelBuffer<T>(this.alxl, this.alxk.__n353644133b1ff6991449968f().__n3e74fbfc333132e12b9fa0d0(), new Image<T>[] { this.alxk.amdp.amek.mfj() }))
		{
			awu.sqv(this.alxk);
			StageHost.adpm(new ConfigSource(dwh.ajgg(), false), this.alxl, buffer, this.mvl());
			StageHost.adpm(new cun(this.cropSettings.ufx()), this.alxl, buffer, this.mvl());
			// A pixel counts as content when its blue (Z) component differs from 0 by more than
			// arc.qlh. The scan must run inside the using block, while the buffer is still alive.
			bounds = FindContentBounds(buffer.amdp.amek, 0f, ece.B);
		}

		// This stage runs on alxk, not on the scan buffer, so the crop lands on the operation's
		// image.
		StageHost.adpm(new daw(bounds, czd.addu(this.alxk)), this.alxl, this.alxk, this.mvl());
		base.Execute();
	}


	/// <summary>
	/// Nothing is done per image; the crop is applied by the stage in Execute.
	/// </summary>
	protected override void __n3a6cacd8097a59fdcc842684(Image<T> image)
	{
	}


	/// <summary>
	/// Turns two corners into an origin and a size. Max is exclusive, so each size is max minus min
	/// on that axis.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static PassOptions CreateBounds(PointPair min, PointPair max) =>
		new PassOptions(min.jeb(), min.jed(), max.jeb() - min.jeb(), max.jed() - min.jed());


	/// <summary>
	/// Each edge is found by its own scan from that side, which stops at the first row or column
	/// holding a content pixel.
	/// </summary>
	private static PassOptions FindContentBounds(Image<T> bitmapSource, float alphaThreshold, ece channel)
	{
		int width = bitmapSource.agbc();
		int height = bitmapSource.agbe();
		var min = default(PointPair);
		var max = default(PointPair);

		int TopBottom(Func<Image<T>, int, int, float, bool> isNotTransparent, float alpha)
		{
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					if (isNotTransparent(bitmapSource, x, y, alpha))
						return y;

			// When no content is found, the top and left scans give 0.
			return 0;
		}

		int BottomTop(Func<Image<T>, int, int, float, bool> isNotTransparent, float alpha)
		{
			for (int y = height - 1; y >= 0; y--)
				for (int x = 0; x < width; x++)
					if (isNotTransparent(bitmapSource, x, y, alpha))
						return y;

			// When no content is found, the bottom scan gives height, so the far edge becomes
			// height + 1 before it passes through drg.ahqz with limits 0 and height.
			return height;
		}

		int LeftRight(Func<Image<T>, int, int, float, bool> isNotTransparent, float alpha)
		{
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					if (isNotTransparent(bitmapSource, x, y, alpha))
						return x;

			return 0;
		}

		int RightLeft(Func<Image<T>, int, int, float, bool> isNotTransparent, float alpha)
		{
			for (int x = width - 1; x >= 0; x--)
				for (int y = 0; y < height; y++)
					if (isNotTransparent(bitmapSource, x, y, alpha))
						return x;

			return width;
		}

		Func<Image<T>, int, int, float, bool> isNotTransparent;

		// R, G and B test X, Y and Z; any other channel tests W.
		switch (channel)
		{
			case ece.R:
				isNotTransparent = (source, x, y, alpha) => MathF.Abs(source[x, y].__na8a3f321908a67bdaa7fb389().X - alpha) > arc.qlh;
				break;
			case ece.G:
				isNotTransparent = (source, x, y, alpha) => MathF.Abs(source[x, y].__na8a3f321908a67bdaa7fb389().Y - alpha) > arc.qlh;
				break;
			case ece.B:
				isNotTransparent = (source, x, y, alpha) => MathF.Abs(source[x, y].__na8a3f321908a67bdaa7fb389().Z - alpha) > arc.qlh;
				break;
			default:
				isNotTransparent = (source, x, y, alpha) => MathF.Abs(source[x, y].__na8a3f321908a67bdaa7fb389().W - alpha) > arc.qlh;
				break;
		}

		min.jee(TopBottom(isNotTransparent, alphaThreshold));
		min.jec(LeftRight(isNotTransparent, alphaThreshold));
		// Adding 1 makes the far edge exclusive: content in rows 2 to 5 gives a top of 2, a bottom
		// of 6 and a height of 4.
		max.jee(drg.ahqz(BottomTop(isNotTransparent, alphaThreshold) + 1, 0, height));
		max.jec(drg.ahqz(RightLeft(isNotTransparent, alphaThreshold) + 1, 0, width));

		return CreateBounds(min, max);
	}
}
