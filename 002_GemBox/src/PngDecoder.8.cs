internal sealed partial class PngDecoder
{
	private sealed partial class Bgra32Packer : PixelConverter2
	{
		static Bgra32Packer()
		{
			Instance = new Bgra32Packer();
		}

		public Bgra32Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// Eight bytes per pixel (four 16-bit samples) and no filter byte, because the input is
			// unfiltered.
			return 8 * width;
		}

		/// <summary>
		/// Keeps the first byte of each sample, packing pixels in place from 8 bytes to 4.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					data[target + 2] = data[source + 4];
					data[target + 3] = data[source + 6];
					source += 8;
					target += 4;
				}
			}
		}
	}
}
