/*
 * Filters an image by handing sourceBuffer, the image and RenderOptions built from bcum() and the
 * image to ainu. ChunkFilterContext is the per-pass context type used there. That context bundles
 * the configuration, the sample memory and a scale, and owns a djs sampler built from them. Apply
 * maps one pixel through the sampler, and Dispose releases it. Disposing the filter releases
 * innerFilter and sourceBuffer once, guarded by the disposed flag.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Pdf;

internal sealed partial class ThreadedFilter<TPixel> : frn<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	internal readonly struct ChunkFilterContext : IDisposable
	{
		private readonly djs<TPixel> sampler;

		private readonly Configuration context;

		private readonly ReadOnlyMemory<TPixel> samples;

		private readonly float scale;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ChunkFilterContext(Configuration context, ReadOnlyMemory<TPixel> samples, float scale)
		{
			this.context = context;
			// The sampler is created here and owned by this context, so every context must be
			// disposed.
			sampler = new djs<TPixel>(context, samples);
			this.samples = samples;
			this.scale = scale;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Configuration Context => context;

		[SpecialName]
		public ReadOnlyMemory<TPixel> Samples()
		{
			return samples;
		}

		[SpecialName]
		public float Scale()
		{
			return scale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public TPixel Apply(TPixel source)
		{
			sampler.aoxu(source, out TPixel result);
			return result;
		}

		public void Dispose()
		{
			sampler.Dispose();
		}
	}

	protected override void ProcessSlices(PixelImage<TPixel> image)
	{
		RenderOptions options = RenderOptions.asxa(bcum(), image.bruu());
		ainu.__nda9bb5d54616679ed047dbdf<ThreadedFilter<TPixel>.ChunkFilterContext, TPixel>(in sourceBuffer, image, options);
	}

	protected override void __nddda35425d93136445f748a1(bool disposing)
	{
		// Repeat calls do nothing. Managed members are disposed only when disposing is true, but
		// innerFilter is set to null in both cases before the base runs.
		if (!disposed)
		{
			disposed = true;
			if (disposing)
			{
				((IDisposable)innerFilter).Dispose();
				sourceBuffer.Dispose();
			}
			innerFilter = null;
			base.__nddda35425d93136445f748a1(disposing);
		}
	}
}
