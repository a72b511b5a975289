/*
 * In-place byte[] converters that reshape PNG pixel data before it goes into PDF image streams.
 * Each Convert walks the rows of p from offset with a read index and a write index. Both indices
 * carry over from row to row, so rows are packed with no gaps. No output pixel is wider than its
 * input pixel, so the write index never passes the read index and one buffer serves as both source
 * and target. Converters that copy one leading byte per row work on inflated rows that still carry
 * their PNG filter-type byte; the others work on rows with that byte removed. GetStride gives the
 * bytes per row a caller must reserve. The split and mask converters also place a second plane
 * after the whole input, and callers find it with the same offset arithmetic.
 */
using System;
using GemBox.Drawing.Imaging.Pixels;

namespace GemBox.Drawing.Imaging
{
	internal sealed partial class PngBitmapDecoder 
	{
		/// <summary>
		/// Keeps the row's filter byte and the high byte of each big-endian 16-bit gray sample. PNG
		/// filters work on each byte against the byte one pixel back, with no carry between bytes.
		/// The kept high bytes therefore still form a valid filtered 8-bit stream under the same
		/// filter type. Example: width 3 turns a 7-byte row into a 4-byte row.
		/// </summary>
		private sealed class UnfilteredGray16ToUnfilteredGray8Converter : BitmapPixelFormatConverter
		{
			/// <summary>
			/// One input row is the filter byte plus two bytes per pixel. checked makes a huge
			/// width throw OverflowException instead of wrapping.
			/// </summary>
			public override int GetStride(int width) => checked(1 + 2 * width);

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0, previousUpdateSourceBufferIndex = offset, updateSourceBufferIndex = offset;
					 lineIndex < height;
					 lineIndex++)
				{
					// Copies the filter-type byte, leaving both indices on the row's first sample.
					p[updateSourceBufferIndex++] = p[previousUpdateSourceBufferIndex++];

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Keeps only the first, most significant byte of the pair; the read index
						// then skips both bytes.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];

						previousUpdateSourceBufferIndex += 2;
						updateSourceBufferIndex++;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredGray16ToUnfilteredGray8Converter();
		}

		/// <summary>
		/// Builds a 1-bit mask from filter-free big-endian 16-bit gray samples: a bit is 1 where
		/// the sample equals the key passed to the constructor, otherwise 0. The mask is written
		/// over the start of the same buffer. It trails the reads, because reads advance 16 bits
		/// per pixel while the mask advances one bit.
		/// </summary>
		private sealed class Gray16WithMaskColorToA1Converter : BitmapPixelFormatConverter
		{
			private readonly byte maskColor0;
			private readonly byte maskColor1;
			private bool hasMask;

			public Gray16WithMaskColorToA1Converter(int maskColor)
			{
				// Splits the key into the high and low bytes of a big-endian sample, so a key of
				// 0x1234 compares against 0x12 and then 0x34.
				maskColor0 = (byte)(maskColor >> 8);
				maskColor1 = (byte)maskColor;
			}

			public bool HasMask => hasMask;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				int sourceOffset = offset;
				var destinationFormattedPixel = new Pixel1(p, offset, 7);

				for (int lineIndex = 0; lineIndex < height; lineIndex++)
				{
					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.

						if (p[sourceOffset] == maskColor0 && p[sourceOffset + 1] == maskColor1)
						{
							destinationFormattedPixel.Channel = 1;
							// hasMask is only ever set, never cleared, so one matching pixel
							// anywhere is enough for the caller to emit a mask image.
							hasMask = true;
						}
						else
						{
							destinationFormattedPixel.Channel = 0;
						}

						sourceOffset += 2;
						destinationFormattedPixel.MoveNext();
					}

					// Called once per row after its last pixel. Callers read the result as height
					// rows of GetStride(1, width) bytes.
					destinationFormattedPixel.Pad(1);
				}
			}
		}

		/// <summary>
		/// Same high-byte reduction for three 16-bit channels: each 6-byte pixel becomes 3 bytes,
		/// so a row of width 2 shrinks from 13 to 7 bytes with its filter byte unchanged.
		/// </summary>
		private sealed class UnfilteredRgb48ToUnfilteredRgb24Converter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => checked(1 + 6 * width);

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0, previousUpdateSourceBufferIndex = offset, updateSourceBufferIndex = offset;
					 lineIndex < height;
					 lineIndex++)
				{
					p[updateSourceBufferIndex++] = p[previousUpdateSourceBufferIndex++];

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 2];
						p[updateSourceBufferIndex + 2] = p[previousUpdateSourceBufferIndex + 4];

						previousUpdateSourceBufferIndex += 6;
						updateSourceBufferIndex += 3;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredRgb48ToUnfilteredRgb24Converter();
		}

		/// <summary>
		/// RGB form of the 16-bit key mask. All six bytes must equal the key's red, green and blue
		/// halves for a pixel's bit to be 1.
		/// </summary>
		private sealed class Rgb48WithMaskColorToA1Converter : BitmapPixelFormatConverter
		{
			private readonly byte maskColorRed0;
			private readonly byte maskColorRed1;
			private readonly byte maskColorGreen0;
			private readonly byte maskColorGreen1;
			private readonly byte maskColorBlue0;
			private readonly byte maskColorBlue1;
			private bool hasMask;

			public Rgb48WithMaskColorToA1Converter(int maskColorRed, int maskColorGreen, int maskColorBlue)
			{
				maskColorRed0 = (byte)(maskColorRed >> 8);
				maskColorRed1 = (byte)maskColorRed;
				maskColorGreen0 = (byte)(maskColorGreen >> 8);
				maskColorGreen1 = (byte)maskColorGreen;
				maskColorBlue0 = (byte)(maskColorBlue >> 8);
				maskColorBlue1 = (byte)maskColorBlue;
			}

			public bool HasMask => hasMask;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				int sourceOffset = offset;
				var destinationFormattedPixel = new Pixel1(p, offset, 7);

				for (int lineIndex = 0; lineIndex < height; lineIndex++)
				{
					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						if (p[sourceOffset] == maskColorRed0 && p[sourceOffset + 1] == maskColorRed1 &&
							p[sourceOffset + 2] == maskColorGreen0 && p[sourceOffset + 3] == maskColorGreen1 &&
							p[sourceOffset + 4] == maskColorBlue0 && p[sourceOffset + 5] == maskColorBlue1)
						{
							destinationFormattedPixel.Channel = 1;
							hasMask = true;
						}
						else
						{
							destinationFormattedPixel.Channel = 0;
						}

						sourceOffset += 6;
						destinationFormattedPixel.MoveNext();
					}

					destinationFormattedPixel.Pad(1);
				}
			}
		}

		/// <summary>
		/// Splits filtered 8-bit gray+alpha rows into two filtered planes. Gray is packed in place
		/// from offset in rows of 1 + width bytes. Alpha goes to a plane that begins right after
		/// the whole input, at offset + (1 + 2 * width) * height. Each plane row gets a copy of the
		/// source filter byte. Filters act per byte against the same channel one pixel back, so
		/// each plane stays a valid filtered stream.
		/// </summary>
		private sealed class UnfilteredGray8AToUnfilteredGray8AndUnfilteredA8Converter : BitmapPixelFormatConverter
		{
			/// <summary>
			/// Reserve per row: the input row (1 + 2 * width) plus an alpha row (1 + width). Width
			/// 4 gives 9 + 5 = 14.
			/// </summary>
			public override int GetStride(int width) => checked(2 + 3 * width);

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0,
						 previousUpdateSourceBufferIndex = offset,
						 updateSourceBufferIndex = offset,
						 updateSourceBufferAlphaIndex = offset + (1 + 2 * width) * height;
					 lineIndex < height;
					 lineIndex++)
				{
					byte filterTypeByte = p[previousUpdateSourceBufferIndex++];
					p[updateSourceBufferIndex++] = filterTypeByte;
					p[updateSourceBufferAlphaIndex++] = filterTypeByte;

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferAlphaIndex] = p[previousUpdateSourceBufferIndex + 1];

						previousUpdateSourceBufferIndex += 2;
						updateSourceBufferIndex++;
						updateSourceBufferAlphaIndex++;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredGray8AToUnfilteredGray8AndUnfilteredA8Converter();
		}

		/// <summary>
		/// Turns filter-free 8-bit gray+alpha pixels into an opaque gray plane packed at offset and
		/// a 1-bit mask placed after the input, at offset + 2 * width * height. Alpha 0 sets the
		/// mask bit and keeps the gray value. Alpha 255 keeps the gray value. Any other alpha is
		/// blended over the backdrop when blend is on, otherwise kept as is; either way its mask
		/// bit is 0.
		/// </summary>
		private sealed class Gray8AToGray8WithBackdropColorAndA1Converter : BitmapPixelFormatConverter
		{
			private readonly bool blend;
			private readonly byte backdrop;
			private bool hasMask;

			public Gray8AToGray8WithBackdropColorAndA1Converter(bool blend, Color backdropColor)
			{
				this.blend = blend;
				// backdrop takes the red component only when the color yields ARGB and red, green
				// and blue are equal; in every other case it stays 0.
				if (blend && backdropColor.TryGetArgb(out byte a, out byte r, out byte g, out byte b) && r == g && r == b)
					backdrop = r;
			}

			public bool HasMask => hasMask;

			/// <summary>
			/// One filter-free input row of 2 * width bytes plus one mask row.
			/// </summary>
			public override int GetStride(int width) => checked(2 * width + BitmapPixelFormatExtensions.GetStride(1, width));

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				int previousUpdateSourceBufferIndex = offset,
					updateSourceBufferIndex = offset,
					updateSourceBufferMaskIndex = offset + 2 * width * height;

				var destinationFormattedPixel = new Pixel1(p, updateSourceBufferMaskIndex, 7);

				for (int lineIndex = 0; lineIndex < height; lineIndex++)
				{
					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						byte alpha = p[previousUpdateSourceBufferIndex + 1];
						if (alpha == 0)
						{
							p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
							destinationFormattedPixel.Channel = 1;
							hasMask = true;
						}
						else if (alpha == 255)
						{
							p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
							destinationFormattedPixel.Channel = 0;
						}
						else
						{
							if (blend)
							{
								// Example: alpha 128, gray 200, backdrop 255 gives 0.498 * 255 +
								// 0.502 * 200 + 0.5 = 227.9, which the cast truncates to 227. The
								// added 0.5 turns that truncation into rounding to the nearest
								// value.
								double alphaDouble = alpha / (double)byte.MaxValue;
								double reverseAlphaDouble = 1 - alphaDouble;
								p[updateSourceBufferIndex] = (byte)(reverseAlphaDouble * backdrop +
									alphaDouble * p[previousUpdateSourceBufferIndex] + .5);
							}
							else
							{
								p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
							}

							destinationFormattedPixel.Channel = 0;
						}

						previousUpdateSourceBufferIndex += 2;
						updateSourceBufferIndex++;
						destinationFormattedPixel.MoveNext();
					}

					destinationFormattedPixel.Pad(1);
				}
			}
		}

		/// <summary>
		/// 16-bit gray+alpha split. Each 4-byte pixel sends 2 gray bytes to the front plane (rows
		/// of 1 + 2 * width) and 2 alpha bytes to the plane starting at offset + (1 + 4 * width) *
		/// height. 2 + 6 * width covers the input row plus one alpha row.
		/// </summary>
		private sealed class UnfilteredGray16AToUnfilteredGray16AndUnfilteredA16Converter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => checked(2 + 6 * width);

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0,
						previousUpdateSourceBufferIndex = offset,
						updateSourceBufferIndex = offset,
						updateSourceBufferAlphaIndex = offset + (1 + 4 * width) * height;
					 lineIndex < height;
					 lineIndex++)
				{
					byte filterTypeByte = p[previousUpdateSourceBufferIndex++];
					p[updateSourceBufferIndex++] = filterTypeByte;
					p[updateSourceBufferAlphaIndex++] = filterTypeByte;

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 1];
						p[updateSourceBufferAlphaIndex] = p[previousUpdateSourceBufferIndex + 2];
						p[updateSourceBufferAlphaIndex + 1] = p[previousUpdateSourceBufferIndex + 3];

						previousUpdateSourceBufferIndex += 4;
						updateSourceBufferIndex += 2;
						updateSourceBufferAlphaIndex += 2;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredGray16AToUnfilteredGray16AndUnfilteredA16Converter();
		}

		/// <summary>
		/// RGBA 8-bit split. The 3 color bytes of each pixel stay in front (rows of 1 + 3 * width),
		/// and the alpha byte goes to the plane after the input (rows of 1 + width). 2 + 5 * width
		/// is the input row plus the alpha row.
		/// </summary>
		private sealed class UnfilteredRgba32ToUnfilteredRgb24AndUnfilteredA8Converter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => checked(2 + 5 * width);

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0,
					previousUpdateSourceBufferIndex = offset,
					updateSourceBufferIndex = offset,
					updateSourceBufferAlphaIndex = offset + (1 + 4 * width) * height;
					 lineIndex < height;
					 lineIndex++)
				{
					byte filterTypeByte = p[previousUpdateSourceBufferIndex++];
					p[updateSourceBufferIndex++] = filterTypeByte;
					p[updateSourceBufferAlphaIndex++] = filterTypeByte;

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 1];
						p[updateSourceBufferIndex + 2] = p[previousUpdateSourceBufferIndex + 2];
						p[updateSourceBufferAlphaIndex] = p[previousUpdateSourceBufferIndex + 3];

						previousUpdateSourceBufferIndex += 4;
						updateSourceBufferIndex += 3;
						updateSourceBufferAlphaIndex++;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredRgba32ToUnfilteredRgb24AndUnfilteredA8Converter();
		}

		/// <summary>
		/// RGBA 16-bit split. The 6 color bytes stay in front, and the 2 alpha bytes go to the
		/// plane after the input. 2 + 10 * width equals (1 + 8 * width) + (1 + 2 * width).
		/// </summary>
		private sealed class UnfilteredRgba64ToUnfilteredRgb48AndUnfilteredA16Converter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => checked(2 + 10 * width);

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0,
						previousUpdateSourceBufferIndex = offset,
						updateSourceBufferIndex = offset,
						updateSourceBufferAlphaIndex = offset + (1 + 8 * width) * height;
					 lineIndex < height;
					 lineIndex++)
				{
					byte filterTypeByte = p[previousUpdateSourceBufferIndex++];
					p[updateSourceBufferIndex++] = filterTypeByte;
					p[updateSourceBufferAlphaIndex++] = filterTypeByte;

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 1];
						p[updateSourceBufferIndex + 2] = p[previousUpdateSourceBufferIndex + 2];
						p[updateSourceBufferIndex + 3] = p[previousUpdateSourceBufferIndex + 3];
						p[updateSourceBufferIndex + 4] = p[previousUpdateSourceBufferIndex + 4];
						p[updateSourceBufferIndex + 5] = p[previousUpdateSourceBufferIndex + 5];
						p[updateSourceBufferAlphaIndex] = p[previousUpdateSourceBufferIndex + 6];
						p[updateSourceBufferAlphaIndex + 1] = p[previousUpdateSourceBufferIndex + 7];

						previousUpdateSourceBufferIndex += 8;
						updateSourceBufferIndex += 6;
						updateSourceBufferAlphaIndex += 2;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredRgba64ToUnfilteredRgb48AndUnfilteredA16Converter();
		}

		/// <summary>
		/// Keeps the high byte of the gray sample and of the alpha sample in filtered rows, so 1 +
		/// 4 * width bytes per row become 1 + 2 * width with the filter byte unchanged.
		/// </summary>
		private sealed class UnfilteredGray16AToUnfilteredGray8AConverter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => 1 + 4 * width;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0, previousUpdateSourceBufferIndex = offset, updateSourceBufferIndex = offset;
					 lineIndex < height;
					 lineIndex++)
				{
					p[updateSourceBufferIndex++] = p[previousUpdateSourceBufferIndex++];

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 2];

						previousUpdateSourceBufferIndex += 4;
						updateSourceBufferIndex += 2;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredGray16AToUnfilteredGray8AConverter();
		}

		/// <summary>
		/// Filter-free form of the same reduction: 4 bytes per pixel become 2, with no per-row
		/// byte.
		/// </summary>
		private sealed class Gray16AToGray8AConverter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => 4 * width;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0, previousUpdateSourceBufferIndex = offset, updateSourceBufferIndex = offset;
					 lineIndex < height;
					 lineIndex++)
				{
					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 2];

						previousUpdateSourceBufferIndex += 4;
						updateSourceBufferIndex += 2;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new Gray16AToGray8AConverter();
		}

		/// <summary>
		/// Keeps the high byte of each of the four 16-bit channels in filtered rows, so 1 + 8 *
		/// width bytes become 1 + 4 * width.
		/// </summary>
		private sealed class UnfilteredRgba64ToUnfilteredRgba32Converter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => 1 + 8 * width;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0, previousUpdateSourceBufferIndex = offset, updateSourceBufferIndex = offset;
					 lineIndex < height;
					 lineIndex++)
				{
					p[updateSourceBufferIndex++] = p[previousUpdateSourceBufferIndex++];

					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 2];
						p[updateSourceBufferIndex + 2] = p[previousUpdateSourceBufferIndex + 4];
						p[updateSourceBufferIndex + 3] = p[previousUpdateSourceBufferIndex + 6];

						previousUpdateSourceBufferIndex += 8;
						updateSourceBufferIndex += 4;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new UnfilteredRgba64ToUnfilteredRgba32Converter();
		}

		/// <summary>
		/// Filter-free form of the same reduction: 8 bytes per pixel become 4.
		/// </summary>
		private sealed class Rgba64ToRgba32Converter : BitmapPixelFormatConverter
		{
			public override int GetStride(int width) => 8 * width;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				for (int lineIndex = 0, previousUpdateSourceBufferIndex = offset, updateSourceBufferIndex = offset;
					 lineIndex < height;
					 lineIndex++)
				{
					for (var pixelIndex = 0; pixelIndex < width; pixelIndex++)
					{
						// Can't use unsafe code to avoid bounds checking on value type p[x] because 'p' can be managed array.
						p[updateSourceBufferIndex] = p[previousUpdateSourceBufferIndex];
						p[updateSourceBufferIndex + 1] = p[previousUpdateSourceBufferIndex + 2];
						p[updateSourceBufferIndex + 2] = p[previousUpdateSourceBufferIndex + 4];
						p[updateSourceBufferIndex + 3] = p[previousUpdateSourceBufferIndex + 6];

						previousUpdateSourceBufferIndex += 8;
						updateSourceBufferIndex += 4;
					}
				}
			}

			public static readonly BitmapPixelFormatConverter Instance = new Rgba64ToRgba32Converter();
		}
	}
}
