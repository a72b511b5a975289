internal sealed partial class PngDecoder
{
	private sealed partial class TransparentGrayMatcher : PixelConverter2
	{
		public TransparentGrayMatcher(int key)
		{
			// The key is compared against big-endian samples, so it is split into its high and low
			// bytes.
			KeyHigh = (byte)(key >> 8);
			KeyLow = (byte)key;
		}

		public bool HasMatch()
		{
			return MatchFound;
		}

		/// <summary>
		/// Expects unfiltered rows with no filter bytes, two bytes per pixel. The mask is written
		/// from offset over the data being read, one bit per pixel, so writes stay behind reads.
		/// MatchFound stays set once any pixel matches.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int source = offset;
			BitCursor2 mask = new BitCursor2(data, offset, 7);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					if (data[source] == KeyHigh && data[source + 1] == KeyLow) {
						mask.SetBit(1);
						MatchFound = true;
					} else {
						mask.SetBit(0);
					}
					source += 2;
					mask.Advance();
				}
				mask.WriteBits(1);
			}
		}
	}
}
