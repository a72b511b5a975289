internal sealed partial class PngDecoder
{
	private sealed partial class GrayPacker : PixelConverter2
	{
		static GrayPacker()
		{
			Instance = new GrayPacker();
		}

		public GrayPacker()
		{
		}

		public override int GetRowSize(int width)
		{
			// One filter byte plus two bytes per 16-bit gray sample.
			return 1 + 2 * width;
		}

		/// <summary>
		/// Keeps each row's filter byte and the first byte of every sample, shrinking rows in place
		/// to 1 + w bytes.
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
					source += 2;
					target++;
				}
			}
		}
	}
}
