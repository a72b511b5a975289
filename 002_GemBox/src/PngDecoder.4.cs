internal sealed partial class PngDecoder
{
	private sealed partial class Rgb24Packer : PixelConverter2
	{
		static Rgb24Packer()
		{
			Instance = new Rgb24Packer();
		}

		public Rgb24Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// Input rows of 1 + 2w bytes, plus an alpha plane of 1 + w bytes per row.
			return 2 + 3 * width;
		}

		/// <summary>
		/// Splits 8-bit gray/alpha rows in place. Gray compacts at the start, and alpha begins
		/// after the whole input at (1 + 2w)·h; each row keeps its filter byte.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 2 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[alphaTarget] = data[source + 1];
					source += 2;
					target++;
					alphaTarget++;
				}
			}
		}
	}
}
