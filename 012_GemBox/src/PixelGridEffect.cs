internal sealed partial class PixelGridEffect : ComputeKernelBase
{
	private sealed partial class PixelGridSampler<TPixel> : CodecBase<TPixel>
		where TPixel : unmanaged, IPixel<TPixel>
	{
		/// <summary>
		/// This source is disposed by Dispose3 only when ownsSource is set.
		/// </summary>
		private PixelImage<TPixel> pixelSource;
		private bool ownsSource;
		private PixelBounds gridBounds;
		private int offsetX;
		private int offsetY;
		private float? scaleFactor;
		private bool disposed;

		public PixelGridSampler(ComputeStream stream, ImageDataSource dataSource, PixelRegion<TPixel> region, PixelImage<TPixel> source, ImageBounds offset, ImageBounds bounds, float? scale, bool ownsSource)
			: base(stream, dataSource, region)
		{
			this.pixelSource = source;
			this.pixelGrid = source.Storage.Pixels;
			this.ownsSource = ownsSource;
			// The sampling region is the source bounds cut to the requested bounds.
			this.gridBounds = PixelBounds.Intersect(ImageUtility.GetBounds(source), PixelBounds.FromBounds(bounds));
			// Tiling starts at these offsets, and negative values are clamped to 0.
			this.offsetX = System.Math.Max((int)offset.GetX(), 0);
			this.offsetY = System.Math.Max((int)offset.GetY(), 0);
			this.scaleFactor = scale;
		}

		/// <summary>
		/// Reads pixel (x, y) of an endless tiling of the grid region. With offset 0, width 4 and
		/// left edge 10, x = 6 gives 6 % 4 + 10 = 12.
		/// </summary>
		internal TPixel ReadPixel(int x, int y)
		{
			int column = (x - this.offsetX) % this.gridBounds.GetWidth() + this.gridBounds.GetLeft();
			int row = (y - this.offsetY) % this.gridBounds.GetHeight() + this.gridBounds.GetTop();
			return this.pixelGrid[column, row];
		}

		/// <summary>
		/// This runs only once. An owned source is disposed only when disposing, while the
		/// references are cleared either way.
		/// </summary>
		protected override void Dispose3(bool disposing)
		{
			if (this.disposed)
				return;

			if (disposing && this.ownsSource)
				this.pixelSource?.Dispose();

			this.pixelSource = null;
			this.pixelGrid = null;
			this.disposed = true;
		}
	}
}
