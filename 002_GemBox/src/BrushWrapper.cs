/*
 * Blends one solid color into image rows, using each scanline value as per-pixel coverage. Render
 * uses a direct Pixel path when TPixel is Pixel. Otherwise it calls the generic blender and scales
 * coverage by opacity only when opacity is not 1. Row buffers are kept in a per-thread dictionary
 * keyed by image width, so later renderers on the same thread can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed partial class BrushWrapper : Equatable
{
	private sealed partial class CachedBlendRenderer<TPixel> : BrushRendererBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		static CachedBlendRenderer()
		{
			// Each thread gets its own dictionary, so buffers are stored and reused without
			// locking.
			RowCaches = new ThreadLocal<Dictionary<int, RowBuffer<TPixel>>>(() => new Dictionary<int, RowBuffer<TPixel>>());
			// This is evaluated once for each closed generic type, so Render tests a cached flag
			// instead of comparing types on every call.
			IsDefaultPixel = typeof(TPixel) == typeof(Pixel);
		}

		public override void Render(Span<float> scanline, int x, int y)
		{
			Span<TPixel> destination = Source.PixelBuffer.GetRowSpan(y).Slice(x);
			// Both spans are cut to the shorter length; with 10 pixels left in the row and a
			// 16-value scanline, both become 10.
			if (destination.Length > scanline.Length)
				destination = destination.Slice(0, scanline.Length);
			else
				scanline = scanline.Slice(0, destination.Length);

			if (destination.Length == 0)
				return;

			// The casts below are valid only because this branch runs when TPixel is exactly
			// Pixel.
			if (IsDefaultPixel)
			{
				Span<Pixel> pixels = MemoryMarshal.Cast<TPixel, Pixel>(destination);
				Pixel color = Unsafe.As<TPixel, Pixel>(ref colorBuffer.Memory.Span[0]);
				IPixelBlender<TPixel> blender = Blender;
				IPixelBlender<Pixel> pixelBlender = Unsafe.As<IPixelBlender<TPixel>, IPixelBlender<Pixel>>(ref blender);
				PixelBlending.BlendPixels(pixels, scanline, GetOptions().GetOpacity(), color, pixelBlender);
				return;
			}

			ImageCache cache = GetCache();
			// At full opacity the scanline is passed as the amounts directly, which skips filling
			// the scaled amounts buffer.
			if (GetOptions().GetOpacity() == 1f)
			{
				Blender.Blend(cache, destination, destination, colorBuffer.Memory.Span, scanline);
				return;
			}

			Span<float> amounts = rowCache.GetAmounts().Slice(0, scanline.Length);
			for (int i = 0; i < scanline.Length; i++)
				amounts[i] = scanline[i] * GetOptions().GetOpacity();

			Blender.Blend(cache, destination, destination, colorBuffer.Memory.Span, amounts);
		}

		protected override void ReleaseResources(bool disposing)
		{
			if (disposed)
				return;

			if (disposing)
			{
				colorBuffer.Dispose();
				// The buffer is handed to this thread's cache under the image width, replacing any
				// buffer already stored for that width.
				if (!disposeCache)
				{
					Dictionary<int, RowBuffer<TPixel>> caches = RowCaches.Value;
					if (caches != null)
						caches[Source.GetWidth()] = rowCache;
				}
				else
				{
					rowCache.Dispose();
				}
			}

			disposed = true;
		}
	}
}
