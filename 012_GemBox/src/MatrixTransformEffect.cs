/*
 * Samples a source image through an affine matrix for a transform effect. Each output point is
 * mapped into a source rectangle, which is the source cut to the requested bounds. The pixels
 * under a resampling kernel's footprint are then combined with alpha-weighted kernel weights.
 * Without a flip mode, taps outside the rectangle are skipped. With one, coordinates wrap so the
 * rectangle tiles, and the flip axes mirror alternate tiles. Disposal releases the source image
 * only when the sampler owns it.
 */
using System;
using System.Numerics;

internal sealed partial class MatrixTransformEffect : ComputeKernelBase
{
	private sealed partial class MatrixTransformSampler<TPixel> : CodecBase<TPixel>
		where TPixel : unmanaged, IPixel<TPixel>
	{
		private PixelImage<TPixel> sourcePixels;
		private bool ownsSource;
		private ImageBounds sourceRect;
		private bool disposed;
		private Matrix3x2 transform;
		private FlipMode? flipMode;
		private bool hasFlip;
		private bool flipHorizontal;
		private bool flipVertical;
		private float offsetX;
		private float offsetY;
		private float gridWidth;
		private float gridHeight;
		private ResamplerKernel kernel;
		private Vector2 kernelRadius;
		private float? scaleFactor;

		public MatrixTransformSampler(ComputeStream stream, ImageDataSource dataSource, PixelRegion<TPixel> region, PixelImage<TPixel> source, ImageBounds targetBounds, ImageBounds bounds, FlipMode? flip, Matrix3x2 transform, float? scale, ResamplerKernel kernel, bool ownsSource)
			: base(stream, dataSource, region)
		{
			this.sourcePixels = source;
			this.pixelGrid = source.Storage.Pixels;
			this.ownsSource = ownsSource;
			this.flipMode = flip;
			this.transform = transform;
			this.kernel = kernel;
			this.gridLength = this.pixelGrid.Length();
			// Sampling is confined to the part of the source inside the requested bounds. Its
			// origin and size feed the offsets and grid extents below.
			this.sourceRect = ImageBounds.Intersect((ImageBounds)ImageUtility.GetBounds(source), bounds);
			this.offsetX = this.sourceRect.GetLeft();
			this.offsetY = this.sourceRect.GetTop();
			this.gridWidth = this.sourceRect.GetWidth();
			this.gridHeight = this.sourceRect.GetHeight();
			this.hasFlip = flip.HasValue;

			if (this.hasFlip)
			{
				FlipMode mode = flip.Value;
				this.flipHorizontal = (mode & FlipMode.Horizontal) == FlipMode.Horizontal;
				this.flipVertical = (mode & FlipMode.Vertical) == FlipMode.Vertical;
			}

			this.scaleFactor = scale;
			this.kernelRadius = new Vector2(this.kernel.GetRadius());
		}

		private bool IsInRange(Vector2 point)
		{
			return point.X >= 0f && point.X < this.gridWidth && point.Y >= 0f && point.Y < this.gridHeight;
		}

		/// <summary>
		/// Turns an x relative to the rectangle into a source column. Without flip, an out-of-range
		/// x returns the -1 sentinel. With flip, x wraps into [0, width), and if horizontal flip is
		/// on, odd tiles are mirrored. For width 4, x = 5 wraps to 1 and mirrors to 2, and x = -1
		/// wraps to 3 and mirrors to 0.
		/// </summary>
		private float MapX(float x)
		{
			float width = this.gridWidth;

			if (!this.hasFlip)
			{
				if (x < 0f || x >= width)
					return -1f;

				return x + this.offsetX;
			}

			bool mirror = false;
			if (this.flipHorizontal)
				mirror = (((int)(x / width) & 1) == 0) == (x < 0f);

			x %= width;
			if (x < 0f)
				x += width;

			if (mirror)
				x = width - x - 1f;

			x += this.offsetX;
			return x;
		}

		/// <summary>
		/// Uses the same mapping as MapX, but for rows, with the height and the vertical flip flag.
		/// </summary>
		private float MapY(float y)
		{
			float height = this.gridHeight;

			if (!this.hasFlip)
			{
				if (y < 0f || y >= height)
					return -1f;

				return y + this.offsetY;
			}

			bool mirror = false;
			if (this.flipVertical)
				mirror = (((int)(y / height) & 1) == 0) == (y < 0f);

			y %= height;
			if (y < 0f)
				y += height;

			if (mirror)
				y = height - y - 1f;

			y += this.offsetY;
			return y;
		}

		private TPixel Sample(Vector2 point)
		{
			ref readonly Matrix3x2 matrix = ref this.transform;
			// The matrix is applied to pixel centers, so half a pixel is added before the
			// transform and removed after it.
			Vector2 center = point + new Vector2(0.5f);
			point = MatrixMath.Transform(in matrix, in center) - new Vector2(0.5f);

			float x = point.X + this.sourceRect.GetLeft();
			float y = point.Y + this.sourceRect.GetTop();

			// Selects the source rows and columns within the kernel radius; for y = 10.3 and
			// radius 2, these are rows 9 through 12.
			int top = (int)Math.Ceiling(y - this.kernelRadius.Y);
			int bottom = (int)(y + this.kernelRadius.Y);
			int left = (int)Math.Ceiling(x - this.kernelRadius.X);
			int right = (int)(x + this.kernelRadius.X);

			Vector4 sum = Vector4.Zero;

			for (int row = top; row <= bottom; row++)
			{
				float weightY = this.kernel.Weight(row - y);
				if (weightY != 0f)
				{
					// When no flip is set, MapY returns the -1 sentinel for rows outside the
					// rectangle, and those rows add nothing.
					int sourceY = (int)this.MapY(row - this.sourceRect.GetTop());
					if (sourceY != -1)
					{
						for (int column = left; column <= right; column++)
						{
							float weightX = this.kernel.Weight(column - x);
							if (weightX != 0f)
							{
								int sourceX = (int)this.MapX(column - this.sourceRect.GetLeft());
								if (sourceX != -1)
								{
									Vector4 color = this.pixelGrid[sourceX, sourceY].ToVector4();
									// Each tap's color is scaled by its kernel weight times its
									// alpha, and W is replaced by that weight. The sum therefore
									// ends as a premultiplied total whose W is the summed alpha
									// weight, which Unpremultiply divides back out.
									float weight = weightX * weightY * color.W;
									color *= weight;
									color.W = weight;
									sum += color;
								}
							}
						}
					}
				}
			}

			VectorMath.Unpremultiply(ref sum);

			TPixel result = default;
			result.FromVector4(sum);
			return result;
		}

		/// <summary>
		/// This runs only once. An owned source is disposed only on an explicit dispose, while the
		/// references are cleared either way.
		/// </summary>
		protected override void Dispose3(bool disposing)
		{
			if (this.disposed)
				return;

			if (disposing && this.ownsSource)
				this.sourcePixels?.Dispose();

			this.sourcePixels = null;
			this.pixelGrid = null;
			this.disposed = true;
		}
	}
}
