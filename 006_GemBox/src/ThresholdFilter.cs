internal sealed partial class ThresholdFilter<TPixel> : GradientSourceBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	public ThresholdFilter(ExecutionSettings settings, LuminanceThreshold luminanceThreshold, Image<TPixel> image, Context context) : base(settings, image, context) {
	    this.luminanceThreshold = luminanceThreshold;
	}
	private readonly partial struct ThresholdKernel {
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	    public ThresholdKernel(int startX, ImageBuffer<TPixel> buffer, TPixel upperColor, TPixel lowerColor, byte threshold, ColorAxis axis, ExecutionSettings settings) {
		this.startX = startX;
		this.buffer = buffer;
		this.upperColor = upperColor;
		this.lowerColor = lowerColor;
		this.threshold = threshold;
		this.axis = axis;
		this.settings = settings;
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	    public void ApplyFilter(int y, System.Span<NormalizedVector4SourceJ> pixels) {
		int i, j, k;
		TPixel upper = upperColor;
		TPixel lower = lowerColor;
		NormalizedVector4SourceJ pixel;
		System.Span<TPixel> row = buffer.GetRow(y).Slice(startX, pixels.Length);
		Encoder2<TPixel>.Instance.ToVectors(settings, row, pixels);
		ColorAxis mode = axis;
		byte limit, luminance;
		float minSaturation, saturation, minChroma, chroma;
		switch (mode) {
		// An axis other than the three handled leaves the row unchanged.
		default:
		    return;
		case ColorAxis.Luminance:
		    limit = threshold;
		    for (i = 0; i < row.Length; i++) {
			pixel = pixels[i];
			// The 8-bit luminance is compared with the byte threshold, so with 128, luminance 128
			// gives upper and 127 gives lower.
			luminance = LuminanceHelper.ToLuminance8(pixel.R, pixel.G, pixel.B);
			row[i] = luminance >= limit ? upper : lower;
		    }
		    return;
		case ColorAxis.Saturation:
		    // Maps the threshold onto 0 to 1 for comparison with saturation; for example, 51 gives
		    // 0.2.
		    minSaturation = threshold / 255f;
		    for (j = 0; j < row.Length; j++) {
			saturation = GetSaturation(pixels[j]);
			row[j] = saturation >= minSaturation ? upper : lower;
		    }
		    return;
		case ColorAxis.MaxChroma:
		    // Halves the threshold to the range 0 to 127.5 so it fits the chroma distance; for
		    // example, 200 gives 100.
		    minChroma = threshold / 2f;
		    for (k = 0; k < row.Length; k++) {
			chroma = GetMaxChroma(pixels[k]);
			row[k] = chroma >= minChroma ? upper : lower;
		    }
		    return;
		}
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	    private static float GetSaturation(NormalizedVector4SourceJ pixel) {
		float red = pixel.R / 255f;
		float max, min, delta;
		float green = pixel.G / 255f;
		float blue = pixel.B / 255f;
		max = System.MathF.Max(red, System.MathF.Max(green, blue));
		min = System.MathF.Min(red, System.MathF.Min(green, blue));
		delta = max - min;
		if (System.MathF.Abs(delta) < Tolerances.Epsilon) {
		    return 0f;
		}
		if ((max + min) / 2f <= 0.5f) {
		    return delta / (max + min);
		}
		return delta / (2f - max - min);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	    private static float GetMaxChroma(NormalizedVector4SourceJ pixel) {
		float red = pixel.R;
		float green = pixel.G;
		float blue = pixel.B;
		float cb = 128f + (-0.168736f * red - 0.331264f * green + 0.5f * blue);
		float cr = 128f + (0.5f * red - 0.418688f * green - 0.081312f * blue);
		return System.MathF.Max(System.MathF.Abs(cb - 127.5f), System.MathF.Abs(cr - 127.5f));
	    }
	}
}
