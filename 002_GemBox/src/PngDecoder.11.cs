internal sealed partial class PngDecoder
{
	private sealed partial class Gray16Packer : PixelConverter2
	{
		static Gray16Packer()
		{
			Instance = new Gray16Packer();
		}

		public Gray16Packer()
		{
		}

		public override int GetRowSize(int width)
		{
			// Holds the input rows (1 + 4w each) plus an alpha plane (1 + 2w each), so width 10
			// needs 41 + 21 = 62 bytes per row.
			return 2 + 6 * width;
		}

		/// <summary>
		/// Splits gray/alpha rows: gray compacts toward the start, and alpha goes to a plane placed
		/// after the whole input, so unread input is never overwritten. Both planes repeat each
		/// row's filter byte.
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
					data[alphaTarget] = data[source + 2];
					data[alphaTarget + 1] = data[source + 3];
					source += 4;
					target += 2;
					alphaTarget += 2;
				}
			}
		}
	}
}
