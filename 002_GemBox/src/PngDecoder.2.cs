internal sealed partial class PngDecoder
{
	private sealed partial class AlphaFlattener : PixelConverter2
	{
		/// <summary>
		/// BackgroundGray is set only when flattening is on and the background's red, green and
		/// blue are equal.
		/// </summary>
		internal AlphaFlattener(bool flatten, Brush4 background)
		{
			FlattenAlpha = flatten;
			if (flatten && background.TryGetComponents(out var _, out var red, out var green, out var blue) && red == green && red == blue) {
				BackgroundGray = red;
			}
		}

		public bool HasTransparentPixels()
		{
			return HasTransparency;
		}

		public override int GetRowSize(int width)
		{
			// Two input bytes per pixel, followed by a mask of one bit per pixel.
			return 2 * width + PixelFormatExtensions.ComputeStride(1, width);
		}

		/// <summary>
		/// Packs gray/alpha pairs to one gray byte each, and marks fully transparent pixels with 1
		/// in a mask starting at offset + 2wh. With flattening, alpha 128 over background 255 and
		/// gray 0 gives 0.498 × 255 + 0.5 = 127.5, truncated to 127.
		/// </summary>
		public override void Decode(byte[] data, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			BitCursor2 mask = new BitCursor2(data, offset + 2 * width * height, 7);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					byte alpha = data[source + 1];
					if (alpha == 0) {
						data[target] = data[source];
						mask.SetBit(1);
						HasTransparency = true;
					} else {
						if (alpha != byte.MaxValue) {
							if (FlattenAlpha) {
								double opacity = (double)(int)alpha / 255.0;
								double transparency = 1.0 - opacity;
								data[target] = (byte)(transparency * (double)(int)BackgroundGray + opacity * (double)(int)data[source] + 0.5);
							} else {
								data[target] = data[source];
							}
						} else {
							data[target] = data[source];
						}
						mask.SetBit(0);
					}
					source += 2;
					target++;
					mask.Advance();
				}
				mask.WriteBits(1);
			}
		}
	}
}
