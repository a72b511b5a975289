internal sealed partial class PixelConverter {

	/// <summary>
	/// VertexInfo values built from 255 here and from 0 below, created once in the static
	/// constructor and shared by all callers.
	/// </summary>
	public static readonly VertexInfo FullIntensity;

	public static readonly VertexInfo ZeroIntensity;

	static PixelConverter() {
		FullIntensity = new VertexInfo(byte.MaxValue);
		ZeroIntensity = new VertexInfo(0);
	}

	/// <summary>
	/// Grayscale picks bhsf for byte samples and bhsg otherwise; Rgb picks bhsh or bhsi the same
	/// way; any other colour type goes to bhsj whatever the sample size.
	/// </summary>
	public static void ConvertPixels<TPixel>(RenderContext2 context, ImageBuffer<TPixel> image, DecodeBuffer buffer, dob colorType, SampleSize sampleSize) where TPixel : unmanaged, IPixel<TPixel> {
		if (colorType != dob.Grayscale) {
			if (colorType == dob.Rgb) {
				if (sampleSize == SampleSize.Byte) {
					bhsh<TPixel>(context, image, buffer);
				}
				else {
					bhsi<TPixel>(context, image, buffer);
				}
			}
			else {
				bhsj<TPixel>(context, image, buffer);
			}
		}
		else if (sampleSize == SampleSize.Byte) {
			bhsf<TPixel>(context, image, buffer);
		}
		else {
			bhsg<TPixel>(context, image, buffer);
		}
		return;
	}
}
