/*
 * Samples a source image as a brush, mapping each requested position through a transform and
 * filtering nearby source pixels with weights from the sampler. The nested sampler keeps the
 * source's pixel buffer and a tile rectangle. WrapX and WrapY map coordinates into that rectangle,
 * either rejecting out-of-range ones with -1 when tileAxes is null or repeating them, mirrored on
 * alternate tiles along flagged axes. Dispose2 releases the source only when the sampler owns it.
 */
using System;
using System.Numerics;

sealed partial class TiledBrushHost : TileRenderBase
{
	private sealed partial class TiledBrushSampler<TPixel> : TileBase<TPixel>
		where TPixel : unmanaged, IPixel<TPixel>
	{
		public TiledBrushSampler(RenderContext context, Viewport viewport, BufferView<TPixel> view, TileSource<TPixel> source, Padding padding, Padding tilePadding, gju? tileAxes, System.Numerics.Matrix3x2 transform, float? blendFactor, jmc sampler, bool ownsSource)
			: base(context, viewport, view)

		{
			this.source = source;
			pixels = source.dfwh.dgdn;
			this.ownsSource = ownsSource;

			this.tileAxes = tileAxes;
			this.transform = transform;
			this.sampler = sampler;

			sourceBounds = pixels.alib();
			tileBounds = Padding.bgol((Padding)Geometry.aayg(source), tilePadding);
			this.blendFactor = blendFactor;
			samplerRadius = new Vector2(this.sampler.__n42a7eeb8d5624c38d240ec64());
		}

		private bool IsInside(Vector2 position)
		{
			if (position.X >= 0)
				if (position.X < tileBounds.bgnw())
					if (position.Y >= 0)
						if (position.Y < tileBounds.bgny())
							return true;

			return false;
		}

		private float WrapX(float x)
		{
			if (tileAxes == null)
			{
				if (x >= 0 && x < tileBounds.bgnw())
					return x + tileBounds.bgns();
				else
					return -1;
			}

			// With tile width 10, x 13 lies in tile 1 and maps to 10-3-1 = 6, while x -1 wraps to
			// 9 and mirrors to 0, so the reflection is seamless across zero.
			bool mirrorX = (tileAxes.GetValueOrDefault() & gju.Horizontal) == gju.Horizontal
				&& ((int)(x / tileBounds.bgnw()) % 2 == 0) == (x < 0);

			x %= tileBounds.bgnw();

			if (x < 0)
				x += tileBounds.bgnw();
			if (mirrorX)
				x = tileBounds.bgnw() - x - 1;

			x += tileBounds.bgns();

			return x;
		}

		private float WrapY(float y)
		{
			if (tileAxes == null)
			{
				if (y >= 0 && y < tileBounds.bgny())
					return y + tileBounds.bgnu();
				else
					return -1;
			}

			bool mirrorY = (tileAxes.GetValueOrDefault() & gju.Vertical) == gju.Vertical
				&& ((int)(y / tileBounds.bgny()) % 2 == 0) == (y < 0);

			y %= tileBounds.bgny();

			if (y < 0)
				y += tileBounds.bgny();
			if (mirrorY)
				y = tileBounds.bgny() - y - 1;

			y += tileBounds.bgnu();

			return y;
		}

		private TPixel Sample(Vector2 position)
		{
			// The 0.5 shifts apply the transform to pixel centres rather than corners.
			position = bav.zja(in transform, position + new Vector2(0.5f)) - new Vector2(0.5f);

			float xRelative = position.X + tileBounds.bgns();
			float yRelative = position.Y + tileBounds.bgnu();

			sampler.__n42a7eeb8d5624c38d240ec64();

			// Relative x 4.3 with radius 1 gives taps 4 and 5, at distances -0.3 and 0.7.
			int yMin = (int)Math.Ceiling(yRelative - samplerRadius.Y);
			int yMax = (int)(yRelative + samplerRadius.Y);
			int xMin = (int)Math.Ceiling(xRelative - samplerRadius.X);
			int xMax = (int)(xRelative + samplerRadius.X);

			var sum = System.Numerics.Vector4.Zero;

			for (int inYRelative = yMin; inYRelative <= yMax; ++inYRelative)
			{
				float wy = sampler.__nf27fd04e34d14647e287c6f9(inYRelative - yRelative);

				if (wy == 0)
					continue;

				int inY = (int)WrapY(inYRelative - tileBounds.bgnu());

				// -1 from WrapY marks a row outside a non-tiled source, which contributes nothing.
				if (inY == -1)
					continue;

				for (int inXRelative = xMin; inXRelative <= xMax; ++inXRelative)
				{
					float wx = sampler.__nf27fd04e34d14647e287c6f9(inXRelative - xRelative);

					if (wx == 0)
						continue;

					int inX = (int)WrapX(inXRelative - tileBounds.bgns());

					if (inX == -1)
						continue;

					// Each pixel vector passes through aet.uii before weighting, and the total
					// through aet.uij before conversion.
					var factor = pixels[inX, inY].__n24566123fa04103eab7a5ec8();
					aet.uii(ref factor);

					sum = sum + factor * wx * wy;
				}
			}

			aet.uij(ref sum);

			var result = default(TPixel);
			result.__n589da7d8b49ebae69f9557ff(sum);

			return result;
		}

		/// <summary>
		/// The disposed flag makes repeat calls return at once; the source is disposed only on
		/// explicit disposal when owned, while references are dropped in both cases.
		/// </summary>
		protected override void Dispose2(bool disposing)
		{
			if (disposed)
				return;

			if (disposing && ownsSource)
				source?.Dispose();

			source = null;
			pixels = null;

			disposed = true;
		}
	}
}
