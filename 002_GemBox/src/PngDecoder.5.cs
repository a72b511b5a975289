internal sealed partial class PngDecoder
{
	private sealed partial class Rgba64Packer : PixelConverter2
	{
		static Rgba64Packer()
		{
			Instance = new Rgba64Packer();
		}

		public Rgba64Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// Input rows of 1 + 8w bytes plus an alpha plane of 1 + 2w per row, so width 2 needs
			// 17 + 5 = 22 bytes per row.
			return 2 + 10 * width;
		}

		/// <summary>
		/// Splits 16-bit RGBA rows in place. Each pixel's six color bytes compact into a 1 + 6w
		/// plane at the start, and its two alpha bytes go to a plane after the whole input; each
		/// row keeps its filter byte.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 8 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 1];
					data[target + 2] = data[source + 2];
					data[target + 3] = data[source + 3];
					data[target + 4] = data[source + 4];
					data[target + 5] = data[source + 5];
					data[alphaTarget] = data[source + 6];
					data[alphaTarget + 1] = data[source + 7];
					source += 8;
					target += 6;
					alphaTarget += 2;
				}
			}
		}
	}
}
