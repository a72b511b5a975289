/// <summary>
/// Interleaved sample buffer holding width × height pixels of depth channels each, plus one scale
/// factor per channel. ExtractChannel pulls a single channel out of the interleaved data, WriteRow
/// copies samples in at a pixel position, and ToRgba uses the scales to turn samples into 8-bit
/// RGBA.
/// </summary>
internal sealed class Palette : fzm {
	private readonly double[] scales;
	private readonly int width;
	private readonly int height;
	private readonly int depth;
	private readonly int[] data;
	internal Palette(int width, int height, int depth, int[] bitsPerChannel) {
		this.width = width;
		this.height = height;
		this.depth = depth;
		// Each factor is 256 / 2^bits, so 8 bits give 1, 4 bits give 16 and 1 bit gives 128. The
		// delegate is cached in a static field on first use.
		scales = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(bitsPerChannel, BitScaleFactors.cachedScaleFunc ?? (BitScaleFactors.cachedScaleFunc = BitScaleFactors.instance.ShiftScale)));
		data = new int[depth * width * height];
	}
	internal int GetWidth() => width;
	internal int GetHeight() => height;
	public int GetDepth() => depth;
	internal int[] GetData() => data;
	public double[] GetScales() => scales;
	public int[] ExtractChannel(int channel) {
		if (channel < 0 || channel >= GetDepth()) {
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865182300));
		}
		// Steps through the buffer by depth: with depth 3, channel 1 reads indexes 1, 4, 7 and so
		// on.
		int count = GetWidth() * GetHeight();
		int[] result = new int[count];
		int index = channel;
		for (int i = 0; i < count; i++) {
			result[i] = GetData()[index];
			index += GetDepth();
		}
		return result;
	}
	internal void WriteRow(int x, int y, int stride, int[] row) {
		// Stride counts pixels, not samples. With depth 3, x 2, y 1 and stride 10, copying starts
		// at 3 × (2 + 10) = 36, and the whole row array is copied.
		System.Array.Copy(row, 0, GetData(), GetDepth() * (x + y * stride), row.Length);
	}
	private static byte[] ToRgba(int width, int height, int depth, double[] scales, int[] samples) {
		int count = depth * width * height;
		byte[] rgba = new byte[4 * width * height];
		// Only 1 (gray), 3 (RGB) and 4 (RGBA) channels are handled; gray and RGB output get alpha
		// 255.
		switch (depth) {
		case 1:
		{
			double grayScale = scales[0];
			int i = 0;
			int pos = 0;
			while (i < count) {
				// A sample within its bit depth, at most 2^n − 1, scales below 256, for example 15
				// × 16 = 240 at 4 bits, so the byte cast truncates without wrapping.
				byte gray = (byte)(grayScale * (double)samples[i]);
				rgba[pos++] = gray;
				rgba[pos++] = gray;
				rgba[pos++] = gray;
				rgba[pos++] = byte.MaxValue;
				i++;
			}
			break;
		}
		case 3:
		{
			double redScale = scales[0];
			double greenScale = scales[1];
			double blueScale = scales[2];
			int i = 0;
			int pos = 0;
			while (i < count) {
				rgba[pos++] = (byte)(redScale * (double)samples[i++]);
				rgba[pos++] = (byte)(greenScale * (double)samples[i++]);
				rgba[pos++] = (byte)(blueScale * (double)samples[i++]);
				rgba[pos++] = byte.MaxValue;
			}
			break;
		}
		case 4:
		{
			double redScale = scales[0];
			double greenScale = scales[1];
			double blueScale = scales[2];
			double alphaScale = scales[3];
			int i = 0;
			int pos = 0;
			while (i < count) {
				rgba[pos++] = (byte)(redScale * (double)samples[i++]);
				rgba[pos++] = (byte)(greenScale * (double)samples[i++]);
				rgba[pos++] = (byte)(blueScale * (double)samples[i++]);
				rgba[pos++] = (byte)(alphaScale * (double)samples[i++]);
			}
			break;
		}
		default:
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865182295), $"{ResourceStrings.GetString(-1865180176)}{depth}");
		}
		return rgba;
	}
	[System.Serializable]
	private sealed class BitScaleFactors {
		public static System.Func<int, double> cachedScaleFunc;
		public static readonly BitScaleFactors instance = new ();
		public BitScaleFactors() {
		}
		internal double ShiftScale(int bits) => 256d / (1 << bits);
	}
}
