/*
 * Samples a source image through a transformation and blends the result into a destination frame.
 * TransformedSource maps each destination pixel back through the matrix and takes the nearest
 * source pixel, or default outside the bounds. RenderTask receives the source frame in its own
 * pixel type and builds a ResamplingPipeline from the brush's settings. The pipeline's Run stores
 * the destination and lets its pixel operation call back through TransformVisitor with a concrete
 * resampler type. WeightedSampler sums source pixels under a kernel window, weighted and
 * premultiplied by alpha, then converts the vectors to pixels.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class ImagePatternBrush : ContentOperator {
	private readonly struct TransformedSource<T> : IRowProcessor<T>
		where T : unmanaged, IPixel<T> {
		private readonly ImageBuffer<T> source;
		private readonly ProcessingOptions bounds;
		private readonly Matrix3x2 transformation;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public TransformedSource(ImageBuffer<T> source, ProcessingOptions bounds, Matrix3x2 transformation) {
			this.source = source;
			this.bounds = bounds;
			this.transformation = transformation;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void __nabcc2e3b548b79ad92d2a756(int row, int col, Span<T> span) {
			for (int i = 0; i < span.Length; i++) {
				// Each pixel at column col + i of the row is mapped through the matrix into source
				// space.
				Vector2 coords = Vector2.Transform(new Vector2(col + i, row), transformation);
				// Emulating nearest-neighbor sampling.
				int x = (int)MathF.Round(coords.X);
				int y = (int)MathF.Round(coords.Y);

				ProcessingOptions area = bounds;
				if (area.pjw(x, y)) {
					span[i] = source.lnm(x, y);
				} else {
					// Pixels that map outside the bounds become default(T).
					span[i] = default;
				}
			}
		}
	}

	private sealed class RenderTask<T> : Handler where T : unmanaged, IPixel<T> {
		private readonly ImageCache cache;
		private readonly ImagePatternBrush brush;
		private readonly ImageFrame<T> frame;
		private readonly ProcessingOptions options;

		public RenderTask(ImageCache cache, ImagePatternBrush brush, ImageFrame<T> frame, ProcessingOptions options) {
			this.cache = cache;
			this.brush = brush;
			this.frame = frame;
			this.options = options;
		}

		/// <summary>
		/// Stays null until the callback below runs.
		/// </summary>
		public FrameRenderer2<T> Output { get; private set; }

		public void __n58c9cd787eef7fc56076acda<TPixelFg>(ImageFrame<TPixelFg> pixels) where TPixelFg : unmanaged, IPixel<TPixelFg> {
			// Arguments map by position, so the brush's opacity becomes the pipeline's threshold
			// and its Mask becomes the optional dither settings.
			Output = new ResamplingPipeline<T, TPixelFg>(cache, pixels, frame, options, brush.GetTransform(), brush.Filter, brush.GetSampler(), brush.GetBlender(), brush.GetOpacity(), brush.Mask);
		}
	}

	private sealed partial class ResamplingPipeline<T, TPixelFg> : ProcessorBase2<T>
		where T : unmanaged, IPixel<T>
		where TPixelFg : unmanaged, IPixel<TPixelFg> {
		private readonly float threshold;
		private readonly Matrix3x2 transform;
		private readonly IPixelOperation operation;
		private readonly ProcessingOptions ditherOptions;
		private readonly DrawOptions ditherMask;
		private ImageSource4<T> destinationFrame;

		public ResamplingPipeline(
			ImageCache cache,
			ImageFrame<TPixelFg> paletteResult,
			ImageFrame<T> destination,
			ProcessingOptions options,
			Matrix3x2 transform,
			IPixelOperation operation,
			Filter filter,
			ColorProfile profile,
			float threshold,
			DrawOptions? dither = null
		) : base(cache, destination, options) {
			// A threshold outside 0 to 1 is rejected before any state is set.
			Guard2.RequireInRange(threshold, 0f, 1f, ResourceStrings.ResolveString(1898388048));

			// Without dither settings, ditherOptions and ditherMask keep their default values.
			if (dither is not null) {
				ditherOptions = ProcessingOptions.pjs(dither.GetBrush());
				ditherMask = dither.Clone();
			}

			SourceSurface = paletteResult;
			this.threshold = threshold;
			Sampler = IValueInfo<T>.bqmy.vnq(filter, profile);
			this.transform = transform;
			// Falls back to a default operation when none is supplied.
			this.operation = operation ?? GetDefaultOperation(transform);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ImageFrame<TPixelFg> SourceSurface { get; }

		public float GetScale() {
			return threshold;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public IPixelBlender<T> Sampler { get; }

		private static IPixelOperation GetDefaultOperation(Matrix3x2 transform) {
			return KernelFactory2.jlw();
		}

		protected override void Run(ImageSource4<T> source) {
			// Stored before the dispatch so the callback can reach the destination.
			destinationFrame = source;
			// The operation calls back into TransformVisitor with its concrete resampler struct,
			// which lets rzt run generically over that type.
			operation.__nfce1f3d0f9c91080d5c2c428<TPixelFg>(new TransformVisitor(this));
		}

		internal readonly struct ResampleRowState : ILevelSettable {
			private readonly ImageBuffer<T> source;
			private readonly IRowProcessor<TPixelFg> sampling;
			private readonly IPixelBlender<T> blender;
			private readonly ImageCache cache;
			private readonly int rowStride;
			private readonly int colStride;
			private readonly int maskRowStride;
			private readonly int maskColStride;
			private readonly float opacity;

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public ResampleRowState(
				ImageBuffer<T> source,
				IRowProcessor<TPixelFg> sampling,
				IPixelBlender<T> blender,
				ImageCache cache,
				int rowStride,
				int colStride,
				int maskRowStride,
				int maskColStride,
				float opacity
			) {
				this.source = source;
				this.sampling = sampling;
				this.blender = blender;
				this.cache = cache;
				this.rowStride = rowStride;
				this.colStride = colStride;
				this.maskRowStride = maskRowStride;
				this.maskColStride = maskColStride;
				this.opacity = opacity;
			}
		}

		internal readonly struct TransformVisitor : IDisposable, ImageFrame3<TPixelFg> {
			private readonly ResamplingPipeline<T, TPixelFg> _p;

			public TransformVisitor(ResamplingPipeline<T, TPixelFg> p) {
				_p = p;
			}

			public void Visit<TResampler>(in TResampler resampler) where TResampler : struct, IPixelOperation {
				_p.rzt<TResampler>(in resampler);
			}

			/// <summary>
			/// Only the resampler visit is supported. This member and Dispose both throw.
			/// </summary>
			public void __nea8dcac322bcebc51ac1b747() {
				throw new NotSupportedException();
			}

			public void Dispose() {
				throw new NotSupportedException();
			}

			void ImageFrame3<TPixelFg>.ApplyTransform<TResampler>(in TResampler resampler) {
				Visit<TResampler>(in resampler);
			}
		}
	}

	private readonly struct WeightedSampler<T, TResampler> : IRowProcessor<T>
		where T : unmanaged, IPixel<T>
		where TResampler : struct, IPixelOperation {
		// ReSharper disable once StaticMemberInGenericType
		private static readonly bool IsPixel = typeof(T) == typeof(Pixel);

		private readonly ImageCache cache;
		private readonly ImageBuffer<T> source;
		private readonly ProcessingOptions bounds;
		private readonly TResampler resampler;
		private readonly Matrix3x2 transform;
		private readonly float rowSupport;
		private readonly float colSupport;
		private readonly float rowScale;
		private readonly float colScale;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public WeightedSampler(ImageCache cache,
			ImageBuffer<T> source,
			ProcessingOptions bounds,
			ColorSpace3 size,
			in TResampler resampler,
			Matrix3x2 transform
		) {
			this.cache = cache;
			this.source = source;
			this.bounds = bounds;
			this.resampler = resampler;
			this.transform = transform;
			rowScale = 1f;
			colScale = 1f;

			// Scaling applies on an axis only when the target extent aezx is smaller than the
			// source extent lne. A target of 1 gives 2. Otherwise, with target 50 and source 100,
			// rowOpposite is 0.5 and rowScale is 49.5 / 49 ≈ 1.0102.
			if (size.aezx() < source.lne()) {
				if (size.aezx() == 1) {
					rowScale = 2f;
				} else {
					float rowOpposite = (float)size.aezx() / source.lne();
					rowScale = (size.aezx() - rowOpposite) / (size.aezx() - 1);
				}
			}

			// Applies the same rule to the other axis, using aezv and lnc.
			if (size.aezv() < source.lnc()) {
				if (size.aezv() == 1) {
					colScale = 2f;
				} else {
					float colOpposite = (float)size.aezv() / source.lnc();
					colScale = (size.aezv() - colOpposite) / (size.aezv() - 1);
				}
			}

			rowSupport = lf.ltn<TResampler>(in resampler, source.lne(), size.aezx());
			colSupport = lf.ltn<TResampler>(in resampler, source.lnc(), size.aezv());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static byte ToByte(float value) {
			// Maps 0..1 to 0..255 with rounding. For example, 0.5 gives 128, and 1.2 gives 306.5,
			// which is clamped to 255.
			value *= 255f;
			value += 0.5f;
			value = Math.Min(Math.Max(value, 0f), 255f);
			return (byte)value;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[ExcludeFromCodeCoverage]
		private void ApplyAt(int row, int col, Span<T> span, Span<Vector4> vectorSpan) {
			// A local copy, so the scale prepended below leaves the transform field unchanged.
			Matrix3x2 inverted = transform;
			TResampler kernel = resampler;

			int sourceRowMin = bounds.piv();
			// Subtracting one makes the upper limits inclusive for the window calculation.
			int sourceRowMax = bounds.pji() - 1;
			int sourceColMin = bounds.pit();
			int sourceColMax = bounds.pjh() - 1;

			MatrixExtensions.PrependScale(ref inverted, colScale, rowScale);

			for (int i = 0; i < vectorSpan.Length; i++) {
				Vector2 coords = Vector2.Transform(new Vector2(col + i, row), inverted);

				int minY = lf.lto(rowSupport, coords.Y, sourceRowMin, sourceRowMax);
				int maxY = lf.ltp(rowSupport, coords.Y, sourceRowMin, sourceRowMax);
				int minX = lf.lto(colSupport, coords.X, sourceColMin, sourceColMax);
				int maxX = lf.ltp(colSupport, coords.X, sourceColMin, sourceColMax);

				// An empty window leaves a zero vector for this pixel.
				if (maxY < minY || maxX < minX) {
					vectorSpan[i] = default;

					continue;
				}

				var result = Vector4.Zero;

				for (int j = minY; j <= maxY; j++) {
					// Each weight comes from the kernel at the scaled distance to the sample
					// center, then is multiplied by the same scale.
					float yw = kernel.ApplyScale((j - coords.Y) * rowScale);

					// Skip row
					if (yw == 0) {
						continue;
					}

					yw *= rowScale;

					for (int k = minX; k <= maxX; k++) {
						float xw = kernel.ApplyScale((k - coords.X) * colScale);

						if (xw == 0) {
							continue;
						}

						xw *= colScale;

						var vector4 = source.lnm(k, j).__nbf2b4a92a7f766013a67c325();

						// Channels are premultiplied by weight times alpha, and W accumulates that
						// product. With weight 0.5 and alpha 0.8, each pass adds 0.4 to W and 0.4
						// times each channel.
						float multiple = xw * yw * vector4.W;
						vector4 *= multiple;
						vector4.W = multiple;
						result += vector4;
					}
				}

				AbsDifferenceSums.vtt(ref result);

				vectorSpan[i] = result;
			}

			// Converts all accumulated vectors into the pixel span in one call.
			IValueInfo<T>.bqmy.__n801ce7df103029c29a3e636e(cache, vectorSpan, span, FilterOptions.Scale);
		}
	}
}
