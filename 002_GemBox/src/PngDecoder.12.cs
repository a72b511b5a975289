internal sealed partial class PngDecoder
{
	private sealed partial class Rgba16Packer : PixelConverter2
	{
		static Rgba16Packer()
		{
			Instance = new Rgba16Packer();
		}

		public Rgba16Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// Four bytes per pixel and no filter byte, because the input rows are already
			// unfiltered.
			return 4 * width;
		}

		/// <summary>
		/// Keeps the first byte of each gray and alpha sample, packing pixels in place from 4 bytes
		/// to 2.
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
					source += 4;
					target += 2;
				}
			}
		}
	}
}
