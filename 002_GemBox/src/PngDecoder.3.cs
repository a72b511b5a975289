internal sealed partial class PngDecoder
{
	private sealed partial class Gray8Expander : PixelConverter2
	{
		static Gray8Expander()
		{
			Instance = new Gray8Expander();
		}

		public Gray8Expander()
		{
		}

		public override int GetRowSize(int width)
		{
			// One filter byte plus 16-bit gray and 16-bit alpha per pixel.
			return 1 + 4 * width;
		}

		/// <summary>
		/// Keeps each row's filter byte and the first byte of both samples, leaving 8-bit
		/// gray/alpha rows of 1 + 2w bytes in place.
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
					source += 4;
					target += 2;
				}
			}
		}
	}
}
