internal sealed partial class PngDecoder
{
	private sealed partial class Rgba32Packer : PixelConverter2
	{
		static Rgba32Packer()
		{
			Instance = new Rgba32Packer();
		}

		public Rgba32Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// Input rows of 1 + 4w bytes, plus an alpha plane of 1 + w bytes per row.
			return 2 + 5 * width;
		}

		/// <summary>
		/// Splits 8-bit RGBA rows in place. RGB bytes compact into a 1 + 3w plane at the start, and
		/// alpha bytes go to a plane starting at (1 + 4w)·h, after the whole input. Both planes
		/// repeat each row's filter byte.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 4 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 1];
					data[target + 2] = data[source + 2];
					data[alphaTarget] = data[source + 3];
					source += 4;
					target += 3;
					alphaTarget++;
				}
			}
		}
	}
}
