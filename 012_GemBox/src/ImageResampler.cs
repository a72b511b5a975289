/// <summary>
/// Scales an interleaved 8-bit image from one buffer into another, either blending neighbours
/// bilinearly or picking the nearest one. Both methods map target pixel (column, row) to source
/// coordinates by multiplying with (sourceSize - 1) / (targetSize - 1), so the first and last
/// target pixels land on the first and last source pixels. From the integer part and the fraction
/// they choose among four cases: an exact hit copies the pixel, a fraction on one axis uses two
/// neighbours, and fractions on both axes use four. Target pixels are written one after another
/// from targetOffset, and source rows are addressed as sourceWidth * channels bytes apart.
/// </summary>
internal sealed class ImageResampler
{
	public static void ResampleBilinear(int channels, byte[] source, int sourceOffset, int sourceWidth, int sourceHeight, byte[] target, int targetOffset, int targetWidth, int targetHeight)
	{
		// With source width 3 and target width 5, scaleX is 0.5, so columns map to 0, 0.5, 1, 1.5
		// and 2. A target size of 1 divides by 1 and samples only the first source pixel on that
		// axis.
		double scaleX = (double)(sourceWidth - 1) / (targetWidth > 1 ? targetWidth - 1 : 1);
		double scaleY = (double)(sourceHeight - 1) / (targetHeight > 1 ? targetHeight - 1 : 1);
		for (int row = 0; row < targetHeight; row++) {
			for (int column = 0; column < targetWidth; column++) {
				double sourceX = column * scaleX;
				double sourceY = row * scaleY;
				int left = (int)sourceX;
				int top = (int)sourceY;
				double fractionX = sourceX - left;
				double fractionY = sourceY - top;
				int topLeft = sourceOffset + channels * (sourceWidth * top + left);
				bool exactX = fractionX == 0d;
				bool exactY = fractionY == 0d;
				// A neighbour is read only on an axis with a nonzero fraction, so an exact hit on
				// the last source column or row does not reach beyond it.
				if (exactX & exactY) {
					for (int channel = 0; channel < channels; channel++) {
						target[targetOffset + channel] = source[topLeft + channel];
					}
				} else if (exactY) {
					int topRight = topLeft + channels;
					for (int channel = 0; channel < channels; channel++) {
						byte first = source[topLeft + channel];
						byte second = source[topRight + channel];
						// Adding 0.5 before the byte cast rounds to the nearest value: from 10 to
						// 20 at fraction 0.25 gives 12.5 + 0.5, stored as 13.
						target[targetOffset + channel] = (byte)(first + (second - first) * fractionX + 0.5);
					}
				} else if (exactX) {
					int bottomLeft = topLeft + channels * sourceWidth;
					for (int channel = 0; channel < channels; channel++) {
						byte first = source[topLeft + channel];
						byte second = source[bottomLeft + channel];
						target[targetOffset + channel] = (byte)(first + (second - first) * fractionY + 0.5);
					}
				} else {
					int topRight = topLeft + channels;
					int bottomLeft = topLeft + channels * sourceWidth;
					int bottomRight = bottomLeft + channels;
					for (int channel = 0; channel < channels; channel++) {
						byte upperLeftValue = source[topLeft + channel];
						byte upperRightValue = source[topRight + channel];
						byte lowerLeftValue = source[bottomLeft + channel];
						byte lowerRightValue = source[bottomRight + channel];
						// Blends along x on the upper and lower rows first, then between those two
						// results along y.
						double upper = upperLeftValue + (upperRightValue - upperLeftValue) * fractionX;
						double lower = lowerLeftValue + (lowerRightValue - lowerLeftValue) * fractionX;
						target[targetOffset + channel] = (byte)(upper + (lower - upper) * fractionY + 0.5);
					}
				}
				targetOffset += channels;
			}
		}
	}

	public static void ResampleNearest(int channels, byte[] source, int sourceOffset, int sourceWidth, int sourceHeight, byte[] target, int targetOffset, int targetWidth, int targetHeight)
	{
		double scaleX = (double)(sourceWidth - 1) / (targetWidth > 1 ? targetWidth - 1 : 1);
		double scaleY = (double)(sourceHeight - 1) / (targetHeight > 1 ? targetHeight - 1 : 1);
		for (int row = 0; row < targetHeight; row++) {
			for (int column = 0; column < targetWidth; column++) {
				double sourceX = column * scaleX;
				double sourceY = row * scaleY;
				int left = (int)sourceX;
				int top = (int)sourceY;
				double fractionX = sourceX - left;
				double fractionY = sourceY - top;
				int topLeft = sourceOffset + channels * (sourceWidth * top + left);
				bool exactX = fractionX == 0d;
				bool exactY = fractionY == 0d;
				if (exactX & exactY) {
					for (int channel = 0; channel < channels; channel++) {
						target[targetOffset + channel] = source[topLeft + channel];
					}
				} else if (exactY) {
					int topRight = topLeft + channels;
					for (int channel = 0; channel < channels; channel++) {
						byte first = source[topLeft + channel];
						byte second = source[topRight + channel];
						// A fraction below 0.5 takes the left or upper neighbour; exactly 0.5 and
						// above takes the right or lower one.
						target[targetOffset + channel] = fractionX < 0.5 ? first : second;
					}
				} else if (exactX) {
					int bottomLeft = topLeft + channels * sourceWidth;
					for (int channel = 0; channel < channels; channel++) {
						byte first = source[topLeft + channel];
						byte second = source[bottomLeft + channel];
						target[targetOffset + channel] = fractionY < 0.5 ? first : second;
					}
				} else {
					int topRight = topLeft + channels;
					int bottomLeft = topLeft + channels * sourceWidth;
					int bottomRight = bottomLeft + channels;
					for (int channel = 0; channel < channels; channel++) {
						byte upperLeftValue = source[topLeft + channel];
						byte upperRightValue = source[topRight + channel];
						byte lowerLeftValue = source[bottomLeft + channel];
						byte lowerRightValue = source[bottomRight + channel];
						byte upper = fractionX < 0.5 ? upperLeftValue : upperRightValue;
						byte lower = fractionX < 0.5 ? lowerLeftValue : lowerRightValue;
						target[targetOffset + channel] = fractionY < 0.5 ? upper : lower;
					}
				}
				targetOffset += channels;
			}
		}
	}
}
