/*
 * Resamples a frame region by computing each destination pixel from a transformed source position.
 * ApplyRegion stores the source and target views, then hands control to the configured resampler.
 * The resampler calls back through ApplyTransform with its concrete kernel type, so the views must
 * be set first. NearestNeighbourSampler copies the single nearest pixel. KernelResampler sums a
 * window of neighbours weighted by the kernel in both directions and by alpha, and on macOS with a
 * matching runtime it uses a per-pixel unpremultiply path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class ResamplingStage<TPixel> : AccumulatingStage<TPixel>, ImageFrame3<TPixel>, IDisposable
	where TPixel : unmanaged, IPixel<TPixel> {
	private readonly ColorSpace3 outputStage;
	private readonly IResampler registry;
	private readonly ResizeParameters parameters;
	private ImageSource4<TPixel> inputView;
	private ImageSource4<TPixel> outputView;

	public ResamplingStage(ImageCache cache, ResizeSettings settings, ImageFrame<TPixel> frame, ProcessingOptions options)
		: base(cache, frame, options) {
		outputStage = settings.GetOutputStage();
		parameters = settings.GetParameters();
		registry = settings.GetResampler();
	}

	protected override ColorSpace3 GetColorSpace() {
		return outputStage;
	}

	protected override void ApplyRegion(ImageSource4<TPixel> source, ImageSource4<TPixel> target) {
		inputView = source;
		outputView = target;
		registry.ApplyTo<TPixel>(this);
	}

	void ImageFrame3<TPixel>.ApplyTransform<TResampler>(in TResampler resampler) {
		Resample(in resampler);
	}

	private readonly struct NearestNeighbourSampler : ILevelSettable {
		private readonly ImageBuffer<TPixel> sampler;
		private readonly ImageBuffer<TPixel> target;
		private readonly ProcessingOptions region;
		private readonly Matrix4x4 transform;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public NearestNeighbourSampler(ImageBuffer<TPixel> sampler, ProcessingOptions region, ImageBuffer<TPixel> target, Matrix4x4 transform) {
			this.sampler = sampler;
			this.region = region;
			this.target = target;
			this.transform = transform;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Invoke(int y) {
			Span<TPixel> row = target.GetRow(y);
			for (int x = 0; x < row.Length; x++) {
				Vector2 point = MatrixChecks.GetPoint(x, y, transform);
				int sourceX = (int) MathF.Round(point.X);
				int sourceY = (int) MathF.Round(point.Y);
				ProcessingOptions bounds = region;
				if (bounds.Contains(sourceX, sourceY))
					row[x] = sampler.GetPixel(sourceX, sourceY);
			}
		}
	}

	private readonly struct KernelResampler<TOperation> : ISpanHandler<Vector4> where TOperation : struct, IPixelOperation {
		private readonly ImageCache sampler;
		private readonly ImageBuffer<TPixel> outputSource;
		private readonly ProcessingOptions region;
		private readonly ImageBuffer<TPixel> inputSource;
		private readonly TOperation weights;
		private readonly Matrix4x4 transform;
		private readonly float startX;
		private readonly float startY;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public KernelResampler(ImageCache sampler, ImageBuffer<TPixel> outputSource, ProcessingOptions region,
			ImageBuffer<TPixel> inputSource, in TOperation weights, Matrix4x4 transform) {
			this.sampler = sampler;
			this.outputSource = outputSource;
			this.region = region;
			this.inputSource = inputSource;
			this.weights = weights;
			this.transform = transform;
			// The names are crossed: startX holds the radius computed from the heights and startY
			// the one from the widths. ResampleRegion reads them back as radiusY and radiusX.
			startX = Float.GetSupportRadius(in weights, region.GetHeight(), inputSource.GetHeight());
			startY = Float.GetSupportRadius(in weights, region.GetWidth(), inputSource.GetWidth());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void ResampleRegion(in IndexRange rows, Span<Vector4> buffer) {
			if (RuntimePlatform.IsOSPlatform(OSPlatform.OSX) && RuntimePlatform.IsFrameworkMatch()) {
				ResampleRegionFallback(in rows, buffer);
				return;
			}

			Matrix4x4 matrix = transform;
			TOperation operation = weights;
			float radiusY = startX;
			float radiusX = startY;
			int top = region.GetTop();
			// Window limits are inclusive, hence the minus one on bottom and right.
			int bottom = region.GetBottom() - 1;
			int left = region.GetLeft();
			int right = region.GetRight() - 1;

			for (int y = rows.Start(); y < rows.End(); y++) {
				// Samples are read from outputSource, and results are written over this
				// inputSource row.
				Span<TPixel> row = inputSource.GetRow(y);
				IValueInfo<TPixel>.Operations.ToVector4(sampler, row, buffer, FilterOptions.Scale);

				// The buffer length sets how many destination columns are computed.
				for (int x = 0; x < buffer.Length; x++) {
					Vector2 point = MatrixChecks.GetPoint(x, y, matrix);
					float sourceY = point.Y;
					float sourceX = point.X;

					// The helpers return window bounds around the source point within the
					// inclusive limits. A max below its min marks an empty window.
					int minY = Float.GetCeilingInt32Value(radiusY, sourceY, top, bottom);
					int maxY = Float.GetFloorInt32Value(radiusY, sourceY, top, bottom);
					int minX = Float.GetCeilingInt32Value(radiusX, sourceX, left, right);
					int maxX = Float.GetFloorInt32Value(radiusX, sourceX, left, right);

					// When the clamped window is empty, the buffer keeps the converted pixel from
					// this row, premultiplied to match the row-wide unpremultiply below.
					if (maxY < minY || maxX < minX) {
						Vector4 kept = buffer[x];
						float alpha = kept.W;
						kept *= alpha;
						kept.W = alpha;
						buffer[x] = kept;
						continue;
					}

					Vector4 sum = Vector4.Zero;

					for (int sy = minY; sy <= maxY; sy++) {
						float weightY = operation.ApplyScale(sy - sourceY);
						// Zero-weight rows and columns are skipped before any pixel is fetched.
						if (weightY == 0f) continue;

						for (int sx = minX; sx <= maxX; sx++) {
							float weightX = operation.ApplyScale(sx - sourceX);
							if (weightX == 0f) continue;

							Vector4 pixel = outputSource.GetPixel(sx, sy).GetRealPixel();
							// Weighting by alpha collects premultiplied colour. With weightX 0.5,
							// weightY 0.5 and alpha 0.8, the tap adds colour times 0.2 and adds
							// 0.2 to W, so unpremultiplying divides by the total weight.
							float weight = weightX * weightY * pixel.W;

							pixel *= weight;
							pixel.W = weight;

							sum += pixel;
						}
					}

					buffer[x] = sum;
				}

				// A single unpremultiply covers the whole row, which is why kept pixels were
				// premultiplied above.
				AbsDifferenceSums.Unpremultiply(buffer);
				IValueInfo<TPixel>.Operations.FromVector4(sampler, buffer, row, FilterOptions.Scale);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[ExcludeFromCodeCoverage]
		public void ResampleRegionFallback(in IndexRange rows, Span<Vector4> buffer) {
			Matrix4x4 matrix = transform;
			TOperation operation = weights;
			float radiusY = startX;
			float radiusX = startY;
			int top = region.GetTop();
			int bottom = region.GetBottom() - 1;
			int left = region.GetLeft();
			int right = region.GetRight() - 1;

			for (int y = rows.Start(); y < rows.End(); y++) {
				Span<TPixel> row = inputSource.GetRow(y);
				IValueInfo<TPixel>.Operations.ToVector4(sampler, row, buffer, FilterOptions.Scale);

				for (int x = 0; x < buffer.Length; x++) {
					Vector2 point = MatrixChecks.GetPoint(x, y, matrix);
					float sourceY = point.Y;
					float sourceX = point.X;

					int minY = Float.GetCeilingInt32Value(radiusY, sourceY, top, bottom);
					int maxY = Float.GetFloorInt32Value(radiusY, sourceY, top, bottom);
					int minX = Float.GetCeilingInt32Value(radiusX, sourceX, left, right);
					int maxX = Float.GetFloorInt32Value(radiusX, sourceX, left, right);

					if (maxY < minY || maxX < minX) continue;

					Vector4 sum = Vector4.Zero;

					for (int sy = minY; sy <= maxY; sy++) {
						float weightY = operation.ApplyScale(sy - sourceY);
						if (weightY == 0f) continue;

						for (int sx = minX; sx <= maxX; sx++) {
							float weightX = operation.ApplyScale(sx - sourceX);
							if (weightX == 0f) continue;

							Vector4 pixel = outputSource.GetPixel(sx, sy).GetRealPixel();
							float weight = weightX * weightY * pixel.W;

							pixel *= weight;
							pixel.W = weight;

							sum += pixel;
						}
					}

					AbsDifferenceSums.Unpremultiply(ref sum);
					buffer[x] = sum;
				}

				IValueInfo<TPixel>.Operations.FromVector4(sampler, buffer, row, FilterOptions.Scale);
			}
		}

		/// <summary>
		/// Entry point for a row range through the handler interface.
		/// </summary>
		void ISpanHandler<Vector4>.Invoke(in IndexRange rows, Span<Vector4> buffer) {
			ResampleRegion(in rows, buffer);
		}
	}
}
