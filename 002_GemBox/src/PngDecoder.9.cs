internal sealed partial class PngDecoder
{
	private sealed partial class Rgb48KeyMatcher : PixelConverter2
	{
		/// <summary>
		/// Each 16-bit key is split into high and low bytes to match the big-endian sample layout.
		/// </summary>
		public Rgb48KeyMatcher(int red, int green, int blue)
		{
			RedHigh = (byte)(red >> 8);
			RedLow = (byte)red;
			GreenHigh = (byte)(green >> 8);
			GreenLow = (byte)green;
			BlueHigh = (byte)(blue >> 8);
			BlueLow = (byte)blue;
		}

		public bool HasMatch()
		{
			return MatchFound;
		}

		/// <summary>
		/// Compares six bytes per pixel in unfiltered rows that have no filter bytes. Mask bits are
		/// written from offset over the same data, one bit per 48-bit pixel, so writes never catch
		/// up with reads. A matching pixel gets bit 1 and sets MatchFound for good.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int source = offset;
			BitCursor2 mask = new BitCursor2(data, offset, 7);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					if (data[source] == RedHigh && data[source + 1] == RedLow && data[source + 2] == GreenHigh && data[source + 3] == GreenLow && data[source + 4] == BlueHigh && data[source + 5] == BlueLow) {
						mask.SetBit(1);
						MatchFound = true;
					} else {
						mask.SetBit(0);
					}
					source += 6;
					mask.Advance();
				}
				mask.WriteBits(1);
			}
		}
	}
}
