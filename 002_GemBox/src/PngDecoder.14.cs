internal sealed partial class PngDecoder
{
	private sealed partial class Rgb16Packer : PixelConverter2
	{
		static Rgb16Packer()
		{
			Instance = new Rgb16Packer();
		}

		public Rgb16Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// One filter byte plus three 16-bit samples per pixel.
			return 1 + 6 * width;
		}

		/// <summary>
		/// Keeps the filter byte and each sample's first byte, shrinking rows in place from 1 + 6w
		/// to 1 + 3w bytes; width 2 turns 13 bytes into 7.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				data[target++] = data[source++];
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					data[target + 2] = data[source + 4];
					source += 6;
					target += 3;
				}
			}
		}
	}
}
